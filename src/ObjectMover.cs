/*
 * Each frame, turns the local rotation by m_RotationSpeed degrees per second about the local x, y
 * and z axes in that order, and moves the local position by m_Speed per second.
 */
using UnityEngine;

public class ObjectMover : MonoBehaviour
{
    public Vector3 m_Speed;
    public Vector3 m_RotationSpeed;
    
    public void Update ()
    {
        Transform t = transform;
        float dt = Time.deltaTime;
        
        Vector3 r = m_RotationSpeed * dt * Mathf.Deg2Rad;
        Quaternion rot = t.localRotation;
        rot = rot * Quaternion.AxisAngle(Vector3.right, r.x);
        rot = rot * Quaternion.AxisAngle(Vector3.up, r.y);
        rot = rot * Quaternion.AxisAngle(Vector3.forward, r.z);
        t.localRotation = rot;
        t.localPosition += m_Speed * dt;
    }
}

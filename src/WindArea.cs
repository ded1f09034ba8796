/*
 * Pushes rigidbodies in the area with a force given in local space.
 */
using System;
using UnityEngine;

public class WindArea : AreaAction
{
    public Vector3 m_Force;

    protected override void Action(Rigidbody rb)
    {
        // Scaling by mass gives every body the same acceleration.
        rb.AddForce(transform.TransformDirection(m_Force) * rb.mass);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawRay(transform.position, transform.TransformDirection(m_Force));
    }
}

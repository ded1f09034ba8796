/*
 * Spawns a copy of m_Source every m_Interval seconds, 10 units in front of the first object tagged
 * Camera but at this object's height, and parents it here. Awake schedules the first Spawn, and
 * each Spawn schedules the next.
 */
using UnityEngine;

public class GodrayGenerator : MonoBehaviour {
	public float m_Interval = 1.0f;
	public GameObject m_Source;
	private Vector3 oldPos;
	private GameObject m_Camera;

	private void Awake () {
		Invoke("Spawn", m_Interval);
	}
	
	private void Spawn () {
		m_Camera = GameObject.FindGameObjectsWithTag("Camera")[0];
		
		Transform cTrans = m_Camera.transform;
		Vector3 infrontOfCamera = cTrans.TransformPoint(new Vector3(0.0f, 0.0f, 10.0f));
		infrontOfCamera.y = transform.position.y;
		
		GameObject goddray = (GameObject)Instantiate(m_Source);
		goddray.transform.position = infrontOfCamera;
		goddray.transform.parent = transform;
		Invoke("Spawn", m_Interval);
	}
}

/*
 * Holds the first child's projector shadow at its starting world rotation. Each LateUpdate also
 * reapplies an orthographic projection of size m_Radius reaching m_MaxDist.
 */
using UnityEngine;

public class Shadow : MonoBehaviour {
	private Quaternion q;
	private void Start () {
		q = transform.GetChild(0).rotation;
		// LateUpdate relies on this cached projector, so Start must run first.
		projector = transform.GetChild(0).GetComponent(typeof(Projector)) as Projector;
	}
	public float m_Radius = 1.0f;
	public float m_MaxDist = 5.0f;
	private Projector projector;
	private void LateUpdate () {
		transform.GetChild(0).rotation = q;
		projector.farClipPlane = m_MaxDist;
		projector.nearClipPlane = 0.0f;
		projector.isOrthoGraphic = true;
		projector.orthoGraphicSize = m_Radius;
	}
}

/*
 * Stores start, end points and Width for the inspector; Awake and Update are empty.
 */
using UnityEngine;

public class VerticalLine : MonoBehaviour {
	public Vector3 m_StartPoint;
	public Vector3 m_EndPoint;
	public float Width;

	private void Awake () {
	}

	private void Update () {
	}
}

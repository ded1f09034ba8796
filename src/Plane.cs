/*
 * A plane stored as a unit normal and offset d, so dot(normal, p) + d is the signed distance of p
 * from the plane.
 */
using UnityEngine;

public struct Plane {
	public Vector3 normal;
	public float d;
	
	public Plane( Vector3 inNormal, Vector3 point ) {
		normal = Vector3.Normalize(inNormal);
		d = -Vector3.Dot(normal, point);
	}

	public Vector3 ProjectPoint(Vector3 point) {
		float dist = Vector3.Dot(normal, point);
		// Subtracts that signed distance along the normal. A plane with normal up through (0,3,0)
		// has d = -3, so (0,10,5) lies 7 above it and projects to (0,3,5).
		return point - normal * (dist + d);
	}
	
	public float GetDistance(Vector3 point) {
		return Vector3.Dot( normal, point ) + d;
	}
	
}

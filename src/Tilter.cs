using UnityEngine;

/// <summary>
/// Tilts a level about a world point. The pivot's first child is the level body; its untilted pose
/// is the pivot's own pose.
/// </summary>
public class Tilter
{
	public static void Tilt(Transform pivot, Vector3 position, Quaternion rotation)
	{
		Transform level = pivot.GetChild(0);
		// Turning about 'position' keeps that point where it is.
		level.rotation = rotation * pivot.rotation;
		level.position = position + rotation * (pivot.position - position);
	}
}

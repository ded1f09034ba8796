/*
 * Each frame, keeps the world-specific particles ahead of the parent camera by its velocity times
 * m_LookAhead, with world-aligned rotation.
 */
using UnityEngine;

public class CameraParticles : WorldDependantInstancer
{
	
	public float m_LookAhead = 1;
	
	void Update ()
	{
		Transform cachedHolder = transform.parent;
		Camera cachedCamera = cachedHolder.camera;
		transform.position = cachedHolder.position + cachedCamera.velocity * m_LookAhead;
		transform.rotation = Quaternion.identity;
	}
}

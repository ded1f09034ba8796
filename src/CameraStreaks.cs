/*
 * Exposes an Animation reference and a look-ahead factor as inspector fields.
 */
using UnityEngine;

public class CameraStreaks : MonoBehaviour
{
	public Animation m_Animation;
	public float m_LookAhead = 1;

	void Update ()
	{
	}
}

/*
 * Moves a camera in a slow orbit that eases back and forth between the level center and the
 * respawn point, parented under the GameManager. Awake reads the Respawn position, the optional
 * LevelCenter position and the level radius. Update then blends the orbit center and distance with
 * a cosine ease and turns one full circle every 10 seconds.
 */
using UnityEngine;

// Orbit around the marble, either
// slowly or at respawn

public class GameOverCamera : MonoBehaviour
{
	const float kOneRevolution = 10f;
	const float kRespawnLevelCenterMove = 4.12f;
	const float kUpAngle = -0.4f;
	const float kRespawnPointDistance = 10f;
	
	float m_Time = 0.0f;
	Vector3 m_LevelCenter;
	Vector3 m_Respawn;
	float m_Distance = 60;
	float m_LevelCenterDistance = 60;

	void Awake () {
		
		transform.parent = GameManager.singleton.transform;
		
		m_Time = 0.0f;
		var respawnTransform = GameObject.FindGameObjectWithTag("Respawn").transform;
		m_Respawn = respawnTransform.position;
		
		var levelCenter = GameObject.FindGameObjectWithTag("LevelCenter");
		if (levelCenter != null)
		{
			m_LevelCenter = levelCenter.transform.position;
		}
		else
		{
			m_LevelCenter = m_Respawn;
		}
		
		var info = LevelInfo.singleton;
		var skybox = (Skybox)GetComponent(typeof(Skybox));
        if (info != null)
        {
            skybox.material = info.skybox;
            m_LevelCenterDistance = info.levelRadius * 1.4f;
        }
        else
        {
            skybox.material = null;
        }
	}

	void Update ()
	{
		var levelCenterT = SmoothUnitPingPong(m_Time, kRespawnLevelCenterMove);

		// At time 0 the ease is 0, so the camera orbits the level center at 1.4 times the level
		// radius, which is 70 for a radius of 50. At 4.12 seconds the ease reaches 1 and the
		// camera circles the respawn point at distance 10.
		var center = Vector3.Lerp(m_LevelCenter, m_Respawn, levelCenterT);
		Debug.DrawLine(m_Respawn, center, Color.white);
		
		m_Distance = Mathf.Lerp(m_LevelCenterDistance, kRespawnPointDistance, levelCenterT);
		
		m_Time += Time.deltaTime;
		var yaw = m_Time * 2.0f * Mathf.PI / kOneRevolution;
		// AxisAngle takes radians, so yaw grows by 2π every 10 seconds, and kUpAngle pitches the
		// view by -0.4 radians.
		var rot = Quaternion.AxisAngle(Vector3.up, yaw);
		rot = rot * Quaternion.AxisAngle(Vector3.right, kUpAngle);
		
        transform.position = rot * (Vector3.forward * m_Distance) + center;
        transform.rotation = Quaternion.LookRotation(rot * -Vector3.forward, Vector3.up);
	}

static float Repeat(float t, float length)
{
    return t - Mathf.Floor(t / length) * length;
}

static float PingPong(float t, float length)
{
    t = Repeat(t, length * 2.0f);
    return length - Mathf.Abs(t - length);
}

static float UnitPingPong(float t, float length)
{
    return PingPong(t, length) / length;
}

static float SmoothUnitPingPong(float t, float length)
{
    // Cosine ease of the ping-pong fraction p, computed as (cos(πp+π)+1)/2, gives 0 at p 0, 0.5 at
    // p 0.5 and 1 at p 1.
    float res = PingPong(t, length) / length;
    res *= Mathf.PI;
    float cos = Mathf.Cos(res + Mathf.PI) + 1.0f;
    return cos * 0.5f;
}
}

/*
 * Places and aims the follow camera behind the ball. It stays disabled until StartPlay, and
 * SetBall places it at once behind the ball's horizontal forward. Each LateUpdate builds an away
 * direction from the critter's heading, the surface normal and any jump being prepared.
 * PositionEuler turns that direction into a position and LooseCameraRotator into a rotation,
 * within screen center limits that depend on ground contact. While a ConstrainToPlane volume is
 * active, FixCamera overrides both.
 */
using UnityEngine;

class CameraManager : MonoBehaviour {
	
	private const float kNormalSmooth = 10.0f;
	private const bool kTiltCameraOnStartup = true;

	private BallController m_Ball;
	private Transform m_LevelTilt;
	
	private Vector3 m_CurrentPosition = Vector3.zero;
	private Vector3 m_LastPosition;
	
	float m_ScreenCenterMin;
	float m_ScreenCenterMax;

	public float kCastDistance = 2.0f;
	public float kCastDistanceMaxLookDown = 0.3f;
	public float kCastDistanceLookDownScale = 1.0f;

	public float kNormalOffset = 0.3f;	// during the running, a 60 degree view of the terrain
	
	public float kCameraDistance = 2.0f;

	public float kScreenCenterMinFlying = 0.25f;
	public float kScreenCenterMaxFlying = 0.75f;
	public float kScreenCenterNormal = 0.25f;

	void Awake ()
	{
		// Kept off until the StartPlay message, so LateUpdate does not run early.
		this.enabled = false;
	}

	void StartPlay()
	{
		enabled = true;
	}
	
	public void SetBall(BallController ball, Transform levelTilt)
	{
		m_Ball = ball;
		m_LevelTilt = levelTilt;
		
		StartupCamera();
	}

	void StartupCamera()
	{
		Transform ballTransform = m_Ball.transform;
		Vector3 ballPosition = ballTransform.position;
		Vector3 fakeNormal = ballTransform.TransformDirection(Vector3.forward);
			fakeNormal.y = 0;
			fakeNormal = Vector3.Normalize(fakeNormal);
		
		// Starts kCameraDistance behind the ball along its flattened forward, and the next lines
		// lift it. With kNormalOffset 0.3 the tilted y is about -0.287, so at the default distance
		// of 2 the camera ends about 0.57 above the ball.
		m_CurrentPosition = ballPosition - fakeNormal * kCameraDistance;
			fakeNormal.y = -kNormalOffset;
			fakeNormal = Vector3.Normalize(fakeNormal);
			m_CurrentPosition.y -= fakeNormal.y * kCameraDistance;
		
		m_LastPosition = m_CurrentPosition;
		
		m_ScreenCenterMin = kScreenCenterNormal;
		m_ScreenCenterMax = kScreenCenterNormal;
		
		// update the position with the last position
		
		PositionEuler pe = GetComponent(typeof(PositionEuler)) as PositionEuler;
		// The same point is passed as current and last position, so PositionEuler begins at the
		// startup spot with no movement between the two.
		pe.SetCurrentPosition(m_CurrentPosition, m_LastPosition, ballPosition);
	
		// no rotated position
		this.transform.position = m_CurrentPosition;
		
		LooseCameraRotator lc = GetComponent(typeof(LooseCameraRotator)) as LooseCameraRotator;
		
		// Both hard limits are pinned to the normal screen center for this first rotation only,
		// then widened to 0 and 1 for play.
		lc.m_HardMinLimit = kScreenCenterNormal;
		lc.m_HardMaxLimit = kScreenCenterNormal;
		this.transform.rotation = lc.UpdateRotation(ballPosition, m_ScreenCenterMin, m_ScreenCenterMax);
		lc.m_HardMinLimit = 0.0f;
		lc.m_HardMaxLimit = 1.0f;
	}

	Vector3 ExtrapolateBallPosition(Rigidbody ball)
	{
		return ball.position;
	}
	
	void LateUpdate ()
	{
		Vector3 position = ExtrapolateBallPosition(m_Ball.GetComponent<Rigidbody>());
		// calculate direction from rolling direction
		
		PositionEuler pe = GetComponent(typeof(PositionEuler)) as PositionEuler;
		FixCamera fc = GetComponent(typeof(FixCamera)) as FixCamera;

		Vector3 awayDirection = CalculateDirection();
		float distance = CalculateDistance();

		// finally, smoothly position the camera

		Debug.DrawRay(position, -awayDirection * distance, Color.yellow);


		Vector3 newCameraPosition = pe.UpdatePosition(position, awayDirection, distance, m_Ball.HasGroundContact());

		m_LastPosition = m_CurrentPosition;
		m_CurrentPosition = newCameraPosition;
			
		this.transform.position = newCameraPosition;
		// While a constraint volume is active, FixCamera's position replaces the smoothed one;
		// PositionEuler still runs every frame.
		if (fc.IsConstraining()) {
			// apply constraining even if we havent't got a frame yet
			this.transform.position = fc.UpdatePosition(position, awayDirection, distance);
		}

		UpdateMinMaxCameraCenter();

		// do rotation at the very end after the position has been update
		LooseCameraRotator lc = GetComponent(typeof(LooseCameraRotator)) as LooseCameraRotator;
		Quaternion camRotation = lc.UpdateRotation(position, m_ScreenCenterMin, m_ScreenCenterMax);
		this.transform.rotation = camRotation;
		// The constraint rotation replaces the loose one in the same way; a volume that does not
		// fix rotation returns the rotation just set.
		if (fc.IsConstraining()) {
			this.transform.rotation = fc.UpdateRotation(position, m_ScreenCenterMin, m_ScreenCenterMax);
		}
			
	}
	
	void UpdateMinMaxCameraCenter()
	{
		// On the ground the screen center range collapses to one value; in the air it widens to
		// 0.25 to 0.75.
		if (m_Ball.HasGroundContact())
		{
			m_ScreenCenterMin = kScreenCenterNormal;
			m_ScreenCenterMax = kScreenCenterNormal;
		}
		else
		{
			m_ScreenCenterMin = kScreenCenterMinFlying;
			m_ScreenCenterMax = kScreenCenterMaxFlying;
		}
	}
	
	float CalculateDistance()
	{
		return kCameraDistance;
	}
	
	Vector3 CalculateDirection()
	{
		Vector3 awayDirection = m_Ball.GetCritterFwd();
		Vector3 jumpDir =  m_Ball.GetJumpDirection();
		float prepJump = m_Ball.PreparingForJump();
		
		awayDirection.y = 0;
		// On the ground a sticky ball keeps its flattened heading unnormalized in proportion to
		// stickiness. In the air the weight is 1 and the heading is fully normalized.
		awayDirection = Vector3.Lerp(awayDirection, Vector3.Normalize(awayDirection), 1 - (m_Ball.HasGroundContact() ? m_Ball.GetStickyness() : 0.0f));

		// Subtracting the untilted crawl normal, scaled by kNormalOffset, tips the direction down
		// into the surface, so the camera, drawn along its negation, rises above the ball.
		awayDirection -= m_Ball.GetCrawlNormalUntilted() * kNormalOffset;

		awayDirection = Vector3.Normalize(awayDirection);
		
		// Skipped when the jump direction is within about 26 degrees of straight up (dot 0.9).
		// Otherwise, as the jump is prepared, the direction swings toward a blend 60 percent of
		// the way from the jump direction to straight down.
		if(Vector3.Dot(jumpDir, Vector3.up) < 0.9f)
		{
			awayDirection = Vector3.Slerp(awayDirection, Vector3.Slerp(jumpDir, Vector3.down, 0.6f), prepJump);
		}
		
		return awayDirection;
	}	
}

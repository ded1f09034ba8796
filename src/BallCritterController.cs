/*
 * Drives the critter riding the ball. Messages from the ball (bumps, level complete, fall out)
 * trigger animations and randomly chosen voice clips. Each Update reads the ball's recent velocity
 * to move the critter into idle and sleep states and back out. One timer, m_StartTime, restarts
 * whenever the ball moves fast enough or is steered. Idle begins after 5 seconds of slow motion
 * and sleep after 10 seconds of near stillness, and the sleep state is passed back to the ball
 * with SetSleeping.
 */
using UnityEngine;

public class BallCritterController : MonoBehaviour {
	public GameObject m_Critter;
	public GameObject m_CritterPivot;
	public Transform m_CritterAnimationPivot;
	float m_OuchSpeed = 8.0f;
	float m_OuchSpeedSqr;
	
	float m_IdleTime = 5.0f;
	float m_SleepTime = 10.0f;
	
	BallController m_Ball;
	float m_NextIdleOffset;
	float m_NextSleepOffset;
	float m_StartTime;
	float m_IdleStartTime;
	bool m_IsSleeping = false;
	bool m_IsIdle = false;
	bool m_IsPivoted = false;
	
	public AudioClip m_Hit1;
	public AudioClip m_Hit2;
	public AudioClip m_Hit3;
	public AudioClip m_Fallout1;
	public AudioClip m_Fallout2;
	public AudioClip m_Timeout1;
	public AudioClip m_Timeout2;
	public AudioClip m_Ledge1;
	public AudioClip m_Ledge2;
	public AudioClip m_Ledge3;
	public AudioClip m_Idle1;
	public AudioClip m_Idle2;
	public AudioClip m_Idle3;
	public AudioClip m_snore;
	public AudioClip m_Happy1;
	public AudioClip m_Happy2;
	public AudioClip m_YeeHaa1;
	public AudioClip m_YeeHaa2;
	
	void PlayRandomized (AudioClip[] clips){
		// The integer overload excludes the maximum, so the index stays within 0 to Length-1.
		int clip = Random.RandomRange(0, clips.Length);
		this.audio.PlayOneShot(clips[clip]);
	}

	void Awake()
	{
		m_Ball = GetComponent(typeof(BallController)) as BallController;
		// Stored squared so it can be compared with bump.speed directly; with the default 8 the
		// limit is 64.
		m_OuchSpeedSqr = m_OuchSpeed * m_OuchSpeed;
		m_StartTime = Time.time;
	}

	void BallBumped(BallController.BumpInfo bump) {
		// Only bumps above that limit trigger the squash animation on the pivot and a hit voice.
		if(bump.speed > m_OuchSpeedSqr){
			m_CritterPivot.animation.Play("scalefilter");
			PlayRandomized(new AudioClip[3]{m_Hit1,m_Hit2,m_Hit3});		
		}
	}

	void LevelComplete()
	{
		Play("exit_happy1");
		PlayRandomized(new AudioClip[] {m_Happy1,m_Happy2,m_YeeHaa1,m_YeeHaa2});
	}

	void FallOut()
	{
		Play("fallout1");
		// The fall-out voice plays roughly half the time, while the animation always plays.
		if(Random.RandomRange(0.0f,1.0f) > 0.5f)
		{
			PlayRandomized(new AudioClip[] {m_Fallout1,m_Fallout2});
		}
	}

	void Play(string anim)
	{
		m_Critter.animation.Play(anim);
	}

	void PlayQueued(string anim)
	{
		m_Critter.animation.PlayQueued(anim);
	}

	void StopAnimation()
	{
		m_Critter.animation.Stop();
	}

	void Update()
	{
		Vector3 velocity = m_Ball.GetRecentVelocity();
		float sqrSpeed = velocity.sqrMagnitude;
		
		// Idle and sleep are only entered while the player is not steering and the ball is active.
		bool ballCanMove = !m_Ball.IsSteering() && m_Ball.IsActive();
		bool beginSleep = sqrSpeed < 0.0001f && Time.time > m_StartTime + m_SleepTime;
		bool beginIdle = sqrSpeed< 1.0f && Time.time > m_StartTime + m_IdleTime;
		
		// Sleep is tested before idle so it takes priority: after 10 seconds of near stillness
		// both conditions hold, and the sleeping branch wins.
		if(ballCanMove && beginSleep){
			if(!m_IsSleeping){
				SleepingStarts();
				m_IsSleeping = true;
			}
		}else if(m_IsSleeping){
			SleepingEnds();
			m_NextSleepOffset = 10.0f;
			m_IsSleeping = false;
			m_StartTime = Time.time;
		}else if(ballCanMove && beginIdle){
			if (!m_IsIdle) {
				IdleStarts();
				m_IsIdle = true;
			}
		} else if (m_IsIdle) {
			m_NextIdleOffset = 5.0f;
			m_IsIdle = false;
			m_StartTime = Time.time;
		} else if (!ballCanMove || sqrSpeed > 0.1f)
		{
			m_StartTime = Time.time;
		}
		//Only Play the Animation in one direction. 
		//This enforces the direction of the probolema, and does not allow the
		//it to turn around in either direction mid-animation
		if(m_IsPivoted != m_Critter.animation.isPlaying){
			// RotateAround takes radians, so Mathf.PI turns half a circle.
			m_CritterAnimationPivot.RotateAround(m_CritterAnimationPivot.TransformDirection(Vector3.up),Mathf.PI);
			m_IsPivoted = !m_IsPivoted;
		}
	}

	void IdleStarts(){
		float decider = Random.RandomRange(0.0f,1.0f);
		PlayRandomized(new AudioClip[3]{m_Idle1,m_Idle2,m_Idle3});
		// Values above 0.8 choose idle_rotating, roughly one time in five; all other values play
		// idle_jumping.
		if(decider > 0.8f){
			Play("idle_rotating");
		}else if(decider > 0.5f){
			Play("idle_jumping");
		}else{
			Play("idle_jumping");
		}
	}

	void SleepingStarts(){
		float crash = Random.RandomRange(0.0f,1.0f);
		// About 40 percent of the time the crashing asleep variant is used, and the sleeping loop
		// is queued behind either one.
		if(crash > 0.6f){
			Play("crashing asleep");
		}else{
			Play("falling asleep");
		}
		PlayQueued("sleeping");
		m_Ball.SetSleeping(true);
	}

	void SleepingEnds(){

		// Stopping first clears the sleeping loop, so the queued waking up animation does not wait
		// behind it.
		StopAnimation();
		PlayQueued("waking up");
		m_Ball.SetSleeping(false);
	}
}

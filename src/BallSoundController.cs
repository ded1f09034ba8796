/*
 * Mixes the ball's sounds. Looping roll, fall and sleep clips each get their own AudioSource
 * child, built in Awake from soundSourceObject and indexed by the k constants. Hits, jumps and
 * state changes play through one extra one-shot source. Each LateUpdate zeroes every target volume
 * and sets new targets from the ball's sound state. FadeTo then moves each source toward its
 * target at fadeSpeed per second, starting or stopping playback at zero. Speed bands with
 * overlapping fade zones decide which of three clips sound, for rolling in SoundSelector and for
 * impacts in OneShotSelector.
 */
using UnityEngine;

public class BallSoundController : MonoBehaviour
{
	private const int kHardRoll1 = 0;
	private const int kHardRoll2 = 1;
	private const int kHardRoll3 = 2;

	private const int kSoftRoll = 3;
	private const int kSoftSteady = 4;
	private const int kFalling = 5;

	private const int kSoftHit1 = 6;
	private const int kSoftHit2 = 7;
	private const int kSoftHit3 = 8;

	private const int kHardHit1 = 9;
	private const int kHardHit2 = 10;
	private const int kHardHit3 = 11;
	private const int kSleepy = 12;

	/// <summary>
	/// One past the last index; it sizes the three parallel arrays below.
	/// </summary>
	private const int kSoundsEnd = 13;

	// What sound is played for a given event
	public AudioClip hardHit1;
	public AudioClip hardHit2;
	public AudioClip hardHit3;
	public AudioClip hardRoll1;
	public AudioClip hardRoll2;
	public AudioClip hardRoll3;
	public AudioClip softRoll;
	
	public AudioClip softHit1;
	public AudioClip softHit2;
	public AudioClip  softHit3;
	
	public AudioClip softSteady;
	public AudioClip falling;
	
	public AudioClip stateToSoft;
	public AudioClip stateToHard;
	
	public AudioClip jumpTakeoff;
	public AudioClip rollOffEdge;
	public AudioClip alienSleepy;
	
	public float hardHit1Threshold = 4.0f;
	public float hardHit2Threshold = 8.0f;
	public float hardHit1Fade = 4.0f;
	public float hardHit2Fade = 8.0f;
	public float hardHitMinSpeed = 10.0f;	// speed that hard bounce sound is played DAMP
	
	public float hardRollMinSpeed = 4.0f;		// minimum angular speed to play hard roll	DAMP
	public float hardRoll1Threshold = 10.0f;
	public float hardRoll1Fade = 3.0f;
	public float hardRoll2Threshold = 20.0f;
	public float hardRoll2Fade = 3.0f;
	public float softRollFade = 1.0f;			// speed used to fade from hard to soft roll
	public float softHitMinSpeed = 10.0f;		// speed that soft bounce sound is played	SQUISH
	public float softHit1Threshold = 20.0f;	
	public float softHit1Fade = 50.0f;
	public float softHit2Threshold = 20.0f;
	public float softHit2Fade = 90.0f;
	
	public float softSteadyFadeTime = 1.0f;	
	public float fallingFadeTime = 1.0f;
	public float fallingMaxVel = 6.0f;
	
	public float fadeSpeed = 10.0f;
	
	/// <summary>
	/// Parallel arrays indexed by the k constants: the clip, its looping source, and the volume
	/// LateUpdate wants that source to reach.
	/// </summary>
	AudioClip[] m_Sounds = new AudioClip[kSoundsEnd];
	AudioSource[] m_SoundSources = new AudioSource[kSoundsEnd];
	float[] m_TargetVolumes = new float[kSoundsEnd];

	// CRITTERS: Add a game object with the audiosource sc, modfy accordingly
	public GameObject soundSourceObject;	
	AudioSource m_OneShot ;
	
	public float dbgAngSpeed = 0.0f;
	
	/// <summary>
	/// Makes a child copy of soundSourceObject at the ball's origin and registers it at index. A
	/// null clip leaves that slot empty, and FadeTo then skips it.
	/// </summary>
	void AddSoundSource(AudioClip clip, int index)
	{
		if(clip != null){
			GameObject go = (GameObject) GameObject.Instantiate(soundSourceObject);
				go.transform.parent = this.transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localRotation = Quaternion.identity;
			AudioSource source = go.audio;
				source.clip = clip;
				source.volume = 0.0f;
			m_Sounds[index] = clip;
			m_SoundSources[index] = source;
			m_TargetVolumes[index] = 0;
			
		}else{
			Debug.Log("Error making sound");
		}
	}

	// Use this for initialization
	void Awake ()
	{
		AddSoundSource(hardRoll1, kHardRoll1);
		AddSoundSource(hardRoll2, kHardRoll2);
		AddSoundSource(hardRoll3, kHardRoll3);
		AddSoundSource(softRoll, kSoftRoll);
		AddSoundSource(softSteady, kSoftSteady);
		AddSoundSource(falling, kFalling);
		AddSoundSource(softHit1, kSoftHit1);
		AddSoundSource(softHit2, kSoftHit2);
		AddSoundSource(softHit3, kSoftHit3);
		AddSoundSource(hardHit1, kHardHit1);
		AddSoundSource(hardHit2, kHardHit2);
		AddSoundSource(hardHit3, kHardHit3);
		AddSoundSource(alienSleepy, kSleepy);
		
		// The one-shot source is created last and kept at full volume; each PlayOneShot call
		// scales its clip by its own volume argument.
		GameObject go = (GameObject) GameObject.Instantiate(soundSourceObject);
			go.transform.parent = this.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
		m_OneShot = go.audio;
		m_OneShot.volume = 1.0f;
	}
	
	void BallBumped(BallController.BumpInfo bump) 
	{
		// Bumps in any other state, such as in the air, make no hit sound.
		if (bump.state == BallState.Sticky) {
			OneShotSelector(bump.speed, softHitMinSpeed, kSoftHit1, kSoftHit2, kSoftHit3, softHit1Threshold, softHit1Fade ,softHit2Threshold, softHit2Fade);
		} else if (bump.state == BallState.Hard) {
			OneShotSelector( bump.speed, hardHitMinSpeed, kHardHit1, kHardHit2, kHardHit3, hardHit1Threshold, hardHit1Fade, hardHit2Threshold, hardHit2Fade);
		}
	}
	
	void BallJumped(bool sticky)
	{
		m_OneShot.PlayOneShot(jumpTakeoff);
	}

	void BecomingSticky()
	{
		m_OneShot.PlayOneShot(stateToSoft);
	}
	
	void BecomingHard()
	{
		m_OneShot.PlayOneShot(stateToHard);
	}
	
	// Update is called once per frame
	void LateUpdate ()
	{
		// The ball controller is looked up on the parent object every frame.
		BallController ball = transform.parent.GetComponent(typeof(BallController)) as BallController;
		
		// start by silencing everything
		for(int i = 0; i < kSoundsEnd; i++)
			m_TargetVolumes[i] = 0;

		// get movement state of ball
		BallController.SoundState state = ball.GetSoundState();
		BallState ballState = state.state;
		float angSpeed = state.speed;
		
		// A non-zero debug value replaces the measured angular speed, so the roll mix can be
		// tested by hand.
		if(dbgAngSpeed != 0.0f) angSpeed = dbgAngSpeed;

		if(ball.IsSleeping()){	
			// Set before the state branches, so the sleepy loop can play alongside any movement
			// sound.
			m_TargetVolumes[kSleepy] = 0.7f;
		}
		
		if (ballState == BallState.InAir) {
			// play falling sound if in air
			m_TargetVolumes[kFalling] = 1.0f;
			
		} else if (ballState == BallState.LyingStill) {
			// make no sound if still
			
		} else if (ballState == BallState.Sticky) {
			// sticky roll depends on velocity
			float f = angSpeed / this.softRollFade;
			if (f > 1)
				f = 1;
			
			// Above the soft roll threshold we play a gurling sound
			m_TargetVolumes[kSoftSteady] = 1.0f - f;
			m_TargetVolumes[kSoftRoll] = f;
			
		} else if (ballState == BallState.Hard) {
			// With the defaults, angSpeed 2 targets roll 1 at 0.5; 11 lies in the 7 to 13 fade
			// band, giving roll 1 one third and roll 2 two thirds; 25 plays roll 3 alone.
			SoundSelector(angSpeed, this.hardRollMinSpeed, kHardRoll1, kHardRoll2, kHardRoll3,  hardRoll1Threshold,hardRoll1Fade, hardRoll2Threshold,  hardRoll2Fade);
			
		}
		 
		// Fade to target sound 
		for(int i = 0; i < kSoundsEnd; i++)
			FadeTo(i, m_TargetVolumes[i]);

	}

	/// <summary>
	/// Playback starts only when a source rises from silence and stops once its volume reaches
	/// zero, so silent loops do not keep running.
	/// </summary>
	void SetSounds(int clip, float vol)
	{
		AudioSource source = m_SoundSources[clip];
		
			if(vol != 0){
				if(source.volume == 0)
					source.Play();
				source.volume = vol;
			}else{
				source.volume = 0;
				source.Stop();
			}
		
		
	}
	
	/// <summary>
	/// Moves one source's volume toward target by fadeSpeed times deltaTime, clamped so it never
	/// overshoots. With fadeSpeed 10 at 50 frames per second that is 0.2 per frame, or five frames
	/// from silence to full.
	/// </summary>
	void FadeTo(int clip, float target) {
		// if (too early in init)
		if (m_SoundSources == null)
			return;
		
		AudioSource source = m_SoundSources[clip];
		
		// if we are going to fade to a non-existant audio source
		if (source == null)
			return;
		
		float vol = source.volume;
		
		// if we are going down, fade out
		if (vol > target) {
			vol -= Time.deltaTime * fadeSpeed;
			if (vol < target)
				vol = target;
			
			SetSounds(clip, vol);
			
			// if we are going up, fade in
		} else if (vol < target) {
			vol += Time.deltaTime * fadeSpeed;
			if (vol >target)
				vol = target;
			
			SetSounds(clip,vol);
		} // else same, do nothing
	}

		
	// Oneshot selector
	void OneShotChooser( float value, AudioClip clip1, AudioClip clip2, AudioClip clip3, float vel1, float vel2, float vel3) {
		// see what speed it is going "best" at, play hit for that
		if ( value > vel3 ) {
			m_OneShot.PlayOneShot(clip3, 1.0f);
		} else if ( value > vel2 ) {
			m_OneShot.PlayOneShot(clip2, 1.0f);
		} else if ( value > vel1) {
			m_OneShot.PlayOneShot(clip1, 1.0f);
		}
	}
	
	/// <summary>
	/// Picks and weights impact clips from the hit speed. Below baseFac only clip1 plays, scaled by
	/// value/baseFac. Above it, each threshold has a band of plus or minus its fade, where the
	/// lower clip fades out as the higher one fades in.
	/// </summary>
	void OneShotSelector(float value,float baseFac, int clip1, int clip2, int clip3, float thres1,float fade1, float thres2, float fade2){
		if(value < baseFac){
			m_OneShot.PlayOneShot(m_Sounds[clip1],value/baseFac);
		}else{
			if(value < (thres1 - fade1)){
				m_OneShot.PlayOneShot(m_Sounds[clip1],1.0f);
			}else if(value < (thres1 + fade1)){
				// f runs from 0 at thres1 - fade1 to 1 at thres1 + fade1, so the two weights
				// always sum to full volume.
				float f = (value - (thres1 - fade1)) / (fade1 * 2);
				m_OneShot.PlayOneShot(m_Sounds[clip1],1.0f - f);
				m_OneShot.PlayOneShot(m_Sounds[clip2],f);
			}else{
				if(value < (thres2 - fade2)){
					m_OneShot.PlayOneShot(m_Sounds[clip2],1.0f);
				}else if(value < (thres2 + fade2)){
					// For a hard hit at 12 with the defaults (minimum 10, thresholds 4 and 8,
					// fades 4 and 8), the first band ends at 8 and the second spans 0 to 16. So f
					// is 12/16 = 0.75, giving hit 2 at 0.25 and hit 3 at 0.75.
					float f = (value - (thres2 - fade2)) / (fade2 * 2);
					m_OneShot.PlayOneShot(m_Sounds[clip2],1.0f - f);
					m_OneShot.PlayOneShot(m_Sounds[clip3],f);
				}else{
					m_OneShot.PlayOneShot(m_Sounds[clip3],1.0f);
				}
			}
		}
		
	}
	
	/// <summary>
	/// Same banding as OneShotSelector, but it writes looping target volumes instead of playing
	/// one-shots, so FadeTo smooths the change over the next frames.
	/// </summary>
	void SoundSelector(float value, float baseFac, int clip1, int clip2, int clip3, float thres1,float fade1, float thres2, float fade2){
		if(value < baseFac){
			m_TargetVolumes[clip1] = value/baseFac;
		}else{
			if(value < (thres1 - fade1)){
				m_TargetVolumes[clip1] = 1.0f;
			}else if(value < (thres1 + fade1)){
				float f = (value - (thres1 - fade1)) / (fade1 * 2);
				m_TargetVolumes[clip1] = 1.0f - f;
				m_TargetVolumes[clip2] = f;
			}else{
				if(value < (thres2 - fade2)){
					m_TargetVolumes[clip2] = 1.0f;
				}else if(value < (thres2 + fade2)){
					float f = (value - (thres2 - fade2)) / (fade2 * 2);
					m_TargetVolumes[clip2] = 1.0f - f;
					m_TargetVolumes[clip3] = f;
				}else{
					m_TargetVolumes[clip3] = 1.0f;
				}
			}
		}
	}

	
}

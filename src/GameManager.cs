/*
 * Runs one level's play session from a single component. Start, or an outside Initialize call,
 * records the respawnable originals, lives and stars, and then RespawnBall clones the level
 * objects and spawns the player, camera and effects under this object. While play runs, Update
 * watches for a fall below the fallout plane, the hurry-up and timeout thresholds, and the menu
 * key. Most events travel as BroadcastMessage calls down this object's hierarchy, and this class
 * handles several of its own broadcasts, so FallOut or TimeOut lead to StopPlay, and FallOutDone
 * or TimeOutDone lead to PlayerDie. ReachedGoal scores the level from stars, time left and bonus
 * points.
 */
using UnityEngine;
using System.Collections;

// Handles inventory and respawning etc

public class GameManager : MonoBehaviour
{
	const float kDefaultCompletionTime = 60.0f;
	bool kPlayIntro = true;
	const float kRespawnInAirTime = 2.0f;
	
	const float kHurryUpTime = 5.0f;
	/// <summary>
	/// Each batch of 10 stars is turned into one extra life in PickedupStar.
	/// </summary>
	const int kStarsForOneLive = 10;
	
	/// <summary>
	/// Supplies the objects spawned by name, such as player, camera, textcontroller and
	/// levelhighscore.
	/// </summary>
	public VariationHolder kVariation;
	
	/// <summary>
	/// m_StarsCollected only ever goes up and feeds the high score, while m_StarCount is the
	/// running total that PickedupStar converts into lives.
	/// </summary>
	int m_StarsCollected = 0;
	int m_Lives = -1;
	int m_StarCount = 0;
	/// <summary>
	/// Seconds left on the level clock, set through the SetFinishTime broadcast and counted down in
	/// Update; it can go below zero.
	/// </summary>
	float m_Time = 0;
	
	bool m_IsGameRunning = false;
	/// <summary>
	/// Initialize resets this to 0, and AddBonusScore raises it from there.
	/// </summary>
	int m_BonusScore = 5;
	
	// The ball we have respawned
	BallController m_CurrentBall = null;
	
	// Saved fallout height, and a
	// check than no a fallout collider was hit
	Transform m_FalloutHeight = null;
	/// <summary>
	/// Set by FalloutColliderWasHit and cleared at the end of each respawn; Update treats it the
	/// same as dropping below the fallout plane.
	/// </summary>
	bool m_FalloutColliderWasHit = false;
	
	public GameObject m_GameMenuPrefab;

	public Texture  m_GlobalSpecCube;
	
	// Statistics
	static GameManager m_Singleton;
	/// <summary>
	/// Assigned in Start, so it stays null until a GameManager has started and then refers to the
	/// last one started.
	/// </summary>
	public static GameManager singleton {
		get {
			return m_Singleton;
		}
	}
	/// <summary>
	/// Summed only while play runs, to give ReachedGoal an average frame rate.
	/// </summary>
	private float m_StatsAvgTime = 0.0f;
	private float m_StatsAvgFrames = 0.0f;

	/// <summary>
	/// Destroys the direct children first and then the object itself.
	/// </summary>
	void DestroyRecursive (GameObject go)
	{
		foreach (Transform a in go.transform) {	
			DestroyObject(a.gameObject);
		}
		
		DestroyObject(go);
	}
		
	/// <summary>
	/// m_Respawnable holds the deactivated originals tagged Respawnable, and m_Respawned holds the
	/// live copies made from them on each respawn.
	/// </summary>
	GameObject[] m_Respawnable;
	GameObject[] m_Respawned;
	Transform m_RespawnTransform;
	
	// Allow us a soft error if we try to tag things that are part of prefabs
	// (Don't want to expose the tag of things in the prefab)
	void MyFindObjectsOfTypeRecursion(System.Type type, 
	                                   GameObject baseObj,
	                                   System.Collections.ArrayList results) {
		// A missing pivot ends the search, so the caller gets an empty array.
		if (baseObj == null)
			return;
		
		Component[] comps = baseObj.GetComponents(type);
		foreach (Component comp in comps) {
			results.Add(comp);
		}
		
		// Walks depth first through every descendant, adding matches in hierarchy order.
		foreach (Transform child in baseObj.transform) {
			MyFindObjectsOfTypeRecursion(type, child.gameObject, results);
		}
	}
	
	/// <summary>
	/// Searches only the hierarchy under the root object named Level Pivot, not the whole scene.
	/// ToArray(type) builds an array of the requested element type, which lets callers cast the
	/// result to MeshCollider[] or Transform[].
	/// </summary>
	Object[] MyFindObjectsOfType(System.Type type) {
		GameObject pivot = GameObject.Find("/Level Pivot");
		System.Collections.ArrayList results = new System.Collections.ArrayList();
		MyFindObjectsOfTypeRecursion(type, pivot, results);
		return (Object[])results.ToArray(type);		
		
	}


	// Fix things that are explicitly assigned to built in
	// meshes. They need to be reassigned to work with this game.
	void FixGoobalUnity ()
	{
		// The cube texture becomes the global _SpecCube0 for all shaders only when one is
		// assigned.
		if (m_GlobalSpecCube != null) {
        	Shader.SetGlobalTexture("_SpecCube0", m_GlobalSpecCube);
        }
        	
        MeshCollider[] colliders = (MeshCollider[])MyFindObjectsOfType(typeof(MeshCollider));
		foreach (MeshCollider col in colliders)
		{
			// Colliders without a mesh are skipped, and each remaining one gets its triangle list
			// and mesh written back onto itself.
			if(col.sharedMesh != null)
			{
				if(col.sharedMesh.triangles != null)
				{
					col.sharedMesh.triangles = col.sharedMesh.triangles;
				}
		    	col.sharedMesh = col.sharedMesh;
		    }
		}
		
		// Each group below makes its object's collider a trigger and moves the object to layer 2.
		// ActivateTrigger objects that carry a MeshCollider are left untouched.
		Component[] triggers = (Component[])MyFindObjectsOfType(typeof(ActivateTrigger));
		foreach (Component trigger in triggers) {
			if(trigger.GetComponent(typeof(MeshCollider))==null)
			{
				if(trigger.collider != null)
					trigger.collider.isTrigger = true;
				trigger.gameObject.layer = 2;
			}
		}

		triggers = (Component[])MyFindObjectsOfType(typeof(EnterExitTrigger));
		foreach (Component trigger in triggers) {
			if(trigger.collider != null)
				trigger.collider.isTrigger = true;
			trigger.gameObject.layer = 2;
		}
		
		triggers = (Component[])MyFindObjectsOfType(typeof(GoalTrigger));
		foreach (Component trigger in triggers) {
			if(trigger.collider != null)
				trigger.collider.isTrigger = true;
			trigger.gameObject.layer = 2;
		}
		
		// A star pickup without a SphereCollider loses its current collider and gets a trigger
		// sphere of radius 0.37. One that already has a sphere keeps it but still changes layer.
		triggers = (Component[])MyFindObjectsOfType(typeof(StarPickup));
		foreach (Component trigger in triggers) {
			if(trigger.GetComponent(typeof(SphereCollider))==null && trigger.collider != null)
			{
				Destroy(trigger.collider);
					
				trigger.gameObject.AddComponent(typeof(SphereCollider));
				((SphereCollider)trigger.GetComponent(typeof(SphereCollider))).radius = 0.37f;
				((SphereCollider)trigger.GetComponent(typeof(SphereCollider))).isTrigger = true;
			}
			trigger.gameObject.layer = 2;
		}
		
		triggers = (Component[])MyFindObjectsOfType(typeof(WindArea));
		foreach (Component trigger in triggers) {
			if(trigger.collider != null)
				trigger.collider.isTrigger = true;
			trigger.gameObject.layer = 2;
		}
		
		triggers = (Component[])MyFindObjectsOfType(typeof(CatapultAction));
		foreach (Component trigger in triggers) {
			if(trigger.collider != null)
				trigger.collider.isTrigger = true;
			trigger.gameObject.layer = 2;
		}
		
		// Same replacement as for stars, with a smaller radius of 0.16.
		triggers = (Component[])MyFindObjectsOfType(typeof(TriggerPickup));
		foreach (Component trigger in triggers) {
			if(trigger.GetComponent(typeof(SphereCollider))==null && trigger.collider != null)
			{
				Destroy(trigger.collider);
					
				trigger.gameObject.AddComponent(typeof(SphereCollider));
				((SphereCollider)trigger.GetComponent(typeof(SphereCollider))).radius = 0.16f;
				((SphereCollider)trigger.GetComponent(typeof(SphereCollider))).isTrigger = true;
			}
			trigger.gameObject.layer = 2;
		}
		
		// Loop but catch all tag errors we come across
		Transform[] transforms = (Transform[])MyFindObjectsOfType(typeof(Transform));
		// A transform whose tag cannot be read is reset to Untagged instead of stopping the loop.
		foreach (Transform trsf in transforms) {
			try {
				string kodycheck = trsf.tag;
				kodycheck += "no unused variable warning";
			} catch (System.Exception) {
				trsf.tag = "Untagged";
			}
		}
	}

	public void Start()
	{

		// Only in the editor does the manager initialize itself with a default PlayerState.
		// Elsewhere nothing here calls Initialize, and RespawnBall relies on the m_Respawnable
		// array that Initialize fills.
		if (MyApplication.isEditor) {
			PlayerState settings = new PlayerState();
			Initialize (settings);
			ApplySettings.SetMeshLod(true);
		}
		// Set after the editor's Initialize call, so code reached during that call still sees the
		// earlier singleton value.
		m_Singleton = this;
		
		FixGoobalUnity();
	}

	public int GetLives()
	{
		return m_Lives;
	}
	
	public int GetStars()
	{
		return m_StarCount;
	}
	
	public int GetBonusScore()
	{
		return m_BonusScore;
	}
	
	public void FalloutColliderWasHit()
	{
		m_FalloutColliderWasHit = true;
	}
	
	public void Update()
	{
		if(m_IsGameRunning) {
			// Once play runs, a level with no FalloutHeight-tagged object throws here every frame.
			if(m_FalloutHeight == null)
				throw (new System.Exception("You need to create a transform component with tag Fallout height!"));
			
			// The dot product with the fallout transform's up axis is negative when the ball is
			// under that plane, so a ball 3 units below gives -3. The FallOut broadcast reaches
			// this class's FallOut, which broadcasts StopPlay and ends running in the same frame.
			if(m_FalloutColliderWasHit || 
				(Vector3.Dot(m_CurrentBall.transform.position - m_FalloutHeight.position, m_FalloutHeight.TransformDirection(Vector3.up)) < 0.0f))
			{		
				BroadcastMessage("FallOut");
				StatsFile.singleton.Fallout();	
			}

			// HurryUp fires on the single frame whose step carries the clock from above 5 seconds
			// to 5 or less. For example, with 5.01 left and a 0.02 step, 5.01 is above 5 and 4.99
			// is not.
			if(m_Time > kHurryUpTime && m_Time - Time.deltaTime <= kHurryUpTime)
				BroadcastMessage("HurryUp");
			m_Time -= Time.deltaTime;
			// Timeout waits until the clock reaches -0.2, a fifth of a second past zero. The
			// TimeOut broadcast reaches TimeOut here, which stops play.
			if(m_Time <= -0.2f) {
				BroadcastMessage("TimeOut");
				StatsFile.singleton.Timeout();	
			}
			
			// Frames and elapsed time are summed so that frames divided by time gives the average
			// rate.
			m_StatsAvgFrames++;
			m_StatsAvgTime += Time.deltaTime;
			StatsFile.singleton.UpdateFramerate();
		
			// Each press of Escape during play spawns a new menu under this object.
			if(Input.GetKeyDown("escape")) {
				GameObject gameMenu = (GameObject)GameObject.Instantiate(m_GameMenuPrefab);
				gameMenu.transform.parent = transform;
			}
		
		}
		
        // Holding o, t, e and space while neither r nor i is held ends the level at once. The
        // m_Time of -1 is clamped to 0 time left, and nothing happens unless play runs.
        if(Input.GetKey("o") && Input.GetKey("t") && Input.GetKey("e") && Input.GetKey("space") && (!Input.GetKey("r")) && (!Input.GetKey("i"))) {
			m_Time = -1;
            ReachedGoal();
		}

		
	}
	
	public void ReachedGoal()
	{
	
		// The StopPlay broadcast below clears the running flag, so this early return keeps a
		// second goal contact from scoring twice.
		if (!m_IsGameRunning)
			return;

		BroadcastMessage ("StopPlay", false);
		BroadcastMessage ("LevelComplete");

		LevelHighScoreInfo highScoreInfo = new LevelHighScoreInfo();
		highScoreInfo.stars = m_StarsCollected;
		highScoreInfo.timeLeft = Mathf.Max (m_Time, 0) ;
		highScoreInfo.bonusPoints = m_BonusScore;
		// Without LevelInfo the default completion time counts, as in RespawnBall.
		highScoreInfo.completionTime = (LevelInfo.singleton != null ? LevelInfo.singleton.completionTime : kDefaultCompletionTime) - highScoreInfo.timeLeft;

        // On easy, difficulty 0, 15 seconds are added. With a 60 second level and 12.5 seconds
        // left, completionTime goes from 47.5 to 62.5. Difficulty 1 applies when no preference is
        // stored.
        int difficulty = PlayerPrefs.GetInt("DIFFICULTY", 1);
		if (difficulty == 0) // 0 = easy
			highScoreInfo.completionTime += 15.0f; // Add 15 secs to be fair
		
		GameObject go = kVariation.InstantiateGameObject("levelhighscore");
		go.transform.parent = transform;

		// The average is frames divided by summed seconds, so 600 frames over 10 seconds gives 60.
		// Both sums keep growing from load and are never reset here.
		StatsFile.singleton.FinishedLevel(highScoreInfo.completionTime, highScoreInfo.stars, m_StatsAvgFrames / m_StatsAvgTime);

		// Alert all children
		BroadcastMessage ("DisplayHighScore", highScoreInfo);
	}
	
	public void StopPlay (bool isFalling)
	{
		m_IsGameRunning = false;
	}

	public void StartPlay ()
	{
		m_IsGameRunning = true;
	}
	
	void KillChildren ()
	{
		// Children tagged DontRespawn survive, and everything else under this object is destroyed.
		foreach (Transform child in transform) {
			if (!child.CompareTag("DontRespawn")) {
				DestroyObject(child.gameObject);
			}
		}
	}
	
	public void RespawnBall ()
	{
		KillChildren();

		// Copies may already have been destroyed elsewhere, hence the null check.
		if (m_Respawned != null) {
			foreach(var respawn in m_Respawned)
				if(respawn!=null)
					DestroyRecursive(respawn);
		}
		
		// Fresh copies are cloned from the inactive originals, placed beside them under the same
		// parent and activated. The originals stay untouched, so each respawn starts the level
		// objects over from them.
		m_Respawned = new GameObject[m_Respawnable.Length];
		for (int i = 0; i < m_Respawnable.Length; i++) {
			m_Respawned[i] = (GameObject) Instantiate(m_Respawnable[i]);
			m_Respawned[i].transform.parent = m_Respawnable[i].transform.parent;
			m_Respawned[i].transform.position = m_Respawnable[i].transform.position;
			m_Respawned[i].transform.rotation = m_Respawnable[i].transform.rotation;
			m_Respawned[i].SetActiveRecursively(true);
		}
			
		// The level pivot is found by the tag GooLevelPivot and must carry a LevelTilter, whose
		// DoReset runs before the player is placed.
		LevelTilter pivot = GameObject.FindGameObjectWithTag("GooLevelPivot").GetComponent(typeof(LevelTilter)) as LevelTilter;
		if(pivot==null)
			throw(new System.Exception("No level tilter class found in Goo Level pivot"));
		
		pivot.DoReset();
		
		// Player, camera and effects all spawn at the object tagged Respawn.
		m_RespawnTransform = GameObject.FindGameObjectWithTag("Respawn").transform;		
		
		GameObject player = kVariation.InstantiateGameObject("player", m_RespawnTransform.position, m_RespawnTransform.rotation);		
		BallController ball = player.GetComponentInChildren(typeof(BallController)) as BallController;
				
		GameObject cameraObject = kVariation.InstantiateGameObject("camera", m_RespawnTransform.position, m_RespawnTransform.rotation);		
		CameraManager cmanager = cameraObject.GetComponent(typeof(CameraManager)) as CameraManager;
		
		GameObject soundcontroller = kVariation.InstantiateGameObject("soundcontroller", m_RespawnTransform.position, m_RespawnTransform.rotation);				
		GameObject eventsoundcontroller = kVariation.InstantiateGameObject("eventsoundcontroller", m_RespawnTransform.position, m_RespawnTransform.rotation);				
		GameObject ballSparks = kVariation.InstantiateGameObject("rollsparks", m_RespawnTransform.position, m_RespawnTransform.rotation);		
		GameObject ballSplats = kVariation.InstantiateGameObject("rollsplats", m_RespawnTransform.position, m_RespawnTransform.rotation);		
		AnimationClip ballSparksAnim = (AnimationClip) kVariation.InstantiateVariationSoft("rollsparksAnim");

		// Links the ball to the camera and particles, and gives the camera both the ball and the
		// pivot.
		ball.SetCameraTC(cmanager.transform);
		ball.SetParticleGOs(ballSparks, ballSplats, ballSparksAnim);
		cmanager.SetBall(ball, pivot.transform);
			
		// Travel mode changes the ball, and hardcore turns on the hardcore time scale. Any other
		// mode changes nothing here.
		PlayMode playmode = PlayerState.singleton.playmode;
		if (playmode == PlayMode.travel)
			ball.SetTravelMode();
		else if (playmode == PlayMode.hardcore)
			TimeScaleManager.singleton.SetHardcore(true);
		
		m_CurrentBall = ball;
		
		var finishTime = kDefaultCompletionTime;
		var info = LevelInfo.singleton;
		
		Skybox skybox = cmanager.GetComponentInChildren(typeof(Skybox)) as Skybox;

        // Without LevelInfo the clock starts at 60 seconds and the skybox is cleared. With it, the
        // level's completion time and skybox are used, plus 15 seconds on easy.
        if (info != null)
        {
        		finishTime = info.completionTime;
        		
                int difficulty = PlayerPrefs.GetInt("DIFFICULTY", 1);
				if (difficulty == 0) // 0 = easy
					finishTime += 15.0f; // Add 15 secs to be fair
        		
           	
            skybox.material = info.skybox;
        }
        else
        {
            skybox.material = null;
        }
        
    	player.transform.parent = transform;
        cameraObject.transform.parent = transform;
       	ballSparks.transform.parent = transform;
       	ballSplats.transform.parent = transform;
       	
       	// The sound controllers are parented to the ball and to the camera so that they move with
       	// them.
       	soundcontroller.transform.parent = ball.transform;
       	eventsoundcontroller.transform.parent = cmanager.transform;
       	
        // Initialize the game
        BroadcastMessage("SetLifeCounter", m_Lives);
        // SetFinishTime also reaches this class and resets m_Time for the new attempt.
        BroadcastMessage("SetFinishTime", finishTime);
        BroadcastMessage("SetStars", m_StarCount);
        
        // Cleared last, so a fallout collider hit before the respawn cannot end the new attempt at
        // once.
        m_FalloutColliderWasHit = false;
	}

	void TimeOut ()
	{
		BroadcastMessage("StopPlay", false);
	}
	
	void PlayerDie ()
	{
		// Lives drop only in player builds outside practice mode, and the editor always respawns,
		// even at zero lives. In a player build, 1 life drops to 0 and the ball respawns; the next
		// death at 0 attempts GameOver instead.
		if (m_Lives != 0 || MyApplication.isEditor) {
			if(MyApplication.isPlayer && PlayerState.singleton.playmode != PlayMode.practice)
				m_Lives--;
			BroadcastMessage("SetLifeCounter", m_Lives);
			BroadcastMessage("RespawnBall");
		} else {
			SequenceController.singleton.AttemptSequence("GameOver", gameObject);
		}
	}

	/// <summary>
	/// TimeOutDone and FallOutDone both end in PlayerDie, so a timeout costs a life just as a fall
	/// does.
	/// </summary>
	void TimeOutDone ()
	{
		PlayerDie();
	}
	
	void FallOutDone ()
	{
		PlayerDie();
	}
	
	void FallOut ()
	{
		BroadcastMessage("StopPlay", true);
	}

		
	void SetFinishTime (float finishTime)
	{
		m_Time = finishTime;
	}
	
	public void PickedupStar()
	{
		m_StarCount++;
		m_StarsCollected++;
		
		// Integer division converts whole batches of 10. Nine stars plus one makes 10, giving one
		// life and leaving 0. If Initialize loaded 25 stars, the next pickup makes 26, giving two
		// lives with 6 stars left.
		var newLife = m_StarCount / kStarsForOneLive;
		if (newLife > 0) {
			m_Lives += newLife;
			m_StarCount -= newLife * kStarsForOneLive;
			BroadcastMessage("SetLifeCounter", m_Lives);
			BroadcastMessage("ExtraLife", newLife);
			StatsFile.singleton.BonusLife();
		}

		BroadcastMessage("SetStars", m_StarCount);
		// Listeners get the new total through SetStars and the single increment through AddStar.
		BroadcastMessage("AddStar", 1);
		StatsFile.singleton.AddStar();
	}
	
	public void AddBonusScore(int bonus)
	{
		m_BonusScore += bonus;
	}
	
	
	// Start flow
	public void Initialize (PlayerState settings)
	{
		// Originals tagged Respawnable are found and deactivated once, and after that they serve
		// only as templates for RespawnBall.
		m_Respawnable = GameObject.FindGameObjectsWithTag("Respawnable");
		foreach(var respawn in m_Respawnable)
			respawn.SetActiveRecursively(false);

		// This overrides the field's starting value of 5.
		m_BonusScore = 0;
		m_Lives = settings.lives;
		m_StarCount = settings.stars;
		
		
		// A missing FalloutHeight object leaves m_FalloutHeight null, which Update rejects once
		// play runs.
		GameObject falloutTransform = GameObject.FindGameObjectWithTag("FalloutHeight");
		if (falloutTransform != null) {
			m_FalloutHeight = falloutTransform.transform;
		} else {
			m_FalloutHeight = null;
		}
		
		GameObject textcontroller = kVariation.InstantiateGameObject("textcontroller");
		textcontroller.transform.parent = transform;
		
		GameObject helpsystem = kVariation.InstantiateGameObject("helpsystem");
		helpsystem.transform.parent = transform;
		
		// This broadcast reaches this class's own RespawnBall, so the first player exists before
		// LevelStart is sent.
		BroadcastMessage("RespawnBall");

		if (kPlayIntro) {
			if (MyApplication.isPlayer)
				BroadcastMessage("LevelStart", MapInfo.GetTitle());
			else
				BroadcastMessage("LevelStart", "Title Here!");
		}
		
		
		// Music starts only when a MusicPlayer exists, but StatsFile is always called.
		if (MusicPlayer.singleton != null)
			MusicPlayer.singleton.StartWorld(PlayerState.singleton.GetCurrentWorld());
		StatsFile.singleton.StartLevel();
	}

}

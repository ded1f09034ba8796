// The scenes and prefabs of the game as plain placeholder objects: just what the scripts look up.
// Art is blank: materials, textures and clips are empty objects; clips carry a length and
// animations carry the clip names that the scripts play.
using System;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Builds every scene of the game as bare objects. RegisterAll ties each scene number to a builder,
/// and each builder creates the objects, tags and prefabs the game's components get wired to
/// through their fields.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Number of scene slots before the first level. Level i is scene kScreens + i, so with 70
	/// levels the levels are scenes 4 to 73.
	/// </summary>
	public const int kScreens = 4;

	public static void RegisterAll(int levels)
	{
		// Scene 0 is the loader, 1 and 2 are the map screen in practice and adventure mode, and 3
		// is the chapter welcome.
		Engine.RegisterScene(0, BuildLoader);
		Engine.RegisterScene(1, () => BuildMapScreen(MapScreenState.Mode.practice));
		Engine.RegisterScene(2, () => BuildMapScreen(MapScreenState.Mode.adventure));
		Engine.RegisterScene(3, BuildChapterWelcome);
		for (int i = 0; i < levels; i++)
		{
			// Each lambda captures its own copy of the level number. Capturing i, which is shared
			// across the loop's iterations, would make every level builder see its final value,
			// levels.
			int index = i;
			Engine.RegisterScene(kScreens + i, () => BuildLevel(index));
		}
	}

	// ---- Helpers ----

	static GameObject Make(string name, Transform parent, params Type[] components)
	{
		// Components are added in the order given. The parent is set before any caller changes the
		// position.
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	static GameObject Make(string name, Transform parent, Vector3 position, params Type[] components)
	{
		GameObject go = Make(name, parent, components);
		// The position is set after parenting, so it is in world space whatever the parent's
		// placement.
		go.transform.position = position;
		return go;
	}

	static T Get<T>(GameObject go) where T : Component { return go.GetComponent<T>(); }

	static Material Mat(string name) { return new Material { name = name }; }

	/// <summary>
	/// The clip's length is 1.
	/// </summary>
	static AudioClip Clip(string name) { return new AudioClip(name, 1); }

	// Every AudioClip field left empty gets a blank clip named after the field.
	static void FillClips(object target)
	{
		// Reflection picks up only public instance fields. Only AudioClip fields that are still
		// null get a clip, so clips set earlier stay. A leading "m_" is dropped, so a field
		// m_Bounce gets a clip named "Bounce".
		foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			if (f.FieldType == typeof(AudioClip) && f.GetValue(target) == null) f.SetValue(target, Clip(f.Name.StartsWith("m_") ? f.Name.Substring(2) : f.Name));
	}

	static void Clips(GameObject go, params string[] names)
	{
		// The object's existing Animation is reused, so repeated calls on one object add clips to
		// the same Animation. Each clip has length 1 and is stored under its own name.
		Animation a = Get<Animation>(go) ?? go.AddComponent<Animation>();
		foreach (string name in names) a.AddClip(new AnimationClip(name, 1), name);
	}

	static GameObject Text(string name, Transform parent, string text, params Type[] components)
	{
		GameObject go = Make(name, parent, components);
		// The TextMesh is added after the listed components.
		go.AddComponent<TextMesh>().text = text;
		return go;
	}

	static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>
	/// The component must be on the object and derive from Behaviour. Otherwise the cast or the
	/// assignment throws.
	/// </summary>
	static void Disable(GameObject go, Type type) { ((Behaviour)go.GetComponent(type)).enabled = false; }

	// A button as the menus have it: highlighted material, a shake, a sound on its root.
	static GameObject Button(string name, Transform parent, string action)
	{
		// The label shown is the button's own name.
		GameObject go = Text(name, parent, name, typeof(Renderer), typeof(MainMenuMouseGUI));
		MainMenuMouseGUI gui = Get<MainMenuMouseGUI>(go);
		gui.m_ActionName = action;
		gui.m_HighlightedMaterial = Mat("highlighted");
		gui.m_NormalMaterial = Mat("normal");
		Clips(go, "shake");
		Box(go, new Vector3(2, 0.5f, 0.1f), false);
		// Only the first button under a root adds the sound, so every button under one root shares
		// one AudioSource. A button with no parent is its own root and gets its own source.
		if (go.transform.root.gameObject.audio == null)
			go.transform.root.gameObject.AddComponent<AudioSource>().clip = Clip("menu blip");
		return go;
	}

	static GameObject MenuItemPrefab(string name, string textName)
	{
		GameObject root = Make(name, null);
		// The box collider goes on the text child, not on the root.
		GameObject text = Text(textName, root.transform, "", typeof(Renderer), typeof(MouseForwarder));
		Clips(text, "shake");
		Box(text, new Vector3(2, 0.3f, 0.1f), false);
		return Engine.Prefab(root);
	}

	static void SetupMenu(MenuController menu, GameObject item, GameObject toggle, GameObject last)
	{
		menu.m_VerticalSpacing = 0.1f;
		// Each menu gets its own camera as a child object.
		menu.m_MenuCamera = Make("menucamera", menu.transform, typeof(Camera)).camera;
		menu.m_ItemPrefab = item;
		menu.m_TogglePrefab = toggle;
		menu.m_LastItemPrefab = last;
		menu.m_HighlightedMaterial = Mat("highlighted");
		menu.m_NormalMaterial = Mat("normal");
		menu.m_InactiveMaterial = Mat("inactive");
	}

	// ---- Scene 0: the loader ----

	static void BuildLoader()
	{
		GameObject fade = Make("Fadeout", null, typeof(Camera), typeof(ShaderLayer), typeof(Fadeout));
		fade.tag = "Fadeout";
		Get<ShaderLayer>(fade).material = Mat("fade");
		// The fader starts with both its Fadeout and its Camera switched off.
		Disable(fade, typeof(Fadeout));
		Disable(fade, typeof(Camera));

		Make("PlayerState", null, typeof(PlayerState)).tag = "PlayerState";

		GameObject background = Make("BackgroundCamera", null, typeof(Camera), typeof(Skybox), typeof(BackgroundLevelCamera), typeof(FXGlow), typeof(WorldDependantGlow), typeof(FadeInGlow));
		background.tag = "BackgroundCamera";
		Disable(background, typeof(Camera));
		Disable(background, typeof(BackgroundLevelCamera));
		Get<FXGlow>(background).m_Mat1 = Mat("blur");
		Get<FadeInGlow>(background).m_Glow = background;
		WorldDependantGlow glow = Get<WorldDependantGlow>(background);
		// GetFields() with no flags returns every public field, static ones included. Names ending
		// in Threshold get 0.2, names ending in Size or Strength get 0.1, and all others get 1.
		// SetValue passes a boxed float, so any public field of another type would make it throw.
		foreach (FieldInfo f in typeof(WorldDependantGlow).GetFields())
			f.SetValue(glow, f.Name.EndsWith("Threshold") ? 0.2f : f.Name.EndsWith("Size") || f.Name.EndsWith("Strength") ? 0.1f : 1f);
		Make("transitionCam", background.transform, typeof(Camera)).tag = "Camera";

		GameObject music = Make("MusicPlayer", null, typeof(AudioSource), typeof(MusicPlayer));
		FillClips(Get<MusicPlayer>(music));
		Get<AudioSource>(music).loop = true;

		Make("ApplySettings", null, typeof(ApplySettings));

		GameObject sequence = Make("SequenceController", null, typeof(SequenceController));
		sequence.tag = "SequenceController";
		SequenceController controller = Get<SequenceController>(sequence);

		GameObject intro = Make("intro", null, typeof(IntroLogos));
		IntroLogos logos = Get<IntroLogos>(intro);
		logos.m_Ambrosia = Make("logo1", intro.transform, typeof(GUITexture));
		logos.m_Gooball = Make("logo2", intro.transform, typeof(GUITexture));
		Disable(logos.m_Gooball, typeof(GUITexture));
		// The intro is built in place, then handed over as the controller's intro prefab.
		controller.m_IntroLogosPrefab = Engine.Prefab(intro);

		// Only the toggle's text child is named "option". The plain item and the last item both
		// name theirs "item".
		GameObject item = MenuItemPrefab("item", "item"), toggle = MenuItemPrefab("toggle", "option"), last = MenuItemPrefab("lastitem", "item");
		GameObject menu = Make("mainmenu", null, typeof(MainMenu));
		SetupMenu(Get<MainMenu>(menu), item, toggle, last);
		controller.m_MainMenuPrefab = Engine.Prefab(menu);

		GameObject demo = Button("demoloop", null, "DemoLoopFinished");
		// Button sets the label to the name, "demoloop", so the label is replaced afterwards.
		Get<TextMesh>(demo).text = "CLICK TO PLAY";
		controller.m_DemoLoopPrefab = Engine.Prefab(demo);

		GameObject table = Text("highscore", null, "", typeof(HighScoreTable));
		// The source is added before the buttons. Button then finds it on the root and adds none
		// of its own.
		table.AddComponent<AudioSource>().clip = Clip("menu blip");
		Button("MAIN MENU", table.transform, "BackToMainMenu");
		HighScoreTable scores = Get<HighScoreTable>(table);
		scores.m_PracticeButton = Button("PRACTICE", table.transform, "GameOverToPracticeMode");
		// These two buttons start hidden. HighScoreTable's DisplayGameOver and DisplayDemoEnded
		// switch them back on.
		scores.m_PracticeButton.active = false;
		scores.m_DemoButton = Button("CONTINUE", table.transform, "DemoCompletedDisplayDemoLevels");
		scores.m_DemoButton.active = false;
		controller.m_HighScore = Engine.Prefab(table);

		// This root has no AudioSource, so the Button below adds the blip source to it.
		GameObject demoEnd = Text("demoversion", null, "THE TRIAL ENDS HERE");
		Button("MAIN MENU", demoEnd.transform, "BackToMainMenu");
		controller.m_DemoVersionCompletePrefab = Engine.Prefab(demoEnd);

		// The controller takes the GameManager component of the prefab, not the GameObject.
		controller.m_GameManagerPrefab = Get<GameManager>(GameManagerPrefab());
	}

	static GameObject GameManagerPrefab()
	{
		// This builds new menu item prefabs of its own instead of reusing the loader's, so it also
		// works when a level builds it without the loader.
		GameObject item = MenuItemPrefab("item", "item"), last = MenuItemPrefab("lastitem", "item");
		GameObject manager = Make("gamemanager", null, typeof(GameManager), typeof(TimeScaleManager), typeof(VariationHolder));
		Disable(manager, typeof(TimeScaleManager));
		GameManager game = Get<GameManager>(manager);
		VariationHolder variations = Get<VariationHolder>(manager);
		// The manager reaches its holder of named objects through kVariation, a component on the
		// same object.
		game.kVariation = variations;

		GameObject menu = Make("gamemenu", null, typeof(GameMenu));
		// The plain item prefab is passed twice, as both item and toggle.
		SetupMenu(Get<GameMenu>(menu), item, item, last);
		game.m_GameMenuPrefab = Engine.Prefab(menu);

		// Name and object alternate. Object k sits at index 2k + 1, and the AnimationClip at index
		// 17 is the only one that is not a GameObject.
		object[] slots = {
			"textcontroller", HudPrefab(),
			"helpsystem", HelpPrefab(),
			"player", PlayerPrefab(),
			"camera", CameraPrefab(),
			"soundcontroller", SoundPrefab(),
			"eventsoundcontroller", EventSoundPrefab(),
			"rollsparks", Engine.Prefab(Make("rollsparks", null, typeof(ParticleEmitter))),
			"rollsplats", Engine.Prefab(Make("rollsplats", null, typeof(ParticleEmitter))),
			"rollsparksAnim", new AnimationClip("rollsparks", 1),
			"levelhighscore", Engine.Prefab(Text("levelhighscore", null, "", typeof(LevelHighScore))),
		};
		// Index 19 is the last object, the levelhighscore prefab.
		Box((GameObject)slots[19], new Vector3(4, 2, 0.1f), false);
		// Twenty entries give ten pairs, filling name0 to name9 and object0 to object9.
		// VariationHolder needs all of those fields, or GetField returns null and SetValue throws.
		for (int i = 0; i < slots.Length / 2; i++)
		{
			typeof(VariationHolder).GetField("name" + i).SetValue(variations, slots[2 * i]);
			typeof(VariationHolder).GetField("object" + i).SetValue(variations, slots[2 * i + 1]);
		}
		return Engine.Prefab(manager);
	}

	static GameObject HudPrefab()
	{
		GameObject hud = Make("textcontroller", null, typeof(Camera), typeof(MusicPlayerForwarder));
		GameObject pivot = Make("hud", hud.transform, typeof(HUDPivot));
		Clips(pivot, "gui_in", "gui_out");
		// The HUD pivot starts with its HUDPivot disabled. The countdown on the time text is
		// disabled the same way below.
		Disable(pivot, typeof(HUDPivot));
		GameObject lives = Text("lives", pivot.transform, "", typeof(HUDLifeCounter), typeof(HUDLifeJump), typeof(HUDScreenWidth), typeof(AudioSource));
		Get<AudioSource>(lives).clip = Clip("extra life jingle");
		Clips(lives, "extra_life");
		Clips(Make("icon", lives.transform), "jump");
		GameObject time = Text("time", pivot.transform, "", typeof(HUDCountDown));
		Disable(time, typeof(HUDCountDown));
		GameObject stars = Text("stars", pivot.transform, "", typeof(HUDStarCounter), typeof(HUDStarJump));
		Clips(stars, "star_jump");
		Clips(Make("icon", stars.transform), "spin");
		Text("title", pivot.transform, "", typeof(HUDLevelName));
		Clips(Text("state", pivot.transform, "", typeof(HUDStateText)), "maintext_oneshot", "maintext_in", "maintext_out", "levelstart in");
		Clips(Text("laprecord", pivot.transform, "", typeof(HUDLapRecordText)), "lap_record_text_in", "lap_record_text_out");
		hud.tag = "DontRespawn";
		return Engine.Prefab(hud);
	}

	static GameObject HelpPrefab()
	{
		GameObject help = Make("helpsystem", null, typeof(Camera));
		help.tag = "DontRespawn";
		Disable(help, typeof(Camera));
		// The help text gets its own renderer material. The help camera above starts switched off.
		Text("help", help.transform, "", typeof(Renderer), typeof(HelpRenderer)).renderer.material = Mat("help");
		return Engine.Prefab(help);
	}

	static GameObject PlayerPrefab()
	{
		GameObject player = Make("player", null);
		GameObject ball = Make("ball", player.transform, typeof(Rigidbody), typeof(SphereCollider), typeof(AudioSource), typeof(BallController), typeof(BallCritterController), typeof(Shadow));
		// GooballCollider casts its ray with layer mask 1, which hits only layer 0, so that ray
		// never hits the ball on layer 8.
		ball.layer = 8;
		Get<SphereCollider>(ball).radius = 0.25f;
		Make("projector", ball.transform, typeof(Projector));

		GameObject surface = Make("surface", player.transform, typeof(Renderer), typeof(GooLattice), typeof(GooballCollider));
		// The surface starts with both GooLattice and GooballCollider switched off. GooLattice
		// resets the surface scale to one whenever it is disabled.
		Disable(surface, typeof(GooLattice));
		Disable(surface, typeof(GooballCollider));

		GameObject critterPivot = Make("critterpivot", player.transform);
		Clips(critterPivot, "scalefilter");
		// The hierarchy runs critterpivot, critterpivotinverse, critter, then animationpivot,
		// which is added further down.
		GameObject inverse = Make("critterpivotinverse", critterPivot.transform);
		GameObject critter = Make("critter", inverse.transform);
		Clips(critter, "exit_happy1", "fallout1", "idle_rotating", "idle_jumping", "crashing asleep", "falling asleep", "sleeping", "waking up");

		BallController b = Get<BallController>(ball);
		b.surface = surface;
		b.critterPivot = critterPivot.transform;
		b.stickyStartTime = 0.3f; b.stickyStopTime = 0.3f;
		b.steerPower = 12; b.steerWhileFlyingTime = 0.2f; b.steerMaxFwdSpeed = 6; b.steerMaxSideSpeed = 1;
		b.steerBreakingFactor = 1; b.steerMaxSpeedSticky = 2; b.steerTiltDeg = 10; b.maxSpeed = 12;
		b.surfaceSlideWhenHard = 0.5f; b.groundContactBias = 0.1f; b.bumpSpeed = 4;
		b.critterLevelSpeed = 5; b.critterTumbleSpeed = 3;
		b.directionSpeedGamma = 1; b.directionSpeedGammaFwd = 1; b.directionSpeedGammaNosteer = 1; b.directionChangeSpeed = 2;
		b.critterDrag = 2; b.critterStickyDrag = 4;
		b.stickyColliderSquash = 0.7f; b.stickySnapBack = 2; b.stickyForceScale = 0.05f;
		b.latticeWidthBase = 1.4f; b.latticeWidthMid = 1.2f; b.latticeWidthTop = 0.9f;
		b.jumpForceHard = 5; b.jumpForceSticky = 5; b.jumpUpAngle = 30;
		b.gravityOnGround = 12; b.gravityInAir = 15; b.gravityStickyFactor = 1;
		b.rollSparksThreshold = 1; b.rollSparksTop = 6; b.stopPlayBrake = 8;
		b.stickyRegainScale = 1; b.stickyRegainThreshold = 1;

		BallCritterController c = Get<BallCritterController>(ball);
		c.m_Critter = critter;
		c.m_CritterPivot = critterPivot;
		c.m_CritterAnimationPivot = Make("animationpivot", critter.transform).transform;
		// This runs after the object fields are set, and it fills only the AudioClip fields still
		// left null.
		FillClips(c);
		return Engine.Prefab(player);
	}

	static GameObject CameraPrefab()
	{
		GameObject holder = Make("camera", null, typeof(Camera), typeof(Skybox), typeof(PositionEuler), typeof(LooseCameraRotator), typeof(FixCamera), typeof(CameraManager));
		holder.tag = "Camera";
		GameObject pivot = Make("camerapivot", holder.transform);
		// The animated camera sits two levels below the holder and is tagged apart from it. Both
		// of its clips are on it.
		GameObject animated = Make("flyincamera", pivot.transform, typeof(Camera), typeof(CameraAnimator));
		animated.tag = "ActualCamera";
		Clips(animated, "camera timeout", "get ready flyin");
		return Engine.Prefab(holder);
	}

	static GameObject SoundPrefab()
	{
		GameObject sounds = Make("soundcontroller", null, typeof(BallSoundController));
		BallSoundController s = Get<BallSoundController>(sounds);
		FillClips(s);
		// The sound source is built separately as a prefab and given to the controller.
		s.soundSourceObject = Engine.Prefab(Make("soundsource", null, typeof(AudioSource)));
		return Engine.Prefab(sounds);
	}

	static GameObject EventSoundPrefab()
	{
		GameObject events = Make("eventsoundcontroller", null, typeof(AudioSource), typeof(EventSoundController));
		FillClips(Get<EventSoundController>(events));
		return Engine.Prefab(events);
	}

	// ---- Scenes 1 and 2: the map screen; scene 3: the chapter welcome ----

	static void BuildMapScreen(MapScreenState.Mode mode)
	{
		GameObject entry = Text("entry", null, "", typeof(ChapterItem));
		Box(entry, new Vector3(3, 0.4f, 0.1f), false);
		GameObject highlight = Make("highlight", entry.transform, typeof(Renderer), typeof(GradientMaterialColor));
		Get<Renderer>(highlight).material = Mat("entry");
		// The highlight starts with its colour gradient switched off.
		Disable(highlight, typeof(GradientMaterialColor));
		Engine.Prefab(entry);

		MapScreen map = Get<MapScreen>(Make("mapscreen", null, typeof(MapScreen)));
		// The mode comes from the lambda that registered the scene: practice for scene 1,
		// adventure for scene 2.
		map.m_Mode = mode;
		map.m_EntryPrefab = entry;
	}

	static void BuildChapterWelcome()
	{
		// The chapter welcome is one parentless Continue button, which therefore carries its own
		// blip source.
		Button("Continue", null, "ContinueAfterChapterWelcome");
	}

	// ---- Scene 4 + N: a placeholder level ----

	static GameObject Pickup(string name, Type type, Transform parent, Vector3 position, float radius, GameObject particles)
	{
		// The sphere is a trigger, the sound is named after the pickup (for example "star
		// pickup"), and the pickup starts switched off. The type given must derive from
		// PickupController, or the cast below throws.
		GameObject go = Make(name, parent, position, typeof(SphereCollider), typeof(AudioSource), type);
		SphereCollider sphere = Get<SphereCollider>(go);
		sphere.radius = radius;
		sphere.isTrigger = true;
		Get<AudioSource>(go).clip = Clip(name + " pickup");
		Clips(go, "spin");
		PickupController pickup = (PickupController)go.GetComponent(type);
		pickup.m_PickupParticles = particles;
		pickup.m_SpeedAfterPickup = new Vector3(0, 2, 0);
		pickup.enabled = false;
		return go;
	}

	static GameObject Trigger(string name, Transform parent, Vector3 position, Vector3 size, Type type)
	{
		GameObject go = Make(name, parent, position, type);
		Box(go, size, true);
		return go;
	}

	static void BuildLevel(int index)
	{
		// The level may be null. The world then falls back to newmexico at the end.
		Level level = MapInfo.LevelWithIndex(index);
		// Started without the loader, the level holds its own game manager, which starts it.
		if (MyApplication.isEditor)
			Object.Instantiate(GameManagerPrefab());

		// All level geometry is parented under body, a child of this pivot.
		GameObject pivot = Make("Level Pivot", null, typeof(LevelTilter));
		pivot.tag = "GooLevelPivot";
		Transform body = Make("level", pivot.transform).transform;
		// The floor's centre is at y -0.5 with height 1, so its top is at y 0. It runs from z -10
		// to 70 and from x -6 to 6.
		GameObject floor = Make("floor", body, new Vector3(0, -0.5f, 30), typeof(Renderer));
		Box(floor, new Vector3(12, 1, 80), false);

		GameObject particles = Engine.Prefab(Make("pickupparticles", null, typeof(ParticleEmitter)));
		// Ten stars sit at z 2, 2.8 and so on up to 9.2, ahead of the slowmo pickup at 12 and the
		// goo pickup at 14.
		for (int i = 0; i < 10; i++)
			Pickup("star", typeof(StarPickup), body, new Vector3(0, 0.3f, 2 + i * 0.8f), 0.37f, particles);
		Pickup("slowmo", typeof(SlowmoPickup), body, new Vector3(0, 0.3f, 12), 0.37f, particles);
		Pickup("goo", typeof(GooPickup), body, new Vector3(0, 0.3f, 14), 0.37f, particles);

		// The help trigger covers the floor's full 12-unit width at z 18.
		GameObject help = Trigger("help", body, new Vector3(0, 1, 18), new Vector3(12, 2, 3), typeof(Help));
		Get<Help>(help).m_Help = "Hold c to stick to walls";
		help.GetComponent<Help>().enabled = false;

		GameObject machine = Make("machine", body, new Vector3(4, 0, 24));
		// Make sets world positions, so the platform sits exactly on the machine's spot, (4, 0,
		// 24).
		GameObject platform = Make("platform", machine.transform, new Vector3(4, 0, 24), typeof(PlatformMover));
		Box(platform, new Vector3(2, 0.2f, 2), false);
		PlatformMover mover = Get<PlatformMover>(platform);
		mover.frequency = 4;
		mover.direction = new Vector3(0, 1, 0);
		mover.enabled = false;
		GameObject siren = Make("siren", machine.transform, typeof(AudioSource), typeof(SoundTrigger));
		Get<AudioSource>(siren).clip = Clip("siren");
		Get<SoundTrigger>(siren).enabled = false;
		// The switch is smaller than the other pickups (radius 0.16 against 0.37). Its target is
		// the machine, the parent of both the platform and the siren.
		Get<TriggerPickup>(Pickup("switch", typeof(TriggerPickup), body, new Vector3(2, 0.3f, 22), 0.16f, particles)).m_Target = machine;

		GameObject lift = Make("lift", body, new Vector3(-4, 0, 24), typeof(PlatformMover));
		Box(lift, new Vector3(2, 0.2f, 2), false);
		Get<PlatformMover>(lift).frequency = 4;
		Get<PlatformMover>(lift).direction = new Vector3(0, 1, 0);
		Get<PlatformMover>(lift).enabled = false;
		// When the ball enters this trigger at z 21, ActivateTrigger broadcasts DoActivateTrigger
		// to the lift and its children, once only.
		Get<ActivateTrigger>(Trigger("lift switch", body, new Vector3(-4, 0.5f, 21), new Vector3(2, 1, 1), typeof(ActivateTrigger))).m_Target = lift;
		GameObject gate = Make("gate", body, new Vector3(-4, 0, 28), typeof(PlatformMover));
		Box(gate, new Vector3(2, 1, 0.2f), false);
		Get<PlatformMover>(gate).frequency = 2;
		Get<PlatformMover>(gate).direction = new Vector3(1, 0, 0);
		Get<PlatformMover>(gate).enabled = false;
		// The timer has no position or collider. It only points at the gate, which moves along x
		// with frequency 2.
		Get<DelayedTrigger>(Make("timer", body, typeof(DelayedTrigger))).m_Target = gate;

		// The catapult's box is centred at y -0.3 with height 1.4, spanning y -1 to 0.4, so it
		// rises 0.4 above the floor's top.
		CatapultAction catapult = Get<CatapultAction>(Trigger("catapult", body, new Vector3(-4, -0.3f, 10), new Vector3(2, 1.4f, 2), typeof(CatapultAction)));
		catapult.m_Force = 500;
		catapult.m_Direction = new Vector3(0, 1, 1);
		Get<WindArea>(Trigger("wind", body, new Vector3(4, 1, 10), new Vector3(2, 2, 4), typeof(WindArea))).m_Force = new Vector3(0, 0, 8);
		GameObject raft = Make("raft", body, new Vector3(-4, -0.1f, 16), typeof(WaterPlatformHit));
		Box(raft, new Vector3(2, 0.2f, 2), false);
		Get<WaterPlatformHit>(raft).enabled = false;

		GameObject volume = Trigger("camera volume", body, new Vector3(4, 1, 32), new Vector3(2, 4, 4), typeof(ConstrainToPlane));
		ConstrainToPlane constrain = Get<ConstrainToPlane>(volume);
		constrain.m_ConstrainMode = ConstrainToPlane.ConstrainMode.FixYDistance;
		constrain.m_Offset = new Vector3(0, 1.5f, 0);
		constrain.enabled = false;

		// The cool move begins at z 38, ends at z 44, and places its stars at z 48.
		GameObject begin = Trigger("cool move start", body, new Vector3(0, 1, 38), new Vector3(12, 2, 1), typeof(CoolMoveBegin));
		GameObject end = Trigger("cool move end", body, new Vector3(0, 1, 44), new Vector3(12, 2, 1), typeof(CoolMoveEnd));
		begin.GetComponent<CoolMoveBegin>().enabled = false;
		CoolMoveEnd cool = Get<CoolMoveEnd>(end);
		cool.enabled = false;
		cool.m_MoveBegin = Get<CoolMoveBegin>(begin);
		cool.m_StarPlacement = Make("cool move stars", body, new Vector3(0, 1, 48)).transform;
		GameObject holder = Make("starholder", null);
		Make("arm", Make("ring", holder.transform).transform);
		cool.m_StarsHolderPrefab = Engine.Prefab(holder).transform;
		// The bonus star has no parent and sits at the origin, so it is a free root before being
		// made a prefab.
		cool.m_StarPrefab = Engine.Prefab(Pickup("bonus star", typeof(StarPickup), null, Vector3.zero, 0.37f, particles));
		cool.m_Sound = Clip("smooth move");

		Trigger("goal", body, new Vector3(0, 1, 60), new Vector3(12, 4, 2), typeof(GoalTrigger));
		// The fallout box spans y -3.5 to -2.5 and is 200 wide, far wider than the 12-unit floor.
		Trigger("fallout", body, new Vector3(0, -3, 30), new Vector3(200, 1, 200), typeof(FalloutCollider));

		Make("water", body, new Vector3(0, -2, 30), typeof(Renderer), typeof(WaterControl), typeof(Grabber)).renderer.material = Mat("water");
		Make("foam", body, new Vector3(0, -1.9f, 30), typeof(Renderer), typeof(FoamController)).renderer.material = Mat("foam");
		GameObject scenery = Make("scenery", body, typeof(QualityDisabler));
		scenery.tag = "GraphicsChanged";
		Make("rocks", scenery.transform);
		GameObject decor = Make("decor", body, typeof(Renderer), typeof(QualityMaterialSwitcher));
		decor.tag = "GraphicsChanged";
		QualityMaterialSwitcher switcher = Get<QualityMaterialSwitcher>(decor);
		switcher.fastest = Mat("fastest"); switcher.simple = Mat("simple"); switcher.good = Mat("good");

		Make("GooBackground", null).tag = "GooBackground";
		Make("clouds", null, new Vector3(0, 20, 30), typeof(CloudMover), typeof(CloudRotator)).GetComponent<CloudMover>().m_Speed = new Vector3(0.5f, 0, 0);
		GameObject godrays = Make("godrays", null, new Vector3(0, 5, 30), typeof(GodrayGenerator));
		Get<GodrayGenerator>(godrays).m_Source = Engine.Prefab(Make("godray", null, typeof(Renderer)));
		// The respawn point is at the floor's start, 0.3 above its top. Like the clouds, the
		// godrays and the markers here, it is a root and not part of the level body.
		Make("Respawn", null, new Vector3(0, 0.3f, 0)).tag = "Respawn";
		Make("FalloutHeight", null, new Vector3(0, -5, 0)).tag = "FalloutHeight";
		// The centre is at z 30, the middle of the floor. A levelRadius of 40 equals half the
		// floor's 80-unit length.
		GameObject center = Make("LevelCenter", null, new Vector3(0, 0, 30), typeof(LevelInfo));
		center.tag = "LevelCenter";
		LevelInfo info = Get<LevelInfo>(center);
		info.completionTime = 60;
		info.levelRadius = 40;
		info.skybox = Mat("sky");
		info.world = level != null ? level.world : Level.World.newmexico;
	}
}

// Stand-in for the engine: the part that a host program drives. It keeps the live objects, runs
// the frame loop, sends messages, copies prefabs and loads scenes through builders that the host
// registers. Not the engine's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		class Invocation { public MonoBehaviour target; public string method; public float time; public float rate; }
		class Routine { public MonoBehaviour owner; public IEnumerator routine; public float wakeTime; public int wakeFrame; }
		class PendingDestroy { public Object target; public float time; }

		static List<GameObject> s_Objects = new List<GameObject>();
		static List<Invocation> s_Invokes = new List<Invocation>();
		static List<Routine> s_Routines = new List<Routine>();
		static List<PendingDestroy> s_Destroys = new List<PendingDestroy>();
		static Dictionary<int, Action> s_Scenes = new Dictionary<int, Action>();
		static Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		static int s_PendingLevel = -1;
		static bool s_Loading;
		static float s_FixedTime;

		public static bool quitting { get; internal set; }

		// What the host shows of the screen.
		public static event Action<int> SceneLoaded;
		public static event Action<TextMesh, string> TextChanged;
		public static event Action<AudioSource, AudioClip> SoundStarted;
		public static event Action<string> Logged;

		public static void RegisterScene(int number, Action builder) { s_Scenes[number] = builder; }

		// Forgets every object and all time, so the next scene starts a new run of the game.
		public static void Reset(string prefsPath)
		{
			foreach (GameObject go in s_Objects) MarkDestroyed(go);
			s_Objects.Clear(); s_Invokes.Clear(); s_Routines.Clear(); s_Destroys.Clear(); s_Scenes.Clear();
			SceneLoaded = null; TextChanged = null; SoundStarted = null; Logged = null;
			s_PendingLevel = -1; s_FixedTime = 0; quitting = false;
			Time.Reset();
			Input.Reset();
			Application.s_LoadedLevel = 0;
			Screen.showCursor = true; Screen.fullScreen = true;
			AudioListener.volume = 1; AudioListener.pause = false;
			PlayerPrefs.Open(prefsPath);
		}

		// A prefab is kept as a template: not live, never found, never called.
		public static GameObject Prefab(GameObject go)
		{
			go.m_Live = false;
			foreach (Transform child in go.transform) Prefab(child.gameObject);
			return go;
		}

		public static void LoadScene(int number) { Application.LoadLevel(number); DoLoad(); }

		public static void Run(float seconds)
		{
			for (int i = Mathf.RoundToInt(seconds / Time.kFrameTime); i > 0 && !quitting; i--) Frame();
		}

		public static void Frame()
		{
			Time.BeginFrame();
			Input.BeginFrame();
			foreach (MonoBehaviour b in Behaviours())
			{
				if (!b.m_Started && b.enabled && b.m_Awake)
				{
					b.m_Started = true;
					Call(b, "Start", null, false);
				}
			}
			while (s_FixedTime + Time.fixedDeltaTime <= Time.time)
			{
				s_FixedTime += Time.fixedDeltaTime;
				Time.s_InFixed = true;
				Each("FixedUpdate");
				Physics.Step();
				Time.s_InFixed = false;
			}
			Each("Update");
			RunInvokes();
			RunRoutines();
			Each("LateUpdate");
			Render();
			// Destruction runs after LateUpdate and Render here. An object destroyed during the
			// frame therefore still gets LateUpdate, OnRenderImage and OnWillRenderObject in that
			// frame. Unity finishes destroying after the Update loop and before rendering.
			RunDestroys();
			PlayerPrefs.Flush();
			DoLoad();
		}

		public static void SendMouse(GameObject go, string message) { Send(go, message, null, false); }

		internal static void Log(string message) { if (Logged != null) Logged(message); }
		internal static void OnText(TextMesh mesh, string text) { if (TextChanged != null && !s_Loading && mesh.gameObject != null && mesh.gameObject.m_Live) TextChanged(mesh, text); }
		internal static void OnSound(AudioSource source, AudioClip clip) { if (SoundStarted != null && clip != null) SoundStarted(source, clip); }

		internal static void Register(GameObject go) { s_Objects.Add(go); }

		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (go.m_Live && go.m_Active && !go.m_Destroyed) yield return go;
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in LiveObjects())
				foreach (Component c in go.m_Components)
					if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
			return list;
		}

		static void Each(string method)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.enabled && b.m_Started && !b.m_Destroyed && b.gameObject.m_Active) Call(b, method, null, false);
		}

		// Awake for the components of a live, active object, once each.
		internal static void Wake(GameObject go)
		{
			if (s_Loading || !go.m_Live || !go.m_Active || go.m_Destroyed) return;
			// A text shows when its object appears.
			foreach (Component c in go.m_Components)
				if (c is TextMesh && !c.m_Awake && ((TextMesh)c).text != "") OnText((TextMesh)c, ((TextMesh)c).text);
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c.m_Awake) continue;
				c.m_Awake = true;
				Call(c, "Awake", null, false);
			}
		}

		static void DoLoad()
		{
			if (s_PendingLevel < 0) return;
			int level = s_PendingLevel;
			s_PendingLevel = -1;
			foreach (GameObject go in s_Objects.ToArray())
				if (go.m_Live && go.transform.parent == null && !go.m_KeepOnLoad) DestroyNow(go);
			s_Objects.RemoveAll(o => o.m_Destroyed);
			Application.s_LoadedLevel = level;
			Action builder;
			if (!s_Scenes.TryGetValue(level, out builder)) throw new Exception("No scene " + level);
			int first = s_Objects.Count;
			s_Loading = true;
			try { builder(); }
			finally { s_Loading = false; }
			if (SceneLoaded != null) SceneLoaded(level);
			foreach (GameObject go in s_Objects.GetRange(first, s_Objects.Count - first)) Wake(go);
			foreach (GameObject go in new List<GameObject>(LiveObjects()))
				foreach (Component c in go.m_Components.ToArray())
					if (c is MonoBehaviour) Call(c, "OnLevelWasLoaded", level, true);
		}

		internal static void RequestLoad(int level) { s_PendingLevel = level; }

		// ---- Copies ----

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (source == null) return original.Clone();

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> made = new List<GameObject>();
			List<GameObject> sources = new List<GameObject>();
			bool loading = s_Loading;
			s_Loading = true;
			GameObject copy;
			try
			{
				copy = CopyHierarchy(source, null, map, made, sources);
				foreach (GameObject go in made)
					for (int i = 0; i < go.m_Components.Count; i++)
						CopyFields(sources[made.IndexOf(go)].m_Components[i], go.m_Components[i], map);
			}
			finally { s_Loading = loading; }
			copy.name = source.name + "(Clone)";
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			foreach (GameObject go in made) Wake(go);
			return original is Component ? map[original] : copy;
		}

		static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> made, List<GameObject> sources)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.m_Active = source.m_Active;
			map[source] = copy;
			map[source.transform] = copy.transform;
			made.Add(copy);
			sources.Add(source);
			copy.transform.m_LocalPosition = source.transform.m_LocalPosition;
			copy.transform.m_LocalRotation = source.transform.m_LocalRotation;
			copy.transform.m_LocalScale = source.transform.m_LocalScale;
			if (parent != null) { copy.transform.m_Parent = parent; parent.m_Children.Add(copy.transform); }
			foreach (Component c in source.m_Components)
			{
				if (c is Transform) continue;
				Component made1 = (Component)Activator.CreateInstance(c.GetType(), true);
				made1.m_GameObject = copy;
				copy.m_Components.Add(made1);
				map[c] = made1;
			}
			foreach (Transform child in source.transform.m_Children)
				CopyHierarchy(child.gameObject, copy.transform, map, made, sources);
			return copy;
		}

		// Public fields of scripts, and the whole state of the engine's own components, are
		// copied; references into the copied hierarchy point at the copy.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Transform) return;
			for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
					object value = f.GetValue(from);
					Object obj = value as Object;
					Object mapped;
					if (obj != null && map.TryGetValue(obj, out mapped)) value = mapped;
					f.SetValue(to, value);
				}
			}
		}

		// ---- Destroying ----

		internal static void Destroy(Object obj, float delay)
		{
			if ((object)obj == null) return;
			s_Destroys.Add(new PendingDestroy { target = obj, time = Time.time + delay });
		}

		static void RunDestroys()
		{
			foreach (PendingDestroy d in s_Destroys.ToArray())
			{
				if (d.time > Time.time) continue;
				s_Destroys.Remove(d);
				DestroyNow(d.target);
			}
			s_Objects.RemoveAll(o => o.m_Destroyed);
		}

		static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if (go != null)
			{
				if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
				go.transform.m_Parent = null;
				MarkDestroyed(go);
			}
			else if (c != null && c.gameObject != null)
			{
				c.gameObject.m_Components.Remove(c);
				c.m_Destroyed = true;
			}
			else obj.m_Destroyed = true;
		}

		static void MarkDestroyed(GameObject go)
		{
			go.m_Destroyed = true;
			foreach (Component c in go.m_Components) c.m_Destroyed = true;
			foreach (Transform child in go.transform.m_Children) MarkDestroyed(child.gameObject);
		}

		// ---- Messages ----

		// The most derived method of that name; with a value, one that takes parameters is preferred.
		internal static MethodInfo FindMethod(Type type, string name, bool withValue)
		{
			string key = type.FullName + ":" + name + ":" + withValue;
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && (found == null || (m.GetParameters().Length > 0) == withValue)) found = m;
			s_Methods[key] = found;
			return found;
		}

		internal static void Call(Component c, string method, object value, bool withValue)
		{
			if (c.m_Destroyed) return;
			MethodInfo m = FindMethod(c.GetType(), method, withValue);
			if (m == null) return;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				Type p = ps[i].ParameterType;
				args[i] = (i == 0 ? value : null) ?? (p.IsValueType ? Activator.CreateInstance(p) : null);
			}
			// An exception thrown inside a script method goes only to Console, and the frame
			// continues. It is never raised through Logged, while Unity sends such an exception to
			// its own log.
			try { m.Invoke(c, args); }
			catch (TargetInvocationException e) { Console.WriteLine(e.InnerException); }
		}

		internal static void Send(GameObject go, string method, object value, bool withValue)
		{
			if ((object)go == null || go.m_Destroyed) return;
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour) Call(c, method, value, withValue);
		}

		internal static void Broadcast(GameObject go, string method, object value, bool withValue)
		{
			if (go.m_Destroyed || !go.m_Active) return;
			Send(go, method, value, withValue);
			foreach (Transform child in go.transform) Broadcast(child.gameObject, method, value, withValue);
		}

		// ---- Invoke and coroutines ----

		internal static void AddInvoke(MonoBehaviour target, string method, float delay, float rate)
		{
			s_Invokes.Add(new Invocation { target = target, method = method, time = Time.time + delay, rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			s_Invokes.RemoveAll(i => i.target == target && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return s_Invokes.Exists(i => ReferenceEquals(i.target, target) && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			s_Invokes.RemoveAll(i => i.target.m_Destroyed);
			foreach (Invocation i in s_Invokes.ToArray())
			{
				if (i.time > Time.time || !s_Invokes.Contains(i)) continue;
				if (i.rate > 0) i.time += i.rate; else s_Invokes.Remove(i);
				Call(i.target, i.method, null, false);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Routine r = new Routine { owner = owner, routine = routine };
			Step(r);
			// The returned Coroutine is a new empty object with no link to the routine. Unity's
			// Coroutine stands for the running routine, and another coroutine can yield it to wait
			// until that routine ends.
			return new Coroutine();
		}

		static bool Step(Routine r)
		{
			try
			{
				if (!r.routine.MoveNext()) return false;
			}
			catch (Exception e) { Console.WriteLine(e); return false; }
			WaitForSeconds wait = r.routine.Current as WaitForSeconds;
			// In this stub, any yielded value other than WaitForSeconds only holds the routine
			// until the next frame, and that includes a nested Coroutine. Unity instead waits for
			// a yielded Coroutine to finish before resuming.
			r.wakeTime = wait != null ? Time.time + wait.m_Seconds : Time.time;
			r.wakeFrame = Time.frameCount + 1;
			if (!s_Routines.Contains(r)) s_Routines.Add(r);
			return true;
		}

		static void RunRoutines()
		{
			foreach (Routine r in s_Routines.ToArray())
			{
				if (r.owner.m_Destroyed || !r.owner.gameObject.m_Active) { s_Routines.Remove(r); continue; }
				if (r.wakeTime > Time.time || r.wakeFrame > Time.frameCount) continue;
				if (!Step(r)) s_Routines.Remove(r);
			}
		}

		// ---- Render step: cameras let their effects run; nothing is drawn ----

		static RenderTexture s_Screen;

		static void Render()
		{
			if (s_Screen == null) s_Screen = new RenderTexture(Screen.width, Screen.height, 24);
			foreach (Camera cam in (Camera[])Object.FindObjectsOfType(typeof(Camera)))
			{
				cam.UpdateVelocity();
				if (!cam.enabled) continue;
				Camera.current = cam;
				foreach (Component c in cam.gameObject.m_Components.ToArray())
					if (c is MonoBehaviour && ((Behaviour)c).enabled) Call(c, "OnRenderImage", s_Screen, true);
			}
			foreach (Renderer r in (Renderer[])Object.FindObjectsOfType(typeof(Renderer)))
				foreach (Component c in r.gameObject.m_Components.ToArray())
					if (c is MonoBehaviour && ((Behaviour)c).enabled && Camera.current != null) Call(c, "OnWillRenderObject", null, false);
			Camera.current = null;
		}
	}
}

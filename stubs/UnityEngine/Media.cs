// Stand-in for the engine: what only a renderer or a sound card would do. Each part keeps its
// state and draws or plays nothing. Not the engine's own code.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera current;
		public float fov = 60;
		public float near = 0.3f;
		public Vector3 velocity;
		Vector3 m_LastPosition;

		public float GetScreenWidth() { return Screen.width; }
		public float GetScreenHeight() { return Screen.height; }

		internal void UpdateVelocity()
		{
			Vector3 p = transform.position;
			velocity = Time.smoothDeltaTime > 0 ? (p - m_LastPosition) / Time.smoothDeltaTime : Vector3.zero;
			m_LastPosition = p;
		}

		float HalfHeight { get { return Mathf.Sin(fov * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fov * 0.5f * Mathf.Deg2Rad); } }
		float Aspect { get { return GetScreenWidth() / GetScreenHeight(); } }

		// Viewport x and y run 0..1 across the view; z is the distance in front of the camera.
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 local = new Vector3((2 * v.x - 1) * HalfHeight * Aspect * v.z, (2 * v.y - 1) * HalfHeight * v.z, v.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3(local.x / (local.z * HalfHeight * Aspect) * 0.5f + 0.5f, local.y / (local.z * HalfHeight) * 0.5f + 0.5f, local.z);
		}

		public Ray ViewportPointToRay(Vector3 v)
		{
			return new Ray(transform.position, ViewportToWorldPoint(new Vector3(v.x, v.y, 1)) - transform.position);
		}

		// Camera space looks down -z.
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Quaternion inverse = Quaternion.Inverse(transform.rotation);
				return new Matrix4x4 { m_Rotation = inverse, m_Translation = -(inverse * transform.position), m_Scale = new Vector3(1, 1, -1) };
			}
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class Material : Object
	{
		internal Dictionary<string, object> m_Properties = new Dictionary<string, object>();
		public Material() { }
		/// <summary>
		/// The shader text is ignored and nothing is compiled, whereas Unity builds the material's
		/// shader from it.
		/// </summary>
		public Material(string shaderText) { }
		public void SetColor(string property, Color color) { m_Properties[property] = color; }
		public void SetTexture(string property, Texture texture) { m_Properties[property] = texture; }
		public void SetTextureOffset(string property, Vector2 offset) { m_Properties[property + " offset"] = offset; }
		public void SetTextureScale(string property, Vector2 scale) { m_Properties[property + " scale"] = scale; }
		/// <summary>
		/// Always reports success without setting up any pass, while Unity's returns false when the
		/// pass cannot be used.
		/// </summary>
		public bool SetPass(int pass) { return true; }

		internal override Object Clone()
		{
			Material copy = (Material)base.Clone();
			copy.m_Properties = new Dictionary<string, object>(m_Properties);
			return copy;
		}
	}

	public class Shader : Object
	{
		internal static Dictionary<string, object> s_Globals = new Dictionary<string, object>();
		public static int textureUnitCount = 4;
		public static void SetGlobalColor(string property, Color color) { s_Globals[property] = color; }
		public static void SetGlobalFloat(string property, float value) { s_Globals[property] = value; }
		public static void SetGlobalTexture(string property, Texture texture) { s_Globals[property] = texture; }
		public static void ClearAll() { s_Globals.Clear(); }
	}

	public class Texture : Object
	{
		public static int masterTextureLimit;
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public static bool enabled = true;
		public int width, height, depth;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
		/// <summary>
		/// Always returns true and allocates nothing, where Unity creates the texture on the
		/// graphics device.
		/// </summary>
		public bool Create() { return true; }
		public void SetBorderColor(Color color) { }
		public void SetGlobalShaderProperty(string property) { Shader.s_Globals[property] = this; }
	}

	// Immediate drawing: keeps the last texture coordinates of each unit, draws nothing.
	public static class GL
	{
		public const int QUADS = 7;
		internal static Dictionary<int, Vector2> s_TexCoords = new Dictionary<int, Vector2>();
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex3(float x, float y, float z) { }
		public static void TexCoord2(float x, float y) { s_TexCoords[0] = new Vector2(x, y); }
		public static void MultiTexCoord2(int unit, float x, float y) { s_TexCoords[unit] = new Vector2(x, y); }
		public static void MultiTexColor(int unit, Color color) { }
		public static void SetAppBlendModes(int source, int destination) { }
	}

	public class Light : Behaviour
	{
		public static int pixelLightCount;
		public float spotAngle = 30;
	}

	public class Projector : Behaviour
	{
		public float nearClipPlane, farClipPlane, orthoGraphicSize;
		public bool isOrthoGraphic;
	}

	public class Skybox : Behaviour { public Material material; }
	public class GUITexture : Behaviour { }
	public class ShaderLayer : Behaviour { public Material material; }
	public class ParticleEmitter : Component { public float minEmission, maxEmission; }

	public class TextMesh : Component
	{
		string m_Text = "";

		public string text
		{
			get { return m_Text; }
			set { if (m_Text == value) return; m_Text = value; Engine.OnText(this, value); }
		}
	}

	public class AudioClip : Object
	{
		public float length = 1;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public static class AudioListener
	{
		public static float volume = 1;
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool ignoreListenerVolume;
		float m_End = -1;

		public bool isPlaying { get { return m_End > Time.time; } }

		public void Play()
		{
			if (clip == null) return;
			m_End = loop ? float.PositiveInfinity : Time.time + clip.length;
			Engine.OnSound(this, clip);
		}

		public void Stop() { m_End = -1; }
		public void PlayOneShot(AudioClip oneShot) { Engine.OnSound(this, oneShot); }
		/// <summary>
		/// The volume scale is ignored here, whereas Unity scales the one-shot's loudness by it.
		/// </summary>
		public void PlayOneShot(AudioClip oneShot, float volumeScale) { Engine.OnSound(this, oneShot); }
		/// <summary>
		/// Position and volume are ignored and no source is passed on, while Unity plays the clip
		/// from a temporary object placed at that position.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip oneShot, Vector3 position, float volume) { Engine.OnSound(null, oneShot); }
	}

	public class AnimationClip : Object
	{
		public float length = 1;
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public string name;
	}

	// Knows its clips by name and which one plays, until that clip's length has passed.
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		List<AnimationState> m_States = new List<AnimationState>();
		AnimationState m_Playing;
		float m_End;
		List<string> m_Queue = new List<string>();

		public void AddClip(AnimationClip added, string name)
		{
			m_States.Add(new AnimationState { clip = added, name = name });
			if (clip == null) clip = added;
		}

		public AnimationState this[string name] { get { return m_States.Find(s => s.name == name); } }

		public bool isPlaying
		{
			get
			{
				while (m_Playing != null && m_End <= Time.time && m_Queue.Count > 0)
				{
					string next = m_Queue[0];
					m_Queue.RemoveAt(0);
					Begin(this[next], m_End);
				}
				return m_Playing != null && m_End > Time.time;
			}
		}

		public string playing { get { return isPlaying ? m_Playing.name : null; } }

		public bool Play() { return clip != null && Play(clip.name); }

		public bool Play(string name)
		{
			m_Queue.Clear();
			AnimationState state = this[name];
			if (state == null) return false;
			Begin(state, Time.time);
			return true;
		}

		public void PlayQueued(string name)
		{
			if (isPlaying) m_Queue.Add(name);
			else Play(name);
		}

		public void Stop() { m_Playing = null; m_Queue.Clear(); }

		void Begin(AnimationState state, float from)
		{
			m_Playing = state;
			m_End = state == null ? 0 : from + state.clip.length;
		}
	}
}

using UnityEngine;

public class Grabber : MonoBehaviour {
	private static Material m_CopyMaterial;
	private static RenderTexture tex;
	private int width = 192;
	private int height = 192;

	/// <summary>
	/// Creates the shared grab texture and copy material once; both are static, so every Grabber
	/// reuses them and they survive scene loads.
	/// </summary>
	private void Setup () {
		if (tex == null) {
			tex = new RenderTexture (width, height, 0);
			Application.DontDestroyOnLoad (tex);
			tex.Create ();
			// Binds the texture right away so the material has a grab texture before the first
			// copy.
			renderer.material.SetTexture ("_GrabTexture", tex);
		}
		if (m_CopyMaterial == null) {
			m_CopyMaterial = new Material (
				"Shader \"CopyMater\" {\n" +
				"\tSubShader { Pass {\n" +
				" \t\tZTest Always Cull Off ZWrite Off\n" +
				"\t\tSetTexture [RenderTex] { combine texture }\t}}\n" +
				"}"
			);
			Application.DontDestroyOnLoad (m_CopyMaterial);
		}
	}
	
	// Warning - this can be slow when RenderTextures are enabled!
	// In this demo its speed is not critical though.
	public float radius = 0.3f;

	private void OnWillRenderObject () {
		// Reads the stored quality level, defaulting to 3 when no preference is saved.
		int level = PlayerPrefs.GetInt("UnityGraphicsQuality",3);

		// don't do it when render textures aren't supported on target /
		// hardware / player settings
		if (!RenderTexture.enabled || level <= 1) {
			// Releases the shared texture at quality 1 or lower, so Setup builds a new one if
			// quality is raised again.
			DestroyObject (tex);
			tex = null;
			return;
		}

		// Setup must run before the copy so the texture and copy material exist.
		Setup ();

		// Keeps the current target so it can be restored after drawing into the grab texture.
		RenderTexture old = RenderTexture.active;
		Camera cam = Camera.current;
		
		// Check camera
		if (tex != null && old != null && cam.GetScreenWidth() != 256) {

			// Copy from framebuffer to grab texture
			// (ie. computer something similar to traditional refractions)
			RenderTexture.active = tex;	
			// Exposes the current target as RenderTex, which the copy shader samples.
			old.SetGlobalShaderProperty("RenderTex");
			
			// Figure out the bounding box of the object,
			// match that part of the screen with the grab texture
			// (gives higher efficiency, less copying, more reflection detail)
			
			// Object pos directly in screen coordinates
			Vector3 tr = transform.position;
			Vector3 tr2d = cam.WorldToViewportPoint(tr);

			// Squeezes the viewport y into the 0.25..0.75 band, so y 0.5 maps to 0.625.
			tr2d.y = (tr2d.y + 0.5f) * 0.5f;

			// Object size in screen space
			Matrix4x4 camMat = cam.worldToCameraMatrix;
			float z = camMat.MultiplyPoint(tr).z;
			// Camera space looks down negative z, so dividing by -z gives a positive screen
			// radius: radius 0.3 at z -3 gives 0.1.
			float offsetRadius = -radius / z;

			// The clamps keep the sampled rectangle within the source image when the object is
			// near a screen edge.
			float left = Mathf.Clamp(tr2d.x-offsetRadius, 0.0f, 1.0f);
			float right = Mathf.Clamp(tr2d.x+offsetRadius, 0.0f, 1.0f);
			float bottom = Mathf.Clamp(1-tr2d.y-offsetRadius, 0.0f, 1.0f);
			float top = Mathf.Clamp(1-tr2d.y+offsetRadius, 0.0f, 1.0f);
			
			m_CopyMaterial.SetPass (0);
			GL.PushMatrix();
			GL.LoadOrtho();
			GL.Begin (GL.QUADS);
			// The texture coordinates are set left to right while the vertices run from x 1 to x
			// 0, so the copy comes out mirrored horizontally.
			GL.TexCoord2 (left, (1-bottom)); GL.Vertex3 (1, 1, 0.1f);
			GL.TexCoord2 (right, (1-bottom)); GL.Vertex3 (0, 1, 0.1f);
			GL.TexCoord2 (right, (1-top)); GL.Vertex3 (0, 0, 0.1f);
			GL.TexCoord2 (left, (1-top)); GL.Vertex3 (1, 0, 0.1f);
			GL.End ();
			GL.PopMatrix();
			
			// Restores the previous target so later rendering is not sent into the grab texture.
			RenderTexture.active = old;		
			renderer.material.SetTexture ("_GrabTexture", tex);
			// Offset 1 with scale -1 flips the grab texture vertically when it is sampled.
			renderer.material.SetTextureOffset ("_GrabTexture", new Vector2(0, 1));
			renderer.material.SetTextureScale ("_GrabTexture", new Vector2(1, -1));
		}
	}
}

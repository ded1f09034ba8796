using UnityEngine;

	public partial class
	FXGlow
	: MonoBehaviour
	{
		// ------------------------------------------------------------------
		/** @brief Different effect types of glow.*/
		public enum Mode
		{
			/** @brief Flat glow.*/
			Glow = 1,
			/** @brief After image.*/
			AfterImage = 2,
			/** @brief Star rendering.*/
			Star = 0,
			/** @brief Blurs in one direction.*/
			RadialBlur = 3,
		}
		
		
		// ------------------------------------------------------------------
		
		/** @brief Table of glow effects.*/
		public Material	m_Mat1,
						m_Mat2,
						m_Mat3 ;
		
		/// <summary>
		/// Materials and render textures are static, so every FXGlow instance shares them and they
		/// are built only once.
		/// </summary>
		static private Material		m_Material ;
		static private Material		m_Material2 ;		/**< Create this material if Mat2 not provided.*/
		static private Material		m_AfterImageMaterial ;
		static private Material		m_CopyMaterial ;
		/// <summary>
		/// Full-screen size with a 24-bit depth buffer, kept across scene loads.
		/// </summary>
		static private RenderTexture	handle ;				/**< Render Texture to blur.*/
		static private RenderTexture	m_MedHandle ;		/**< Render Texture to blur.*/
		static private RenderTexture	handle2 ;			/**< Small Render Texture to blur.*/
		static private RenderTexture	handle3 ;			/**< Small Render Texture to blur.*/
		
		/// <summary>
		/// Screen size read on the first Setup; the shared textures keep that size afterwards.
		/// </summary>
		private float	m_Width,
						m_Height ;
		
		/// <summary>
		/// In AfterImage mode, true means handle3 is written this frame and handle2 holds the
		/// previous result; it flips every frame.
		/// </summary>
		private bool		m_FrameToggle ;
		private	int			m_GlowWidth				= 200,
							m_GlowHeight			= 160 ;
		/** @brief Scale to reduce glow textures by. 1-4 */
		public int				m_TextureScale			= 1 ;
		
		/** @brief What pass number to use for glow effect.*/
		public Mode 	m_EffectType 			= Mode.Glow ;
		
		// Glow Properties
		/** @brief Global Alpha. How see through the entire effect should be.*/
		public float	m_AlphaScale			= 1.0f ;
		/** @brief The luminance level that bloom occurs. -1 to 1*/
		public float	m_Threshold				= 0.2f ;
		/** @brief Physical glow texture size*/
		public float	m_Size					= 0.1f ;
		/** @brief Brightness of blurring.*/
		public float	m_Strength				= 0.1f ;
		
		/** @brief How much dimming of the blur per pixel*/
		public float	m_Falloff				= 1f ;
		
		/** @brief How much glare is visible.*/
		public float	m_GlareBrightness		= 1f ;
		/** @brief How much of the original image is visible.*/
		public float	m_SourceBrightness		= 1f ;
		
		/// <summary>
		/// Texture-coordinate rectangle and weight for one texture stage: (x1, y1) goes on the
		/// top-left corner, (x2, y2) on the bottom-right.
		/// </summary>
		private struct BlurData
		{
			public float x1, x2 ;
			public float y1, y2 ;
			public Color color ;
			
			public BlurData( float _x1, float _y1, float _x2, float _y2, Color c )
			{
				x1 = _x1 ;
				y1 = _y1 ;
				x2 = _x2 ;
				y2 = _y2 ;
				color = c ;
			}
			
			public override string ToString()
			{
				return string.Format( "({0}, {1}) - ({2}, {3}), ({4},{5},{6},{7})", x1, y1, x2, y2, color.r, color.g, color.b, color.a ) ;
			}
		}
		
		void
		Awake()
		{
			// When the key is absent the quality defaults to 3, which keeps the effect on.
			int		loadQuality	= PlayerPrefs.GetInt( "UnityGraphicsQuality", 3 ) ;
			if(! RenderTexture.enabled || loadQuality <= 1 )
			{
				this.enabled = false ;
			}
		}
		
		/// <summary>
		/// Runs every frame but only allocates what is still null. RadialBlur allocates no
		/// textures.
		/// </summary>
		void
		Setup()
		{
			Camera		cam		= GetComponent( typeof( Camera ) ) as Camera ;
			
			m_Width			= cam.GetScreenWidth() ;
			m_Height		= cam.GetScreenHeight() ;
			
			// An 800 by 600 screen gives 200 by 150 for the small glow textures and 400 by 300 for
			// m_MedHandle.
			m_GlowWidth		= (int)(m_Width / 4.0f) ;
			m_GlowHeight	= (int)(m_Height / 4.0f) ;
			
			switch( m_EffectType )
			{
				case Mode.Star:
				case Mode.Glow:
				case Mode.AfterImage:
				{
					if( handle == null )
					{
						handle	= new RenderTexture( (int)(m_Width), (int)(m_Height), 24 ) ;
						Application.DontDestroyOnLoad( handle ) ;
						handle.SetBorderColor( new Color(0,0,0,0) ) ;
						
						handle.Create() ;
						handle.SetGlobalShaderProperty( "RenderTex" ) ;
					}
					
					if( m_MedHandle == null )
					{
						m_MedHandle	= new RenderTexture( m_GlowWidth * 2, m_GlowHeight * 2, 0 ) ;
						m_MedHandle.Create() ;
						Application.DontDestroyOnLoad( m_MedHandle ) ;
						m_MedHandle.SetBorderColor( new Color(0,0,0,0) ) ;	//	Set none as valid border for maximal area.
					}
					
					if( handle2 == null )
					{
						handle2	= new RenderTexture( m_GlowWidth, m_GlowHeight, 0 ) ;
						handle2.Create() ;
						Application.DontDestroyOnLoad( handle2 ) ;
						
						handle2.SetGlobalShaderProperty( "SmallRenderTex" ) ;
					}
					
					if( handle3 == null )
					{
						handle3	= new RenderTexture( m_GlowWidth, m_GlowHeight, 0 ) ;
						Application.DontDestroyOnLoad( handle3 ) ;
						handle3.Create() ;
						handle3.SetBorderColor( new Color(0,0,0,0) ) ;	//	Set none as valid border for maximal area.
					}
				}
				break ;
			}
			
			// All four materials are built together on the first call, so m_Material2 exists even
			// when m_Mat2 is set.
			if( m_Material == null )
			{
				// Cuts off image brightness below _Threshold and scales the result's alpha by
				// _AlphaScale.
				m_Material 			= new Material( @"Shader ""SourceGlow"" {
	SubShader { Pass {
 		ZTest Always Cull Off ZWrite Off
		Color (0,0,0,[_AlphaScale]) 
		SetTexture [RenderTex] { constantColor (0,0,0,1) combine texture, constant lerp (texture) ONE - primary  }		SetTexture [RenderTex] { constantColor (0,0,0,[_Threshold]) combine previous * previous alpha  - constant alpha }	}}
}" ) ;
			
				// Fallback combine: source times _SourceBrightness plus the glow times
				// _GlareBrightness. With both at 1 the glow is added on top of the full image.
				m_Material2			= new Material( @"Shader ""DestGlow"" {
	SubShader { Pass {
 		ZTest Always Cull Off ZWrite Off
		Program """" { SubProgram {
			Local 0,(0,0,0,[_SourceBrightness])
			Local 1,(0,0,0,[_GlareBrightness])
			""!!RC1.0
			{ rgb {
				discard = tex0.rgb * const0.a;
				discard = tex1.rgb * const1.a;
				col0 = sum();
			}}
			out.rgb = col0.rgb;
			out.a = col0.a;""
		}} 		SetTexture [RenderTex] { combine previous }
 		SetTexture [SmallRenderTex] {combine previous}
  }}
	SubShader { Pass {
 		ZTest Always Cull Off ZWrite Off
 		SetTexture [RenderTex] {constantColor (0,0,0,[_SourceBrightness]) combine texture * constant alpha}  		SetTexture [SmallRenderTex] {constantColor (0,0,0,[_GlareBrightness]) combine texture * constant + previous} 	}}
}" ) ;
			
				// Blends 0.9 of the current frame with 0.1 of the previous after-image.
				m_AfterImageMaterial	= new Material( @"Shader ""AfterImage"" {
	SubShader { Pass {
 		ZTest Always Cull Off ZWrite Off
		SetTexture [RenderTex] { combine texture } 		SetTexture [SmallRenderTex] { constantColor (0,0,0,.9) combine previous lerp (constant) texture }	}}
}" ) ;
				m_CopyMaterial			= new Material( @"Shader ""GlowCopyMater"" {
	SubShader { Pass {
 		ZTest Always Cull Off ZWrite Off
		SetTexture [RenderTex] { combine texture }	}}
}" ) ;
				
			}
		}
		
		/** @brief Drawes a quad polygon onto the current render target.*/
		private void
		DrawQuad()
		{
			// Ortho space runs 0 to 1 and the texture coordinates match the vertices, so the quad
			// maps the whole texture onto the whole target.
			GL.PushMatrix() ;
			GL.LoadOrtho() ;
			
			// Draw a quad that covers the screen, using current camera.
			GL.Begin( GL.QUADS ) ;
			GL.TexCoord2( 0.0f, 1.0f ) ;
			GL.Vertex3( 0.0f, 1.0f, 0.1f ) ;			//	TL
			
			GL.TexCoord2( 1.0f, 1.0f ) ;
			GL.Vertex3( 1.0f, 1.0f, 0.1f ) ;			//	TR
			
			GL.TexCoord2( 1.0f, 0.0f ) ;
			GL.Vertex3( 1.0f, 0.0f, 0.1f ) ;			//	BR
			
			GL.TexCoord2( 0.0f, 0.0f ) ;
			GL.Vertex3( 0.0f, 0.0f, 0.1f ) ;			//	BL
			
			GL.End() ;
			GL.PopMatrix() ;
		}
		
		/** @brief Interface for blurring a source image(s) into a destination image.*/
		private void
		DrawBlur( BlurData[] blurs, Material mat, bool clear )
		{
			// Each batch uses one texture stage per blur. With 4 stages and 6 blurs there are two
			// batches, and stages 2 and 3 of the second are padded.
			int			unitTextureStageCount	= Shader.textureUnitCount ;
			int			limit					= blurs.Length ;
			
			// Setup arbitrary blur that has no color influence.
			BlurData	arb						= new BlurData( 0, 0, 0, 0, new Color(0,0,0,0) ) ;
			
			// An empty array draws nothing, even when clear is set.
			for(int pass = 0 ; pass < limit ; pass += unitTextureStageCount )
			{
				// Set global shader color accordingly.
				for( int i = 0 ; i < unitTextureStageCount ; i++ )
				{
					string		colorName	= "_RTCol" + i.ToString() ;
					// Padded stages get zero colour so they add nothing.
					Color		blurColor	= ((i+pass) < limit ) ? blurs[pass + i].color : new Color(0,0,0,0) ;
					Shader.SetGlobalColor( colorName, blurColor ) ;
				}
				
				// Configure rendering for desired mode. Typically ADD.
				GL.SetAppBlendModes( 1, (clear && pass == 0) ? 0 : 1 ) ;
				
				// Set glow shader for desired effect.
				mat.SetPass( 0 ) ;
				
				for(int i = 0 ; i < unitTextureStageCount ; i++ )
				{
					GL.MultiTexColor( i, ((i+pass) < limit ) ? blurs[pass + i].color : new Color(0,0,0,0) ) ;
				}
				
				// Draw Quad
				GL.Begin( GL.QUADS ) ;
				
				// TL
				for( int i = 0 ; i < unitTextureStageCount ; i++ )
				{
					// Pad extra texture stages with arbitrary.
					BlurData	blur	= ((i+pass) >= limit) ? arb : blurs[pass + i] ;
					GL.MultiTexCoord2( i, blur.x1, blur.y1 ) ;
				}
				
				GL.Vertex3( 0.0f, 1.0f, 0.1f ) ;
				
				// TR
				for( int i = 0 ; i < unitTextureStageCount ; i++ )
				{
					// Pad extra texture stages with arbitrary.
					BlurData	blur	= ((i+pass) >= limit) ? arb : blurs[pass + i] ;
					GL.MultiTexCoord2( i, blur.x2, blur.y1 ) ;
				}
				
				GL.Vertex3( 1.0f, 1.0f, 0.1f ) ;
				
				// BR
				for( int i = 0 ; i < unitTextureStageCount ; i++ )
				{
					// Pad extra texture stages with arbitrary.
					BlurData	blur	= ((i+pass) >= limit) ? arb : blurs[pass + i] ;
					GL.MultiTexCoord2( i, blur.x2, blur.y2 ) ;
				}
				
				GL.Vertex3( 1.0f, 0.0f, 0.1f ) ;
				
				// BL
				for( int i = 0 ; i < unitTextureStageCount ; i++ )
				{
					// Pad extra texture stages with arbitrary.
					BlurData	blur	= ((i+pass) >= limit) ? arb : blurs[pass + i] ;
					GL.MultiTexCoord2( i, blur.x1, blur.y2 ) ;
				}
				
				GL.Vertex3( 0.0f, 0.0f, 0.1f ) ;
				GL.End() ;
			}
		}
		
		void
		OnRenderImage( RenderTexture source, RenderTexture destination )
		{
			// Checked again every frame, so changing the quality preference at runtime turns the
			// effect off.
			int		loadQuality	= PlayerPrefs.GetInt( "UnityGraphicsQuality", 3 ) ;
			if(! RenderTexture.enabled || loadQuality <= 1 )
			{
				this.enabled = false ;
				return ;
			}
			
			// Create bloom temp textures when needed.
			Setup() ;
			
			// Prepare the current render target texture to be read in glow shader.
			source.SetGlobalShaderProperty( "RenderTex" ) ;
			
			// Set material variables to current state.
			Shader.SetGlobalFloat( "_Threshold", m_Threshold ) ;
			Shader.SetGlobalFloat( "_AlphaScale", m_AlphaScale ) ;
			Shader.SetGlobalFloat( "_GlareBrightness", m_GlareBrightness ) ;
			Shader.SetGlobalFloat( "_SourceBrightness", m_SourceBrightness ) ;
			
			// Configurable variables per pass
			switch( m_EffectType )
			{
				case Mode.Star:	// From hard edge, generate blurred edges.
				{
					// Thresholded source goes into handle2, then four blurs go from handle2 into
					// handle3. Only the first blur passes true for clear.
					RenderTexture.active = handle2 ;
					
					m_Material.SetPass( 0 ) ;
					
					DrawQuad() ;
					
					RenderTexture.active = handle3 ;
					
					handle2.SetGlobalShaderProperty( "SmallRenderTex" ) ;
					
					// Blur in all four directions.
					BlurQuad( 0,	0,		m_Size,		0, m_Mat1, new Color(	m_Strength,m_Strength,m_Strength,m_Strength ), new Color(0,0,0,0), true ) ;
					BlurQuad( 0,	0,		-m_Size,	0, m_Mat1, new Color(	m_Strength,m_Strength,m_Strength,m_Strength ), new Color(0,0,0,0), false ) ;
					BlurQuad( 0,	0,		0,			m_Size, m_Mat1, new Color(	m_Strength,m_Strength,m_Strength,m_Strength ), new Color(0,0,0,0), false ) ;
					BlurQuad( 0,	0,		0,			-m_Size, m_Mat1, new Color(	m_Strength,m_Strength,m_Strength,m_Strength ), new Color(0,0,0,0), false ) ;
					
					RenderTexture.active = null ;
					
					// The final combine reads the star result from handle3.
					handle3.SetGlobalShaderProperty( "SmallRenderTex" ) ;
				} break ;
				
				case Mode.Glow:
				{
					// Source is thresholded into m_MedHandle and then copied down into handle2.
					// Binding source last overrides handle as RenderTex.
					RenderTexture.active = m_MedHandle ;
					handle.SetGlobalShaderProperty( "RenderTex" ) ;
					source.SetGlobalShaderProperty( "RenderTex" ) ;
					
					m_Material.SetPass( 0 ) ;
					
					DrawQuad() ;
					
					// Second Pass: Copy scaled texture over.
					m_MedHandle.SetGlobalShaderProperty( "RenderTex" ) ;
					
					RenderTexture.active = handle2 ;
					
					m_CopyMaterial.SetPass( 0 ) ;
					
					DrawQuad() ;
					
					RenderTexture.active = handle3 ;
					
					handle2.SetGlobalShaderProperty( "SmallRenderTex" ) ;
					
					// First Horizontal Blur.
					BlurQuad( 0,	0,		m_Size,		0, m_Mat1, new Color(	m_Strength,m_Strength,m_Strength,m_Strength ), new Color(0,0,0,0), true ) ;
					BlurQuad( 0,	0,		-m_Size,	0, m_Mat1, new Color(	m_Strength,m_Strength,m_Strength,m_Strength ), new Color(0,0,0,0), false ) ;
					
					// The vertical blur goes back from handle3 into handle2, so handle2 holds the
					// finished glow.
					RenderTexture.active = handle2 ;
					
					handle3.SetGlobalShaderProperty( "SmallRenderTex" ) ;
					
					// First Vertical Blur
					BlurQuad( 0,	0,		0,			m_Size, m_Mat1, new Color(	m_Strength,m_Strength,m_Strength,m_Strength ), new Color(0,0,0,0), true ) ;
					BlurQuad( 0,	0,		0,			-m_Size, m_Mat1, new Color(	m_Strength,m_Strength,m_Strength,m_Strength ), new Color(0,0,0,0), false ) ;
					
					RenderTexture.active = null ;
					
					handle.SetGlobalShaderProperty( "RenderTex" ) ;
					source.SetGlobalShaderProperty( "RenderTex" ) ;
					handle2.SetGlobalShaderProperty( "SmallRenderTex" ) ;
				} break ;
				
				case Mode.AfterImage:
				{
					// Writes into one small texture while reading the other, which holds the
					// previous frame's after-image.
					RenderTexture.active = (m_FrameToggle) ? handle3 : handle2 ;
					
					if( m_FrameToggle )
						handle2.SetGlobalShaderProperty( "SmallRenderTex" ) ;
					else
						handle3.SetGlobalShaderProperty( "SmallRenderTex" ) ;
					
					m_AfterImageMaterial.SetPass( 0 ) ;
					DrawQuad() ;
					
					RenderTexture.active = null ;
					
					// Exposes the texture just written so the final combine shows it.
					if( m_FrameToggle )
						handle3.SetGlobalShaderProperty( "SmallRenderTex" ) ;
					else
						handle2.SetGlobalShaderProperty( "SmallRenderTex" ) ;
					
					m_FrameToggle = !m_FrameToggle ;
				} break ;
				// No intermediate pass, so the combine reads whatever texture was last bound as
				// SmallRenderTex.
				case Mode.RadialBlur:
				{
					RenderTexture.active = null ;
				} break ;
			}
			
			// Setup Destination texture and glow texture to be combined.
			RenderTexture.active = destination ;
			
			// A material assigned in m_Mat2 takes priority over the built-in combine.
			if( m_Mat2 != null )
			{
				m_Mat2.SetPass( 0 ) ;
			}
			else
			{
				m_Material2.SetPass( 0 ) ;
			}
			
			DrawQuad() ;
		}
		
		/// <summary>
		/// The textures are shared, so this affects every instance. Nulling them lets Setup rebuild
		/// them.
		/// </summary>
		private void
		CleanupRenderTex()
		{
			DestroyObject( handle ) ;
			handle = null ;
			
			DestroyObject( handle2 ) ;
			handle2 = null ;
			
			DestroyObject( handle3 ) ;
			handle3 = null ;
			
			DestroyObject( m_MedHandle ) ;
			m_MedHandle = null ;
			
			// Unbinds the target so a destroyed texture is not left active.
			RenderTexture.active = null ;
		}
		
		private void
		RemoveFromManager()
		{
			
		}
	}

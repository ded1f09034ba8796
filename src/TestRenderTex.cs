/*
 * Sends rendering into an offscreen texture. PreRender creates it on first use and makes it the
 * active target, PostRender restores the screen, and RemoveFromManager destroys it.
 */
using UnityEngine;

	public class
	TestRenderTex
	: MonoBehaviour
	{
		private RenderTexture	handle ;
		public int				m_TextureScale		= 1 ;
		
		private void
		PreRender()
		{
			// Initialize Render buffer textures.
			if( handle == null )
			{
				float	w	= 640 ;
				float	h	= 480 ;
				
				// An m_TextureScale of 2 gives a 320 by 240 texture with a 16-bit depth buffer.
				handle	= new RenderTexture( (int)(w/m_TextureScale), (int)(h/m_TextureScale), 16 ) ;
				handle.SetGlobalShaderProperty( "RenderTex" ) ;
			}
		
			RenderTexture.active = handle ;
		}
		
		private void
		PostRender()
		{
			RenderTexture.active = null ;
		}
		
		private void
		AddToManager()
		{
			
		}
		
		private void
		RemoveFromManager()
		{
			DestroyObject( handle ) ;
		}
	}

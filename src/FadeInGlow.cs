using UnityEngine;

	/// <summary>
	///  Interpolates FXGlow values from their current state into the state defined in
	/// WorldDependantGlow resulting in an smooth fade in or out of the required effect.
	/// </summary>
	public class
	FadeInGlow
	: MonoBehaviour
	{
		/** @brief Instance that defines the world look.*/
		public GameObject		m_Glow ;
		/** @brief How fast to transition from default to glowing state.*/
		public float			m_FadeSpeed 	= 2.0f ;
		
		// Private //
		/** @brief Stores current blur level for smooth animation.*/
		float	m_CurrentBlur	= 0 ;
		/** @brief Stores target blur level for smooth animation.*/
		float	m_DestBlur		= 0 ;
		
		public void
		EnterBlur()
		{
			// Begin glowing the world.
			m_DestBlur	= 1 ;
			
		}
		
		public void
		ExitBlur()
		{
			// Stop glowing the world.
			m_DestBlur	= 0 ;
		}
		
		/// <summary>
		/// Moves m_CurrentBlur toward m_DestBlur at m_FadeSpeed per second without overshooting. At
		/// 2.0 a full fade takes 0.5 seconds.
		/// </summary>
		void
		Update()
		{
			// Increment blur amount.
			if( m_DestBlur > m_CurrentBlur )
			{
				m_CurrentBlur	+= Time.deltaTime * m_FadeSpeed ;
				
				if( m_CurrentBlur > m_DestBlur )
				{
					m_CurrentBlur	= m_DestBlur ;
				}
			}
			else if( m_DestBlur < m_CurrentBlur )
			{
				m_CurrentBlur	+= Time.deltaTime * -m_FadeSpeed ;
				
				if( m_CurrentBlur < m_DestBlur )
				{
					m_CurrentBlur	= m_DestBlur ;
				}
			}
			
			// Modify glow over time.
			FXGlow		glow	= GetComponent( typeof( FXGlow ) ) as FXGlow ;
			// If FXGlow is missing on this object, or WorldDependantGlow is missing on m_Glow, the
			// member access below throws a NullReferenceException.
			WorldDependantGlow		world	= m_Glow.GetComponent( typeof( WorldDependantGlow ) ) as WorldDependantGlow ;
			
			// Duplicate settings while fading.
			world.Apply( glow ) ;
			
			// Modify bloom when entering blur.
			// NOTICE fist value is always base glow state before interpolation.
			glow.m_GlareBrightness	= Mathf.Lerp( glow.m_GlareBrightness, 1, m_CurrentBlur ) ;
			glow.m_SourceBrightness	= Mathf.Lerp( glow.m_SourceBrightness, 0, m_CurrentBlur ) ;
			
			glow.m_Threshold			= Mathf.Lerp( glow.m_Threshold, 0, m_CurrentBlur ) ;
			
			glow.m_AlphaScale			= Mathf.Lerp( glow.m_AlphaScale, 0, m_CurrentBlur ) ;
			
			glow.m_Size					= Mathf.Lerp( glow.m_Size, 0.05f, m_CurrentBlur ) ;
			glow.m_Strength				= Mathf.Lerp( glow.m_Strength, 1f, m_CurrentBlur ) ;
			glow.m_Falloff				= Mathf.Lerp( glow.m_Falloff, 1f, m_CurrentBlur ) ;
		}
	}

using UnityEngine;

	public partial class
	FXGlow
	: MonoBehaviour
	{
		/// <summary>
		/// Blurs along the offset from (x1, y1) to (x2, y2): one sample per texture unit, each the
		/// full-screen quad shifted by its step along the offset, its colour going from startColor
		/// to endColor and dimmed by m_Falloff at every step.
		/// </summary>
		private void
		BlurQuad( float x1, float y1, float x2, float y2, Material mat, Color startColor, Color endColor, bool clear )
		{
			int			count	= Shader.textureUnitCount ;
			BlurData[]	blurs	= new BlurData[ count ] ;
			
			for( int i = 0 ; i < count ; i++ )
			{
				float	step	= (float)(i + 1) / count ;
				float	dx		= x1 + (x2 - x1) * step ;
				float	dy		= y1 + (y2 - y1) * step ;
				Color	color	= Color.Lerp( startColor, endColor, (float)i / count ) * Mathf.Pow( m_Falloff, i ) ;
				
				// The full-screen quad runs from (0, 1) at the top-left to (1, 0) at the bottom-right.
				blurs[i]	= new BlurData( dx, 1 + dy, 1 + dx, dy, color ) ;
			}
			
			DrawBlur( blurs, mat, clear ) ;
		}
	}

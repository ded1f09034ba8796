/*
 * Static helpers that turn a direction into heading and pitch angles in degrees, and move one
 * angle across the 0/360 wrap to sit near another.
 */
using UnityEngine;

public class EulerHelper
{
	// Getting the right of forward angle XY
	public static float XAngleFromDirection(Vector3 dir)
	{
		dir.Normalize();
		
		Vector3 horizDir = new Vector3(dir.x, 0.0f, dir.z);
		horizDir.Normalize();
		
		float dot = Vector3.Dot(horizDir, Vector3.forward);
		dot = Mathf.Clamp(dot, -1.0f, 1.0f);
		// Heading is measured from +z: +x gives 90, and -x, after the flip below, gives 270, so
		// results span 0 to 360.
		float angle = Mathf.Acos(dot) * Mathf.Rad2Deg;
		
		if ( dir.x < 0.0f ) {
			angle = 360.0f-angle;	       
		}
		
		return angle;
	}
	
	// Getting the right of forward angle Y
	public static Vector3 XYAngleFromDirection(Vector3 dir)
	{
		dir.Normalize();
		
		Vector3 horizDir = new Vector3(dir.x, 0.0f, dir.z);
		horizDir.Normalize();
		
		
		float dot = Vector3.Dot(dir, horizDir);
		dot = Mathf.Clamp(dot, -1.0f, 1.0f);
		float yAngle = Mathf.Acos(dot) * Mathf.Rad2Deg;
		
		// Pitch below the horizontal stays as is, so 45 degrees down gives 45, while 45 degrees up
		// becomes 315.
		if ( dir.y > 0.0f ) {
			yAngle = 360.0f-yAngle;	       
		}
		
		dot = Vector3.Dot(horizDir, Vector3.forward);
		dot = Mathf.Clamp(dot, -1.0f, 1.0f);
		
		float xAngle = Mathf.Acos(dot) * Mathf.Rad2Deg;
		
		if ( dir.x < 0.0f ) {
			xAngle = 360.0f-xAngle;	       
		}	
		
		Vector3 result = new Vector3(xAngle, yAngle, 0.0f);
		return result;
	}
	
	public static void FixAngle(float lhs, ref float rhs) {
		
		// Shifts rhs by one turn when the two differ by more than half a turn: lhs 350 with rhs 10
		// makes rhs 370, so a blend between them covers 20 degrees, not 340.
		if( Mathf.Abs(lhs-rhs) > 180.0f ){
			if( lhs > rhs ) {
				rhs = 360.0f + rhs;
			} else {
				rhs = rhs - 360.0f;
			}
		}
	}
}

using UnityEngine;

public class LevelInfo : MonoBehaviour
{
	public static LevelInfo singleton;
	
    public float completionTime = 60.0f;
    public Material skybox;
    
    // Used in camera transition after level is complete.
    public float levelRadius = 50.0f;
    
    // Flyin gamma adjust, new values 1.0-4.0
	public float flyinGamma = 2.0f;
	
	// Flyin ball rotation in radians
	public float flyinRotation = 3.0f;
    public AnimationClip flyinAnimation;
    
    // Pickup animation middle steps height
    public float heightDiff = 0.15f;
    
    // Quality levels
    public Level.World world;
    
    LevelInfo()
    {
    	// Set in the constructor, so the most recently created LevelInfo wins, including ones
    	// Unity creates in the editor.
    	singleton = this;
    }
    
    // Displays the level radius gizmos
    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, levelRadius);
    }
}

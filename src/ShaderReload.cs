/*
 * Calls Shader.ClearAll and logs a line every frame while the r key is held.
 */
using UnityEngine;

public class ShaderReload : MonoBehaviour {

    public float asdf = 1.0f;

    public void Update () {
    
        if (Input.GetKey("r"))
        {
            Debug.Log("afsd");
            Shader.ClearAll();
        }
    }
}

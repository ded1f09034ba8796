/*
 * Shows one help string at a time as a text mesh and fades it in and out. ShowHelp takes a string
 * only when none is showing, RemoveHelp clears only the string it is given, and both just
 * re-enable the component; Update then moves the alpha toward the target and disables itself once
 * it arrives. The parent's camera is switched off while the text is fully faded out.
 */
using UnityEngine;

public class HelpRenderer : MonoBehaviour
{
    private const float kFadeSpeed = 1f;
    private const float kFadedInAlpha = 0.75f;

    private float m_Alpha;
    public static HelpRenderer singleton;
    private string m_Help = "";

    private HelpRenderer()
    {
        singleton = this;
    }

    public bool IsShowingHelp(string help)
    {
        return this.m_Help == help;
    }

    private void Awake()
    {
        // Works on a copy of the material, so setting the text color below doesn't touch the
        // shared material.
        renderer.material = (Material)Instantiate(renderer.material);
    }

    public void ShowHelp(string help)
    {
        // A second help arriving while one is shown is ignored, not queued.
        if (this.m_Help == "")
        {
            this.m_Help = help;
            TextMesh textMesh = GetComponent(typeof(TextMesh)) as TextMesh;
            textMesh.text = this.m_Help;
            enabled = true;
        }
    }

    public void RemoveHelp(string help)
    {
        // A caller whose text was never shown can't clear someone else's.
        if (this.m_Help == help)
        {
            this.m_Help = "";
            enabled = true;
        }
    }

    private void Update()
    {
        float targetAlpha = 0f;
        if (this.m_Help != "")
        {
            targetAlpha = kFadedInAlpha;
        }
        if (this.m_Alpha < targetAlpha)
        {
            // At 1 per second, fading from 0 to 0.75 takes 0.75 s.
            this.m_Alpha += Time.deltaTime * kFadeSpeed;
        }
        else
        {
            this.m_Alpha -= Time.deltaTime * kFadeSpeed;
        }
        this.m_Alpha = Mathf.Clamp(this.m_Alpha, 0f, kFadedInAlpha);
        // Exact comparison works because the clamp lands exactly on 0 or 0.75 when the fade
        // overshoots; then Update stops until the next show or remove.
        if (targetAlpha == this.m_Alpha)
        {
            enabled = false;
        }
        // The camera rendering the help stays off whenever nothing is visible.
        transform.parent.camera.enabled = this.m_Alpha != 0f;
        renderer.material.SetColor("_TextColor", new Color(0f, 0f, 0f, this.m_Alpha));
    }
}

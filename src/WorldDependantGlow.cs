/*
 * Copies one of six sets of glow settings into an FXGlow, picking the set from the world that
 * MapInfo.GetWorldForGlowHack reports. Awake does this once, for the FXGlow on the same object, so
 * the settings are fixed when the component wakes; a world outside the six cases leaves the FXGlow
 * as it was. Each set is seven inspector values, grouped by prefix, and the public Apply maps
 * prefixes to worlds in its switch. The private overload only copies the seven values across.
 */
using UnityEngine;

public class WorldDependantGlow : MonoBehaviour
{
    /// <summary>
    /// Seven fields per world, in the same order for each prefix; nm is used for newmexico, mz for
    /// montezuma, mo for themonster, uw for underwater, sp for screampark and an for ancient.
    /// </summary>
    public float nmAlphaScale;
    public float nmThreshold;
    public float nmSize;
    public float nmStrength;
    public float nmFalloff;
    public float nmGlareBrightness;
    public float nmSourceBrightness;
    public float mzAlphaScale;
    public float mzThreshold;
    public float mzSize;
    public float mzStrength;
    public float mzFalloff;
    public float mzGlareBrightness;
    public float mzSourceBrightness;
    public float moAlphaScale;
    public float moThreshold;
    public float moSize;
    public float moStrength;
    public float moFalloff;
    public float moGlareBrightness;
    public float moSourceBrightness;
    public float uwAlphaScale;
    public float uwThreshold;
    public float uwSize;
    public float uwStrength;
    public float uwFalloff;
    public float uwGlareBrightness;
    public float uwSourceBrightness;
    public float spAlphaScale;
    public float spThreshold;
    public float spSize;
    public float spStrength;
    public float spFalloff;
    public float spGlareBrightness;
    public float spSourceBrightness;
    public float anAlphaScale;
    public float anThreshold;
    public float anSize;
    public float anStrength;
    public float anFalloff;
    public float anGlareBrightness;
    public float anSourceBrightness;

    public void Update()
    {
    }

    /// <summary>
    /// Public so the settings can be applied again to any FXGlow, not just the one found in Awake.
    /// </summary>
    public void Apply(FXGlow glow)
    {
        // No default case: for any other world no field of the glow is written.
        switch (MapInfo.GetWorldForGlowHack())
        {
            case Level.World.newmexico:
                this.Apply(glow, this.nmAlphaScale, this.nmThreshold, this.nmSize, this.nmStrength, this.nmFalloff, this.nmGlareBrightness, this.nmSourceBrightness);
                break;

            case Level.World.montezuma:
                this.Apply(glow, this.mzAlphaScale, this.mzThreshold, this.mzSize, this.mzStrength, this.mzFalloff, this.mzGlareBrightness, this.mzSourceBrightness);
                break;

            case Level.World.themonster:
                this.Apply(glow, this.moAlphaScale, this.moThreshold, this.moSize, this.moStrength, this.moFalloff, this.moGlareBrightness, this.moSourceBrightness);
                break;

            case Level.World.underwater:
                this.Apply(glow, this.uwAlphaScale, this.uwThreshold, this.uwSize, this.uwStrength, this.uwFalloff, this.uwGlareBrightness, this.uwSourceBrightness);
                break;

            case Level.World.screampark:
                this.Apply(glow, this.spAlphaScale, this.spThreshold, this.spSize, this.spStrength, this.spFalloff, this.spGlareBrightness, this.spSourceBrightness);
                break;

            case Level.World.ancient:
                this.Apply(glow, this.anAlphaScale, this.anThreshold, this.anSize, this.anStrength, this.anFalloff, this.anGlareBrightness, this.anSourceBrightness);
                break;
        }
    }

    /// <summary>
    /// Uses the FXGlow on this object; without one the cast yields null and the private Apply would
    /// fail on its first assignment.
    /// </summary>
    public void Awake()
    {
        this.Apply(GetComponent(typeof(FXGlow)) as FXGlow);
    }

    /// <summary>
    /// Copies the values one to one, without checks or scaling, so the glow takes exactly what was
    /// set in the inspector.
    /// </summary>
    private void Apply(FXGlow glow, float alphaScale, float threshold, float size, float strength, float falloff, float glareBrightness, float sourceBrightness)
    {
        glow.m_AlphaScale = alphaScale;
        glow.m_Threshold = threshold;
        glow.m_Size = size;
        glow.m_Strength = strength;
        glow.m_Falloff = falloff;
        glow.m_GlareBrightness = glareBrightness;
        glow.m_SourceBrightness = sourceBrightness;
    }
}

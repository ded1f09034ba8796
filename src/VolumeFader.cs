/*
 * Starts its audio silent on the first Update and raises the volume linearly to its original level
 * over m_FadeTime seconds, then disables itself.
 */
using UnityEngine;

public class VolumeFader : MonoBehaviour
{
    private float m_OrigVolume;
    public float m_FadeTime = 1f;
    private float m_StartTime = -1f;

    private void Awake()
    {
        this.m_OrigVolume = audio.volume;
        audio.volume = 0f;
    }

    private void Update()
    {
        if (this.m_StartTime < 0f)
        {
            this.m_StartTime = Time.time;
            audio.Play();
        }
        // Fade time 2 and original volume 0.8 give 0.4 after 1 s; a fade time of 0 yields NaN or
        // infinity, which fails the next test, so full volume is set at once.
        float fraction = (Time.time - this.m_StartTime) / this.m_FadeTime;
        if (fraction < 1f)
        {
            audio.volume = fraction * this.m_OrigVolume;
        }
        else
        {
            audio.volume = this.m_OrigVolume;
            enabled = false;
        }
    }
}

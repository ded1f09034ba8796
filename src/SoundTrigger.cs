/*
 * Plays its audio when triggered and then repeats it on a fixed beat grid of m_Beat seconds,
 * shifted by m_BeatOffset. The component starts disabled; it reacts only to the DoActivateTrigger
 * message.
 */
using UnityEngine;

public class SoundTrigger : MonoBehaviour
{
    public float m_Beat = 10f;
    public float m_BeatOffset = 1f;

    private void Reset()
    {
        enabled = false;
        if ((audio != null) && (audio.clip != null))
        {
            this.m_Beat = audio.clip.length;
        }
    }

    private void DoActivateTrigger()
    {
        this.PlaySound();
        float time = Time.time;
        float nextBeat = time + this.m_Beat;
        // Rounds time + beat up to the next point offset + k·beat. Beat 10, offset 1, time 23:
        // nextBeat 33, ceil(32 / 10) = 4, beatTime 41, so repeats start 18 s later and then every
        // 10 s.
        float beatTime = (Mathf.Ceil((nextBeat - this.m_BeatOffset) / this.m_Beat) * this.m_Beat) + this.m_BeatOffset;
        InvokeRepeating("PlaySound", beatTime - time, this.m_Beat);
    }

    private void PlaySound()
    {
        audio.Play();
    }
}

/*
 * Plays the game's music on one persistent audio source, fading its volume toward a target. Awake
 * queues the intro clip to start after 3.5 s; StartWorld swaps in the world's clip, and FallOut,
 * GetReady and GameOver move the target, with Update stepping the volume each frame and disabling
 * itself on arrival. m_MusicVolume is the player's chosen level and m_TargetVolume where the fade
 * is heading; SetVolume sets both.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
    public AudioClip m_DefaultMainMusic;
    public AudioClip m_IntroMusic;
    public AudioClip m_GameOverMusic;
    public AudioClip m_UnderwaterMusic;
    public AudioClip m_NewMexicoMusic;
    public AudioClip m_ScreamparkMusic;
    public AudioClip m_TheMonsterMusic;
    public AudioClip m_MontezumaMusic;
    public AudioClip m_AncientMusic;
    public static MusicPlayer singleton;
    public float m_MusicVolume = 1f;
    private float m_TargetVolume = 1f;

    private MusicPlayer()
    {
        singleton = this;
    }

    public void SetVolume(float volume)
    {
        this.m_TargetVolume = volume;
        this.m_MusicVolume = volume;
        // Time.deltaTime shrinks with the time scale, so near a pause Update would barely move the
        // volume; it is applied at once instead.
        if (Time.timeScale < 0.4f)
        {
            audio.volume = this.m_MusicVolume;
        }
        enabled = true;
    }

    public void FallOut()
    {
        this.m_TargetVolume = 0f;
        enabled = true;
    }

    public void GetReady()
    {
        this.m_TargetVolume = this.m_MusicVolume;
        enabled = true;
    }

    public void GameOver()
    {
        this.m_TargetVolume = this.m_MusicVolume;
        audio.clip = this.m_GameOverMusic;
        audio.Play();
        enabled = true;
    }

    /// <summary>
    /// Returns null for worlds without a case here; StartWorld then uses the default clip.
    /// </summary>
    public AudioClip GetMusic(Level.World world)
    {
        switch (world)
        {
            case Level.World.underwater:
                return this.m_UnderwaterMusic;

            case Level.World.newmexico:
                return this.m_NewMexicoMusic;

            case Level.World.screampark:
                return this.m_ScreamparkMusic;

            case Level.World.themonster:
                return this.m_TheMonsterMusic;

            case Level.World.montezuma:
                return this.m_MontezumaMusic;

            case Level.World.ancient:
                return this.m_AncientMusic;
        }
        return null;
    }

    public void StartWorld(Level.World world)
    {
        // Falls back to the default as well when the world's clip field is left unassigned.
        AudioClip worldMusic = this.m_DefaultMainMusic;
        if (this.GetMusic(world) != null)
        {
            worldMusic = this.GetMusic(world);
        }
        // Restarts playback only when the clip changes, so levels of the same world keep the music
        // running without a jump.
        if ((audio != null) && (audio.clip != worldMusic))
        {
            audio.clip = worldMusic;
            audio.Play();
        }
        enabled = false;
        enabled = true;
    }

    private void Awake()
    {
        this.m_TargetVolume = this.m_MusicVolume;
        audio.clip = this.m_IntroMusic;
        // Keeps the object across scene loads, so the scheduled start and the current track
        // survive level changes.
        Invoke("StartPlay", 3.5f);
        DontDestroyOnLoad(this);
    }

    private void StartPlay()
    {
        // The music ignores the listener's master volume, so only the volumes set here affect it.
        audio.ignoreListenerVolume = true;
        audio.Play();
    }

    private void Update()
    {
        float volume = audio.volume;
        float step = Time.deltaTime;
        // Fades down 2.5 times faster than up: from 1 to 0 takes 0.4 s, from 0 to 1 takes 1 s.
        if (volume > this.m_TargetVolume)
        {
            volume -= step * 2.5f;
            if (volume < this.m_TargetVolume)
            {
                enabled = false;
                volume = this.m_TargetVolume;
            }
        }
        else
        {
            // When already at the target this branch overshoots by one step, is snapped back and
            // disables the component.
            volume += step;
            if (volume > this.m_TargetVolume)
            {
                enabled = false;
                volume = this.m_TargetVolume;
            }
        }
        audio.volume = volume;
    }
}

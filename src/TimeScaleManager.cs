/*
 * Drives Time.timeScale toward a goal each physics step: the base goal comes from the difficulty
 * table, slow-motion pickups lower it for a while, and hardcore mode multiplies every goal set
 * through SetGoal by 1.3. Pausing forces the scale to 0 without losing the current value. The
 * difficulty index is read from PlayerPrefs in Awake and must stay within m_Difficulties.
 */
using UnityEngine;

public class TimeScaleManager : MonoBehaviour
{
    public float kSlowDownScale = 0.7f;

    private float m_TimeScale = 1f;
    private float m_CurrentLength = 1f;
    public int m_Difficulty = 1;
    /// <summary>
    /// Indexed by m_Difficulty, so only 0, 1 and 2 are valid; 1 gives normal speed.
    /// </summary>
    public float[] m_Difficulties = { .8f, .9f, 1f };
    private float m_HardcoreSpeed = 1.3f;

    private bool m_Paused = false;
    private float m_TimeScaleGoal;
    private bool m_Hardcore;

    public static TimeScaleManager singleton;

    private TimeScaleManager()
    {
        singleton = this;
    }

    private void Reset()
    {
        enabled = false;
    }

    private void Awake()
    {
        // Defaults to 1 when no difficulty was saved.
        m_Difficulty = PlayerPrefs.GetInt("DIFFICULTY", 1);
        if (MyApplication.isPlayer && PlayerState.singleton.playmode == PlayMode.hardcore)
        {
            SetHardcore(true);
        }
        else
        {
            ResetToDifficultyBase(m_Difficulty);
        }
    }

    public void SetHardcore(bool state)
    {
        m_Hardcore = state;
        if (state)
            m_TimeScaleGoal = m_HardcoreSpeed;
    }

    private void SetGoal(float goal)
    {
        // In hardcore the slow-motion goal of 0.7 becomes 0.7 × 1.3 = 0.91.
        m_TimeScaleGoal = goal * (!m_Hardcore ? 1 : m_HardcoreSpeed);
    }

    public void ResetToDifficultyBase(int i)
    {
        m_Difficulty = i;
        if (!m_Hardcore)
        {
            // In hardcore only the index is stored; the goal is left unchanged.
            m_TimeScaleGoal = m_Difficulties[m_Difficulty];
        }
    }

    public void PickedupSlowmo(float length)
    {
        // The length also sets the fade speed used in FixedUpdate.
        SetGoal(kSlowDownScale);
        this.m_CurrentLength = length;
        enabled = true;
        // Restarting the timer means a second pickup extends slow motion instead of ending it
        // early.
        CancelInvoke("FadeBackToMasterTimeScale");
        Invoke("FadeBackToMasterTimeScale", length);
    }

    private void FixedUpdate()
    {
        // Fraction of the gap closed per step: length 3 and a 0.02 s step give 0.36; Lerp clamps
        // above 1, so long lengths jump straight to the goal.
        float t = 6f * m_CurrentLength * Time.deltaTime;
        m_TimeScale = Mathf.Lerp(m_TimeScale, m_TimeScaleGoal, t);
        // Snaps when the remaining gap is below float.Epsilon, so the value settles on the goal
        // exactly.
        if (Mathf.Abs(m_TimeScale - m_TimeScaleGoal) < float.Epsilon)
        {
            m_TimeScale = m_TimeScaleGoal;
        }
        if (m_Paused)
        {
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = m_TimeScale;
        }
    }

    private void FadeBackToMasterTimeScale()
    {
        ResetToDifficultyBase(m_Difficulty);
        enabled = true;
    }

    private void StartPlay()
    {
        FadeBackToMasterTimeScale();
    }

    private void StopPlay()
    {
        FadeBackToMasterTimeScale();
    }

    public void SetMasterTimeScale(float masterTimeScale)
    {
        SetGoal(masterTimeScale);
        // Sets the scale immediately, skipping the fade.
        m_TimeScale = m_TimeScaleGoal;
        this.enabled = true;
    }

    public void SwitchToBaseTimeScale()
    {
        ResetToDifficultyBase(m_Difficulty);
        m_TimeScale = m_TimeScaleGoal;
        this.enabled = true;
    }

    public void PausePlay(bool pause)
    {
        m_Paused = pause;
        // Pauses audio with time and applies the scale at once, without waiting for the next
        // physics step.
        AudioListener.pause = pause;
        if (m_Paused)
        {
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = m_TimeScale;
        }
    }
}

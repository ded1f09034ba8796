/*
 * Shows this trigger's help text on the shared HelpRenderer while the player is inside, then
 * removes it after leaving, but no sooner than three seconds after entering. The text is
 * upper-cased on both show and remove, so the renderer's string match holds.
 */
using System;
using UnityEngine;

public class Help : EnterExitTrigger
{
    private const float kMinimumStayTime = 3f;

    public string m_Help = "ENTER HELPSTRING";
    private float m_EnterTime = -1f;

    public override void EnterTrigger()
    {
        // Cancels every pending invoke, so a removal scheduled by an earlier exit can't hide the
        // text just shown.
        CancelInvoke();
        HelpRenderer.singleton.ShowHelp(this.m_Help.ToUpper());
        this.m_EnterTime = Time.time;
    }

    public override void ExitTrigger()
    {
        CancelInvoke("RemoveHelp");
        // Delay is whatever remains of the three seconds since entry: entered at 10 s and left at
        // 11 s gives 10 - 11 + 3 = 2 s, so the text goes at 13 s.
        Invoke("RemoveHelp", this.m_EnterTime - Time.time + kMinimumStayTime);
    }

    private void RemoveHelp()
    {
        // The renderer may be gone by the time the delayed call runs.
        if (HelpRenderer.singleton != null)
        {
            HelpRenderer.singleton.RemoveHelp(this.m_Help.ToUpper());
        }
    }
}

/*
 * Drives a chapter menu entry that can take focus from the mouse or from keys and tilt axes. Enter
 * drops focus from every other entry and turns on the gradient of the first child, while Exit
 * turns it off and restores m_Color. While focused, Update sends a confirm input to MouseClick or
 * moves focus to the linked up, down or sideways entry. A shared timestamp keeps moves at least
 * 0.15 seconds apart for all entries.
 */
using UnityEngine;

public class ChapterItem : MouseClickable
{
	public GameObject up;
	public GameObject down;
	public GameObject sideways;
	private bool hasFocus;
	public Color m_Color;
		
	/// <summary>
	/// Static, so a move made by any entry starts the cooldown for every entry; Awake sets it back
	/// to zero.
	/// </summary>
	static float s_LastTime = 0.0f;
	
	public void Awake ()
	{
		s_LastTime = 0.0f;
	}

	
	public void Enter ()
	{
			// Calling Exit on every other entry leaves only this one focused and highlighted.
			ChapterItem[] items = (ChapterItem[])Object.FindObjectsOfType (typeof(ChapterItem));
			foreach (ChapterItem i in items) {
					if (i != this)
							i.Exit ();
			}
			hasFocus = true;
		
			GradientMaterialColor gmt = transform.GetChild (0).GetComponent (typeof(GradientMaterialColor)) as GradientMaterialColor;
			gmt.enabled = true;
		
			base.MouseEnter ();
	}
	
	public override void MouseEnter ()
	{
			Enter ();
	}
	
	public void Exit ()
	{
			hasFocus = false;
			GradientMaterialColor gmt = transform.GetChild (0).GetComponent (typeof(GradientMaterialColor)) as GradientMaterialColor;
			gmt.enabled = false;
			// The gradient is switched off first, and then the plain colour is written back so no
			// gradient tint stays behind.
			transform.GetChild (0).renderer.material.SetColor ("_Color", m_Color);
		
			base.MouseExit ();
	}

	
	public override void MouseExit ()
	{
			Exit ();
	}
	
	override public void Update ()
	{
			// For example, after a move at t = 2.0, input is ignored until t = 2.15.
			if (!hasFocus || Time.time < s_LastTime + 0.15f)
					return;
		
			float yT = Input.GetAxis ("VerticalTilt");
			float xT = Input.GetAxis ("HorizontalTilt");
			float stateUp = Input.GetAxis ("StateUp");
			
		bool down_move = (yT < -0.1f || Input.GetKeyDown ("down"));
		bool up_move = (yT > 0.1f || Input.GetKeyDown ("up"));
		bool xmove = (Mathf.Abs(xT) > 0.1f || Input.GetKeyDown("left") || Input.GetKeyDown("right"));
		
		if (stateUp > 0.1f || Input.GetKey("enter") || Input.GetKey("return"))
			{
				MouseClick();
				return;
			}
			


		if (xmove && sideways != null) {
			s_LastTime = Time.time;
			// Clearing input for the frame stops the entry that gains focus from reading the same
			// key or tilt again.
			Input.ResetInputAxes ();
			ChapterItem li = sideways.GetComponent (typeof(ChapterItem)) as ChapterItem;
			// Sideways moves do not skip inactive entries; focus stays, but the cooldown has
			// already begun.
			if (!li.gameObject.active)
									return;

			li.Enter ();
			Exit ();
				} else if (down_move && down != null) {
			Input.ResetInputAxes ();
			s_LastTime = Time.time;
			ChapterItem li = down.GetComponent (typeof(ChapterItem)) as ChapterItem;
			// Follows the down links past inactive entries. If the chain ends on an inactive
			// entry, focus does not move.
			while (!li.gameObject.active && li.down != null)
				li = li.down.GetComponent (typeof(ChapterItem)) as ChapterItem;
			if (!li.gameObject.active)
					return;
			li.Enter ();
			Exit ();
				} else if (up_move && up != null) {
			Input.ResetInputAxes ();
			s_LastTime = Time.time;
			ChapterItem li = up.GetComponent (typeof(ChapterItem)) as ChapterItem;
			while (!li.gameObject.active && li.up != null)
					li = li.up.GetComponent (typeof(ChapterItem)) as ChapterItem;
			if (!li.gameObject.active)
				return;
			li.Enter ();
			Exit ();
				} else
					base.Update ();
	}
}

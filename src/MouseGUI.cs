/*
 * Turns Unity's mouse callbacks into virtual hooks for subclasses, and tracks whether the pointer
 * is over the object.
 */
using UnityEngine;


public class MouseGUI : MonoBehaviour
{
		const int kGUILayer = 8;
		bool m_MouseWasOver;
		bool m_ButtonDownOnEnter;
		bool m_ButtonDownWhileInside;
		
		public Camera theCamera;
		
		public virtual void MouseOver ()
		{
				
		}


	
		public virtual void MouseEnter ()
		{
				
		}

	
		public virtual void MouseExit ()
		{
		
		}

	
		public virtual void MouseOverPressed ()
		{
		
		}

	
		public virtual void MouseOverUnpressed ()
		{
		
		}

	
		public virtual void MouseClick ()
		{
	
		}

	
		/// <summary>
		/// Fires when the button is released, so a click counts on release over the object.
		/// </summary>
		void OnMouseUp ()
		{
				// OnMouseExit clears the flag, so a release after the pointer has left does not
				// count as a click.
				if (m_MouseWasOver)
						MouseClick ();
		}
	
		void OnMouseEnter ()
		{
				m_MouseWasOver = true;
				MouseEnter ();
		}

		void OnMouseExit ()
		{
				m_MouseWasOver = false;
				MouseExit ();
		}

		void OnMouseOver ()
		{
				MouseOver ();
				// Each frame the pointer is over the object, one hook runs, chosen by whether the
				// left button is held.
				if (Input.GetMouseButton (0)) {
						MouseOverPressed ();
				} else {
						MouseOverUnpressed ();
				}
		}
	
	
		
	
		/// <summary>
		/// Empty, so subclasses can override it and fall back to base.Update.
		/// </summary>
		public virtual void Update ()
		{

		}
}

/*
 * Sends a click to target through SendMessage, using the action name and one stored value picked
 * by type; enter and exit do nothing here.
 */
using System;
using UnityEngine;


public class MouseClickable : MouseGUI
{
		public enum Type
		{
				Int = 0,
				Float = 2,
				String = 1,
		}
		
		public GameObject target;
		public string action = "Clicked";
		public Type type;
		public string m_String;
		public int m_Int;
		public float m_Float;

		public override void MouseEnter ()
		{
		
		}
	
		public override void MouseExit ()
		{
	
		}
		
		public override void MouseClick ()
		{
				// The switch matches enum names, not their numeric order; any other value sends
				// nothing.
				switch (type) {
				case Type.Int:
						target.SendMessage (action, m_Int);
						break;
				case Type.String:
						target.SendMessage (action, m_String);
						break;
				case Type.Float:
						target.SendMessage (action, m_Float);
						break;
				}
		}

}

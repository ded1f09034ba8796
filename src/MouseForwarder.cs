/*
 * Passes mouse enter, exit and click events unchanged to the menu item in target.
 */
using UnityEngine;

public class MouseForwarder : MouseGUI {
	public MenuController.MenuItem target;
#region MousyGUI
	public override void MouseEnter() {
		target.MouseEnter();
	}

	public override void MouseExit() {
		target.MouseExit();
	}

	public override void MouseClick() {
		target.MouseClick();
	}
#endregion
}

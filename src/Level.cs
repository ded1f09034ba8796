/*
 * Holds one level's data: title, chapter, world, visibility state, number, and two integer
 * positions.
 */
using UnityEngine;

public class Level {
	public enum World {
		newmexico,
		ancient,
		montezuma,
		underwater,
		screampark,
		themonster
	}
	
	public enum State {
		invisible,
		selectable,
		inaccessible
	}
	
	public string title;
	public int chapter;
	public World world;
	public State state;
	
	public int number;
	
	public int index;
	public int linePtr;
}

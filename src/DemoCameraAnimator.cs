/*
 * Holds ten inspector-assigned Animation references; its Update is empty, so the component only
 * stores them.
 */
using UnityEngine;

public class DemoCameraAnimator : MonoBehaviour {
	public Animation a0;
	public Animation a1;
	public Animation a2;
	public Animation a3;
	public Animation a4;
	public Animation a5;
	public Animation a6;
	public Animation a7;
	public Animation a8;
	public Animation a9;
	private void Update () {
	}
}

/*
 * Drives the central HUD message in this object's TextMesh. Each handler sets text and plays
 * maintext_in, maintext_oneshot, maintext_out or levelstart in. StartPlay and FadeOut both slide
 * the text out.
 */
using UnityEngine;

public class HUDStateText : MonoBehaviour {

	private void PlayTextAnimation(string text) {
	    // The oneshot clip shows the text and removes it again, unlike InsertText, which leaves it
	    // until RemoveText.
	    animation.Play("maintext_oneshot");
	    TextMesh tm = GetComponent (typeof(TextMesh)) as TextMesh;
	    tm.text = text;
	}

	private void RemoveText() {
	  	animation.Play("maintext_out");
	}

	private void InsertText(string text) {
	   	TextMesh tm = GetComponent (typeof(TextMesh)) as TextMesh;
	  	tm.text = text;
	  	animation.Play("maintext_in");
	}

	private void GetReady() {
	 	InsertText("GET READY!");
	  	// After 1.7 s, Go swaps the text to GO ! without replaying the in animation.
	  	Invoke("Go", 1.7f);
	}

	private void ExtraLife() {
	    PlayTextAnimation("Extra Life!");
	}

	private void Go() {
	  	TextMesh tm = GetComponent (typeof(TextMesh)) as TextMesh;
	  	tm.text = "GO !";
	}

	private void TimeOut() {
	  	InsertText("TIME OUT");
	}

	private void FallOut() {
	  	InsertText("FALL OUT");
	}

	private void LevelStart (string text)
	{
	  	TextMesh tm = GetComponent (typeof(TextMesh)) as TextMesh;
	  	tm.text = text;
	  	animation.Play("levelstart in");
	}

	private void StartPlay()
	{
	  	RemoveText();
	}

	private void FadeOut()
	{
	  	RemoveText();
	}
}

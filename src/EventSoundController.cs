/*
 * Plays voice clips through this object's AudioSource in response to event messages such as
 * GetReady, LevelComplete, FallOut and TimeOut. Awake copies the three get-ready and three
 * level-complete clips into arrays so PlayRandom can pick one of each set.
 */
using System;
using UnityEngine;

public class EventSoundController : MonoBehaviour
{

	public AudioClip getReady1, getReady2, getReady3;
	public AudioClip levelComplete1, levelComplete2, levelComplete3;
	public AudioClip fallOut, timeOut;
	public AudioClip hurryUp;
	public AudioClip extraLife;

	AudioClip[] getReadys = new AudioClip[3]; 
	AudioClip[] levelCompletes = new AudioClip[3];

	void Awake ()
	{
		getReadys[0] = getReady1;
		getReadys[1] = getReady2;
		getReadys[2] = getReady3;
		levelCompletes[0] = levelComplete1;
		levelCompletes[1] = levelComplete2;
		levelCompletes[2] = levelComplete3;
	}
	void PlayRandom (AudioClip[] clips)
	{
		// The integer overload excludes the upper bound, so the index runs from 0 to Length - 1.
		int clip = UnityEngine.Random.RandomRange (0, clips.Length);
		audio.PlayOneShot (clips[clip]);
	}

	void GetReady ()
	{
		PlayRandom (getReadys);
	}

	void LevelComplete ()
	{
		PlayRandom (levelCompletes);
	}

	void FallOut ()
	{
		audio.PlayOneShot (fallOut);
	}

	void TimeOut ()
	{
		audio.PlayOneShot (timeOut);
	}

	void HurryUp ()
	{
		if (hurryUp != null)
		{
			audio.PlayOneShot (hurryUp);
		}
	}

	void ExtraLife ()
	{
		if (extraLife != null)
		{
			audio.PlayOneShot (extraLife);
		}
	}
}

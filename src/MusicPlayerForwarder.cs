/*
 * Passes FallOut, GetReady and GameOver, received by name, on to the music player singleton, doing
 * nothing when none exists.
 */
using UnityEngine;

public class MusicPlayerForwarder : MonoBehaviour
{
    private void FallOut()
    {
        if (MusicPlayer.singleton != null)
        {
            MusicPlayer.singleton.FallOut();
        }
    }

    private void GetReady()
    {
        if (MusicPlayer.singleton != null)
        {
            MusicPlayer.singleton.GetReady();
        }
    }

    private void GameOver()
    {
        if (MusicPlayer.singleton != null)
        {
            MusicPlayer.singleton.GameOver();
        }
    }
}

/*
 * When signalled, starts the named music through the sound manager, looping and restarting it.
 */
using UnityEngine;

public class PlayMusicOnSignal : MonoBehaviour {

    public string soundName;

    void OnSignal()
    {
        if ( SoundManager.Instance != null )
            SoundManager.Instance.PlayMusic(soundName);
    }
}

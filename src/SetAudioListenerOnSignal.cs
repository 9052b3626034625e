/*
 * When signalled, switches the sound manager's own AudioListener on or off according to
 * useInternalListener.
 */
using UnityEngine;

public class SetAudioListenerOnSignal : MonoBehaviour
{
    public bool useInternalListener = true;

    void OnSignal()
    {
        if (SoundManager.Instance != null)
            SoundManager.Instance.UseManagedAudioListener(useInternalListener);
    }
}

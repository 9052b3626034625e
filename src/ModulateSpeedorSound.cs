/*
 * Ties an engine sound to the player vehicle. Each frame it copies the sound manager's mute flag
 * onto the first child AudioSource, then sets that source's pitch from the engine's speed
 * fraction.
 */
using UnityEngine;

//makes the racing sound roll off and up (pitch) as the player speeds up/slows down
public class ModulateSpeedorSound : MonoBehaviour
{
    private VehicleEngine _engine;
    private AudioSource _source;
    public float minPitch = 1.0f;
    public float maxPitch = 5.0f;

    void Start()
    {
        _engine = VehicleEngine.Instance;
        _source = GetComponentInChildren<AudioSource>();
    }

    void Update()
    {
        //ensure sync with sound man
        if (_source != null && SoundManager.Instance != null)
        {
            if (_source.mute != SoundManager.Instance.Mute)
                _source.mute = SoundManager.Instance.Mute;
        }

        if (_engine != null && _source != null)
        {
            //setup pitch
            _source.pitch = Mathf.Lerp(minPitch, maxPitch, _engine._pSpeedFraction);
        }
    }
}

/*
 * Accumulates race time while a race runs, starting and stopping with the shared race-started
 * flag, and writes the elapsed whole seconds to the shared in-game data every frame. The
 * constructor makes the most recently built instance the static Instance.
 */
using UnityEngine;

public class GameTimer : MonoBehaviour
{
    public static GameTimer Instance;

    private bool _runTimer;
    private bool _raceStarted;
    private float _time;

    public GameTimer()
    {
        Instance = this;
    }
	
	// Use this for initialization
	void Start ()
    {
        ResetTimer();
	}
	
	// Update is called once per frame
	void Update ()
    {
        if(_raceStarted != GlobalInGameData._pRaceStarted)
        {
            _raceStarted = GlobalInGameData._pRaceStarted;
            _runTimer = _raceStarted;
        }

	    if(_runTimer)
        {
            _time += Time.deltaTime;
        }

        GlobalInGameData._pRaceTime = Mathf.Floor(_time);
	}

    public void StopTimer()
    {
        _runTimer = false;
    }

    public void StartTimer()
    {
        _runTimer = true;
    }

    public void ResetTimer()
    {
        _time = 0;
    }
}

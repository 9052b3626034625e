using UnityEngine;
using System.Collections;

/// <summary>
/// DuelController is the component which handles results screens, changing levels, etc.
/// It is constructed from the DuelControllerSpawner, which is a child of the finish line after the reveal effect.
/// </summary>
public class DuelController : MonoBehaviour {
	
	/// <summary>
	/// Seconds after the player has entered before the cutscene can be skipped
	/// </summary>
	private const float _cSkipDelay = 2.5f;
	
	/// <summary>
	/// Cutscene prefabs to play if we won the race (selects at random). All these prefabs should have a CutsceneHandler hooked up.
	/// </summary>
	public GameObject[] _winCutscenePrefabs = null;
	
	/// <summary>
	/// Cutscene prefabs to play if we lost the race (selects at random). All these prefabs should have a CutsceneHandler hooked up.
	/// </summary>
	public GameObject[] _looseCutscenePrefabs = null;
	
	/// <summary>
	/// skipping input is a little strange. We don't want the player to be skipping as they vault over the finish line. 
	/// Here we track whether the button is definitely in an up or a down state, and only accept the skip if the player
	/// presses them when they are in an up state
	/// </summary>
	private bool _waitingForInput = false;
	
	/// <summary>
	/// _playerHasEntered is managed to tell the cutscene to start when the player clicks.
	/// </summary>
	private bool _playerHasEntered = false;
	
	/// <summary>
	/// This stops the DuelController Updating after we have revealed the cutscene
	/// </summary>
	private bool _finished = false;
	
	/// <summary>
	/// the timePassed since the race has finished
	/// </summary>
	private float _raceFinishTime = 0;
	
	/// <summary>
	/// The _timer is used to time a skip delay in the cutscene
	/// </summary>
	private float _timer = 0f;

	/// <summary>
	/// Refrence to cutscene that is currently playing
	/// </summary>
	private GameObject _currentCutSceneInstance;
	
	private void Update()
	{
		if(_finished)
		{
			//don't need to update anything, we just want to reveal the cutscene asap
			return;
		}
		
		if(_playerHasEntered)
		{
			//increment timer if so the cutscene can start skipable
			_timer += Time.deltaTime;
		}
		
		//only start accepting inputs to skip the cutscene when the timer has expired the delay
		if(_timer >= _cSkipDelay)
		{
			//if the input is being held 
			if(_waitingForInput && Input.anyKey)
			{
				//if we have a cutscene instance
				if( _currentCutSceneInstance != null )
				{
					//pass things will handle the end of the cutscene and fault screen as with OnCutSceneComplete
					OnCutSceneComplete();
				}
			}
		}
		
		//if anything's being held down set waiting for input to false
		_waitingForInput = !Input.anyKey;
	
	}
	
	private void OnPlayerEnter()
	{
		//if the player has already come through return
		if(_playerHasEntered)
		{
			return;
		}
		_playerHasEntered = true;
		_timer = 0f;
		//turn off the vehicle and store the _raceFinishTime
		VehicleEngine.Instance.gameObject.SetActive(false);
		_raceFinishTime = GlobalInGameData._pRaceTime;	//LITV-213
		GlobalInGameData._pRaceStarted = false;	//	LITV-213
		//did we win the race?
		bool iWon = WeWonTheRace();
		if(iWon)
		{
			if(Facades<StatisticsFacade>.Instance != null)
			{
				Facades<StatisticsFacade>.Instance.modifyStat("game", "racesWon", 1);
			}
			StartCutscene(_winCutscenePrefabs[Random.Range(0, _winCutscenePrefabs.Length)]);
		}
		else
		{
			StartCutscene(_looseCutscenePrefabs[Random.Range(0, _looseCutscenePrefabs.Length)]);
		}
		
		if( SoundManager.Instance != null )
		{
			SoundManager.Instance.UseManagedAudioListener(true);	//clash to sound called as the duel button is hit
			SoundManager.Instance.PlayMusic("MusicVeh_EnterArena", false, false);	//start cutscene music
			StartCoroutine(FinalMusic(iWon));
		}
		
		RenderSettings.fogDensity = 0.0f;
	}

	IEnumerator FinalMusic(bool won)
	{
		yield return new WaitForSeconds(12.0f);
		if(won)
		{	
			if(SoundManager.Instance.CurrentMusic != "lavalthelion_02_Race results lose" && SoundManager.Instance.CurrentMusic != "lavalthelion_01_Main menu")
			{
				SoundManager.Instance.PlayMusic("playfultribes_02_Race win", false);
			}
		}
		else
		{	if(SoundManager.Instance.CurrentMusic != "playfultribes_02_Race win" && SoundManager.Instance.CurrentMusic != "lavalthelion_01_Main menu")
			{
				SoundManager.Instance.PlayMusic("lavalthelion_02_Race results lose", false);
			}
		}
		
	}
	
	/// <summary>
	/// WeWonTheRace checks the timePassed against two set race standards to determine if we finished well or not.
	/// </summary>
	/// <returns>
	/// If we finished within the _timeGood time, return true. if not, return false.
	/// </returns>
	private bool WeWonTheRace()
	{
		return _raceFinishTime <= GlobalInGameData._pTimeGood;
	}
	
	/// <summary>
	/// This function starts the revealed race results screen, the next step in the sequence.
	/// depending on whether we have too many stars, the finish screen will change. see RaceFinishedUI.cs
	/// </summary>
	public void OnCutSceneComplete()
	{
		if(_finished)
		{
		/*	We have either already exited from a cutscene or are attempting to close an already closed one this is bad
			so we chould really have an error here! */
			return;
		}
		
		//Destroy this cutscene once it quits to avoid multiple cutscenes firing
		if(_currentCutSceneInstance != null)
		{
			Debug.Log("DuelController: Cutscene [" + _currentCutSceneInstance.name.Replace("(Clone)", string.Empty) + "] finished.");	//LITV-582
			Destroy(_currentCutSceneInstance);
		}
		
		_finished = true; //stops the Update timer from working
		
		Facades<GameDataFacade>.Instance.EndLevel();
	}
	
	/// <summary>
	/// Starts the cutscene and initiates a <see cref="CutsceneHandler"/> instance.
	/// </summary>
	/// <param name='cutScenePrefab'>
	/// Cut scene game array (derived from Unity UnityEngineGameObject type).
	/// </param>
	private void StartCutscene(GameObject cutScenePrefab)
	{
		//Instantiates the cutscene prefab at this controller's position and rotation.
		_currentCutSceneInstance = Instantiate(cutScenePrefab, transform.position, transform.rotation) as GameObject;
		if(_currentCutSceneInstance != null)
		{
			//This is by far the most exciting part of startCutcene - the cutsceneHandler interface allows us to inform DuelController when it's completed
			CutsceneHandler cutsceneHandlerInstance = _currentCutSceneInstance.GetComponent<CutsceneHandler>();
			if(cutsceneHandlerInstance != null)
			{
				cutsceneHandlerInstance.duelController = this;
			}
		}	
		else
		{
			OnCutSceneComplete();
		}
	}
}

/*
 * Shows the tournament selection screen. Each tournament's lock state comes from saved per-route
 * unlock flags, and picking an unlocked tournament stores its index and follows the level-select
 * link. GUI objects are bound when the screen activates; each location change re-reads save data
 * and redraws, while refreshes only redraw. Tournaments are kept in array order, so the element
 * index doubles as the stage number that is compared against the last completed stage. A freshly
 * completed stage has its characters faded from dark gray to white frame by frame, with its race
 * button hidden.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////
//
//	ScreenControllerTournament
//
//	Class that controls the tournament screen.
//	Can trigger transitions to route selection.
//
///////////////////////////////////////////////////////////////////////////////
public class ScreenControllerTournament : ScreenController
{
	//--------------
	// DATA TYPES
	//--------------
	[System.Serializable]
	public class TournamentElements
	{
		public bool _unlocked;
		public GUIEd_Object _lockIcon_Ed;
		public GUIEd_Object _characters_Ed;
		public GUIEd_Object _raceButton_Ed;

		public GUIEd_Object[] _raceUnlockBlocks_Ed = new GUIEd_Object[GlobalDefines._cNumberOfRoutes];

		internal GUIObject _lockIcon;
		internal GUIObject _characters;
		internal GUIObject _raceButton;

		/// <summary>
		/// Per-route flags filled by LookUpInitalData; index k is the k-th route of this
		/// tournament, not a global route number.
		/// </summary>
		internal bool[] _raceUnlocked = new bool[GlobalDefines._cNumberOfRoutes];
		internal GUIObject[] _raceUnlockBlocks = new GUIObject[GlobalDefines._cNumberOfRoutes];
	};

	//--------------
	// MEMBERS
	//--------------
	TournamentElements _TournamentRef = null;
	/// <summary>
	/// Current colour of the fade applied to _TournamentRef; SetGuiElements resets it to 0.1 gray
	/// and OnUpdateInherited raises it.
	/// </summary>
	Color _unLockedTournamentCol = new Color(0.1f , 0.1f , 0.1f , 1.0f);
	
	public TournamentElements[] _tournamentElements;
	int _unlockedTotal = 0;

	//--------------
    // INITIALISATION
    //--------------
    
	protected override void OnInitialiseInherited()
	{
	}
	protected override void OnScreenActivatedInherited()
	{
		FindGuiObjects();
	}
	protected override void OnScreenDeactivatedInherited()
	{
	}
	
	//--------------
	// METHODS
	//--------------
	
	protected override void OnUpdateInherited()
	{
		if(_TournamentRef!= null){
			{
				_TournamentRef._characters.uniformColor = _unLockedTournamentCol;
				
				// Adds 0.01 to each channel per frame, not per second, so starting from 0.1 the
				// fade takes about 90 frames to reach white. Only red is tested because all three
				// channels move together.
				if(_unLockedTournamentCol.r < 1.0f)
				{
					_unLockedTournamentCol.r  += 0.01f;
					_unLockedTournamentCol.g  += 0.01f;
					_unLockedTournamentCol.b  += 0.01f;
				}
			}
		}
	}
	
	protected override void OnLateUpdateInherited()
	{
	}
	
	protected override void OnRefreshInherited()
	{
		SetGuiElements();
	}
	
	//--------------
	// GUI EVENTS (triggered by GUI input)
	//--------------
	
	protected override void OnLocationChangeInherited(string[] info)
	{
		FindUnlockedRoutes();
		LookUpInitalData();
		SetGuiElements();
	}
	
	private void OnButtonPress1()
	{
		GlobalInGameData._pTournamentNum = 0;
		Facades<FlowFacade>.Instance.FollowLink("LevelSelect");
	}
	private void OnButtonPress2()
	{
		// The lock icon is active exactly when the tournament is locked (see SetGuiElements), so
		// it serves as the unlock check; the first tournament's button has no such check.
		if (! _tournamentElements[1]._lockIcon.active)
		{
			GlobalInGameData._pTournamentNum = 1;
			Facades<FlowFacade>.Instance.FollowLink("LevelSelect");
		}
	}
	private void OnButtonPress3()
	{
		if (! _tournamentElements[2]._lockIcon.active)
		{
			GlobalInGameData._pTournamentNum = 2;
			Facades<FlowFacade>.Instance.FollowLink("LevelSelect");
		}
	}
	
	//--------------
    // HELPERS
	//--------------
	
	private void LookUpInitalData()
	{
		if (_gameData == null)
		{
			return;
		}

		// Look up all race data

		// NOTE: assumes _tournamentElements reflect routes correctly from 0 (tutorial is ignored)
		
		int routeOffset = 0;
		foreach (TournamentElements tournament in _tournamentElements)
		{
			for (int k = 0; k < GlobalDefines._cNumberOfRoutes; ++k)
			{
				// Save slots are 1-based and laid out tournament after tournament. With N routes
				// per tournament, tournament t reads slots t*N+1 to t*N+N, e.g. the second
				// tournament with N = 6 reads 7 to 12. A route counts as unlocked only when its
				// stored value is exactly 1.
				_gameData.ManageSavedRouteData(false, GameDataFacade.DATA_PARAM.SAVED_ROUTE_DATA_FIRST, ref GlobalDefines._globalDummyValue, k+1+routeOffset);

				// Is unlocked?
				tournament._raceUnlocked[k] = (((int)GlobalDefines._globalDummyValue.getNumber()) == 1);
			}
	
			// Set main unlock state to the first route's unlock state
			tournament._unlocked = tournament._raceUnlocked[0];

			routeOffset += GlobalDefines._cNumberOfRoutes;
		}
	}
	private void SetGuiElements()
	{
		// stage counts tournaments in array order and is matched against _pCompletedStage; stage 0
		// never triggers the fade.
		int stage = 0;
		foreach (TournamentElements tournament in _tournamentElements)
		{
			if(tournament._lockIcon != null){
				tournament._lockIcon.active = ! tournament._unlocked;
			}
			if (!tournament._unlocked)
			{
				if(tournament._characters!= null){
					Color 	_UnavailableTournamentCol = new Color(0.1f , 0.1f , 0.1f , 1.0f);
					tournament._characters.uniformColor = _UnavailableTournamentCol;
				}
				if(tournament._raceButton!= null ){
					tournament._raceButton.active = false;
				}
			}
			else
			{
				if(stage >0 && tournament._characters != null){
					if(GlobalInGameData._pCompletedStage == stage)
					{
						// Remembered so OnUpdateInherited fades these characters in. The
						// race-button test below mirrors this condition, so this button is not
						// switched back on.
						_TournamentRef = tournament;
						
						_unLockedTournamentCol.r = 0.1f;
						_unLockedTournamentCol.g = 0.1f;
						_unLockedTournamentCol.b = 0.1f;
						_unLockedTournamentCol.a= 1.0f;
						

						tournament._raceButton.active = false;
					}
					else
					{
						tournament._characters.uniformColor = Color.white;						
					}
				}
				if(tournament._raceButton != null && !(stage > 0 && GlobalInGameData._pCompletedStage == stage))
				{
					tournament._raceButton.active = true;
				}
			}

			for (int j = 0; j < GlobalDefines._cNumberOfRoutes; ++j)
			{
				// If is unlocked, change GUI
				if (tournament._raceUnlockBlocks[j] != null)
				{					
					// A route's block shows only when both its tournament and the route itself are
					// unlocked.
					tournament._raceUnlockBlocks[j].active = (tournament._unlocked && tournament._raceUnlocked[j]);
				}
			}
			++stage;
		}
	}
	private void FindGuiObjects()
	{
        // Tournament icons
		{
			foreach (TournamentElements tournament in _tournamentElements)
			{
				if (tournament == null)
				{
					continue;
				}
				
				// Icon
				FindSingleGuiObject(ref tournament._characters_Ed, ref tournament._characters);
				
				// Race Button
				FindSingleGuiObject(ref tournament._raceButton_Ed, ref tournament._raceButton);
				
				// Lock Icons
				FindSingleGuiObject(ref tournament._lockIcon_Ed, ref tournament._lockIcon);
				
				// Race unlock blocks
				for (int j = 0; j < GlobalDefines._cNumberOfRoutes; ++j)
				{
					FindSingleGuiObject(ref tournament._raceUnlockBlocks_Ed[j], ref tournament._raceUnlockBlocks[j]);
				}
			}
		}
        
    }
	private void FindUnlockedRoutes()
	{
		_unlockedTotal = 0;
		for (int i = 0; i < GlobalDefines._cMaxNumberOfRoutes; ++i)
		{
			_gameData.ManageSavedRouteData(false, GameDataFacade.DATA_PARAM.SAVED_ROUTE_DATA_FIRST, ref GlobalDefines._globalDummyValue, i+1);
			// Sums the stored values over every route slot, so the total equals the unlocked count
			// only while stored values are 0 or 1.
			_unlockedTotal += (int)GlobalDefines._globalDummyValue.getNumber();
		}
	}
	protected override void OnBackButtonRelease()
	{
		// Play back audio
		SoundManager.Instance.PlayOneShot3DSound("Menu_Back_02", Vector3.zero);

		// With the completed stage cleared, no stage matches on the next visit, so the fade-in is
		// not replayed.
		GlobalInGameData._pCompletedStage = 0;
	}
	
	// DEBUG BUTTON
	private void OnUnlockAll()
	{
		// Unlock all routes
		GlobalDefines._globalDummyValue.setNumber(1);
		for (int i = 1; i <= 18; ++i)
		{
			// Writes 1 to route slots 1 through 18, then repeats the location-change steps so the
			// screen redraws at once.
			_gameData.ManageSavedRouteData(true, GameDataFacade.DATA_PARAM.SAVED_ROUTE_DATA_FIRST, ref GlobalDefines._globalDummyValue, i);
		}
		FindUnlockedRoutes();
		LookUpInitalData();
		SetGuiElements();
	}
}

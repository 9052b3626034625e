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

		public GUIEd_Object[] _raceUnlockBlocks_Ed = new GUIEd_Object[6];

		internal GUIObject _lockIcon;
		internal GUIObject _characters;
		internal GUIObject _raceButton;

		internal bool[] _raceUnlocked = new bool[6];
		internal GUIObject[] _raceUnlockBlocks = new GUIObject[6];
	};

	//--------------
	// MEMBERS
	//--------------
	TournamentElements _TournamentRef = null;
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
		
		int i = 0;
		foreach (TournamentElements j in _tournamentElements)
		{
			for (int k = 0; k < 6; ++k)
			{
				_gameData.ManageSavedRouteData(false, GameDataFacade.DATA_PARAM.SAVED_ROUTE_DATA_FIRST, ref GlobalDefines._globalDummyValue, k+1+i);

				// Is unlocked?
				j._raceUnlocked[k] = (((int)GlobalDefines._globalDummyValue.getNumber()) == 1);
			}
	
			// Set main unlock state to the first route's unlock state
			j._unlocked = j._raceUnlocked[0];

			i += 6;
		}
	}
	private void SetGuiElements()
	{
		int stage = 0;
		foreach (TournamentElements i in _tournamentElements)
		{
			if(i._lockIcon != null){
				i._lockIcon.active = ! i._unlocked;
			}
			if (!i._unlocked)
			{
				if(i._characters!= null){
					Color 	_UnavailableTournamentCol = new Color(0.1f , 0.1f , 0.1f , 1.0f);
					i._characters.uniformColor = _UnavailableTournamentCol;
				}
				if(i._raceButton!= null ){
					i._raceButton.active = false;
				}
			}
			else
			{
				if(stage >0 && i._characters != null){
					if(GlobalInGameData._pCompletedStage == stage)
					{
						_TournamentRef = i;
						
						_unLockedTournamentCol.r = 0.1f;
						_unLockedTournamentCol.g = 0.1f;
						_unLockedTournamentCol.b = 0.1f;
						_unLockedTournamentCol.a= 1.0f;
						

						i._raceButton.active = false;
					}
					else
					{
						i._characters.uniformColor = Color.white;						
					}
				}
				if(i._raceButton != null && !(stage > 0 && GlobalInGameData._pCompletedStage == stage))
				{
					i._raceButton.active = true;
				}
			}

			for (int j = 0; j < 6; ++j)
			{
				// If is unlocked, change GUI
				if (i._raceUnlockBlocks[j] != null)
				{					
					i._raceUnlockBlocks[j].active = (i._unlocked && i._raceUnlocked[j]);
				}
			}
			++stage;
		}
	}
	private void FindGuiObjects()
	{
        // Tournament icons
		{
			foreach (TournamentElements i in _tournamentElements)
			{
				if (i == null)
				{
					continue;
				}
				
				// Icon
				FindSingleGuiObject(ref i._characters_Ed, ref i._characters);
				
				// Race Button
				FindSingleGuiObject(ref i._raceButton_Ed, ref i._raceButton);
				
				// Lock Icons
				FindSingleGuiObject(ref i._lockIcon_Ed, ref i._lockIcon);
				
				// Race unlock blocks
				for (int j = 0; j < 6; ++j)
				{
					FindSingleGuiObject(ref i._raceUnlockBlocks_Ed[j], ref i._raceUnlockBlocks[j]);
				}
			}
		}
        
    }
	private void FindUnlockedRoutes()
	{
		_unlockedTotal = 0;
		for (int i = 0; i < 18; ++i)
		{
			_gameData.ManageSavedRouteData(false, GameDataFacade.DATA_PARAM.SAVED_ROUTE_DATA_FIRST, ref GlobalDefines._globalDummyValue, i+1);
			_unlockedTotal += (int)GlobalDefines._globalDummyValue.getNumber();
		}
	}
	protected override void OnBackButtonRelease()
	{
		// Play back audio
		SoundManager.Instance.PlayOneShot3DSound("Menu_Back_02", Vector3.zero);

		GlobalInGameData._pCompletedStage = 0;
	}
	
	// DEBUG BUTTON
	private void OnUnlockAll()
	{
		// Unlock all routes
		GlobalDefines._globalDummyValue.setNumber(1);
		for (int i = 1; i <= 18; ++i)
		{
			_gameData.ManageSavedRouteData(true, GameDataFacade.DATA_PARAM.SAVED_ROUTE_DATA_FIRST, ref GlobalDefines._globalDummyValue, i);
		}
		FindUnlockedRoutes();
		LookUpInitalData();
		SetGuiElements();
	}
}

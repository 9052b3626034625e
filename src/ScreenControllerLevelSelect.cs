/*
 * Drives a level-select screen for one tournament at a time, picked by
 * GlobalInGameData._pTournamentNum. On each arrival it reads saved unlock and star data per route,
 * picks the current route, and shows locked or unlocked characters, stars, highlights and the map
 * path. Tapping a route button sets a scroll target, and OnUpdateInherited eases _actualYOffset
 * towards _desiredYOffset, redrawing just the map. When the current route has no stars, a delayed
 * two-stage effect plays on it before its character is shown unlocked. FindGuiObjects must run on
 * activation before SetGuiElements touches the runtime GUIObject fields.
 */
using UnityEngine;

/// <summary>
/// Screen controller_ level select.
/// handles all the level select for one of the three different tournaments.
/// </summary>
public class ScreenControllerLevelSelect : ScreenController
{
    /// <summary>
    /// Editor-set objects (the _Ed suffix) for one route button, each paired with a runtime
    /// GUIObject that FindGuiObjects fills. The plain, _T1 and _T2 variants belong to tournaments
    /// 0, 1 and 2, and SetGuiElements switches on only the set for the active tournament.
    /// </summary>
    [System.Serializable]
    public class RouteGuiElements
    {
        public GUIEd_Object _charUnLocked_Ed;
        public GUIEd_Object _charLocked_Ed;
		
		public GUIEd_Object _charUnLocked_Ed_T1;
        public GUIEd_Object _charLocked_Ed_T1;			
		
		public GUIEd_Object _charUnLocked_Ed_T2;
        public GUIEd_Object _charLocked_Ed_T2;			
		
        public GUIEd_Object _charName_Ed;	
		public GUIEd_Object _charName_Ed_T1;
		public GUIEd_Object _charName_Ed_T2;	
		
        /// <summary>
        /// Sized by _cNumStars (3). SetGuiElements lights star j (0-based) when stars earned &gt;=
        /// j + 1, so 2 stars lights _starsOn slots 0 and 1 and leaves slot 2 shown in _starsOff.
        /// </summary>
        public GUIEd_Object[] _starsOn_Ed = new GUIEd_Object[_cNumStars];
        public GUIEd_Object[] _starsOff_Ed = new GUIEd_Object[_cNumStars];
        public GUIEd_Object _lockIcon_Ed;
        public GUIEd_Object _highlight_Ed;

        internal GUIObject _charUnLocked;
        internal GUIObject _charLocked;

        internal GUIObject _charUnLocked_T1;
        internal GUIObject _charLocked_T1;

        internal GUIObject _charUnLocked_T2;
        internal GUIObject _charLocked_T2;	

        internal GUIObject _charName;	
        internal GUIObject _charName_T1;	
		internal GUIObject _charName_T2;
        internal GUIObject _lockIcon;
        internal GUIObject _highlight;
        internal GUIObject[] _starsOn = new GUIObject[_cNumStars];
        internal GUIObject[] _starsOff = new GUIObject[_cNumStars];
    }
	
    /// <summary>
    /// Per-route map data for one tournament. _yPercent is the map offset to scroll to when the
    /// route is chosen, and _path is the path image shown only for the current route. _starsEarned
    /// and _locked are refilled from saved data by LookUpInitalData on each arrival.
    /// </summary>
    [System.Serializable]
    public class RouteMapElements
    {
        public float _yPercent;
        public GUIEd_Object _path_Ed;
		internal int _starsEarned;
		internal bool _locked;
       
        internal GUIObject _path;
    }
	
	/// <summary>
	/// Map data for one tournament, indexed by route; _mapElements holds one of these per
	/// tournament.
	/// </summary>
	[System.Serializable]
    public class RouteMapElementList
    {
        public GUIEd_Object tournamentTitle;
        public RouteMapElements[] _maps = new RouteMapElements[GlobalDefines._cNumberOfRoutes];
    }
    // constant variables
    private const float _cScrollSpeed = 0.25f;
    private const int _cNumStars = 3;
    /// <summary>
    /// Seconds the pending unlock effect waits after arrival before starting, counted up in
    /// _effectTimer.
    /// </summary>
    private const float _effectDelay = 1.0f;
    //
    public GUIEd_Object[] _map_Ed;
    // elements
    public GUIEd_Object[] TournamentNames = new GUIEd_Object[GlobalDefines._cNumberOfTournaments];
    /// <summary>
    /// Indexed by route within the active tournament; the same route buttons serve every tournament
    /// through their _T1 and _T2 variants.
    /// </summary>
    public RouteGuiElements[] _routeElements = new RouteGuiElements[GlobalDefines._cNumberOfRoutes];
    /// <summary>
    /// Per-route effect played second, once the gold chi effect for that route has stopped.
    /// </summary>
    public ScreenController.ElementFxData[] _routeUnlockFx = new ScreenController.ElementFxData[GlobalDefines._cNumberOfRoutes];
    /// <summary>
    /// Per-route effect played first for the pending route, together with a one-shot sound.
    /// </summary>
    public ScreenController.ElementFxData[] _routeGoldChiFx = new ScreenController.ElementFxData[GlobalDefines._cNumberOfRoutes];
    public RouteMapElementList[] _mapElements = new RouteMapElementList[GlobalDefines._cNumberOfTournaments]; //: there is a bunch of path images contain inside the map
    // Internal route variable
    private int _currentRouteIndex = 0;
    /// <summary>
    /// Route index whose unlock effect is pending or playing, or GlobalDefines._cInvalidInt when
    /// none. LookUpInitalData sets it, and it is cleared when the unlock effect ends or on refresh.
    /// </summary>
    private int _currentEffectId = 0;
    /// <summary>
    /// Target vertical map offset; the current offset below moves towards it a step per frame.
    /// </summary>
    private float _desiredYOffset = 0.0f;
    private float _actualYOffset = 0.0f;
	private float _effectTimer = 0.0f;
	/// <summary>
	/// Guards the character swap and SetupEffects so they run once per arrival; reset in
	/// OnLocationChangeInherited.
	/// </summary>
	private bool _effectOnce = false;
    // gui
    private GUIObject _map;
    //
    #region Gui Methods
    public void OnRoute1()
    {
        // The route buttons map to zero-based route indices, so OnRoute1 selects index 0.
        OnRoute(0);
    }
    public void OnRoute2()
    {
        OnRoute(1);
    }
    public void OnRoute3()
    {
        OnRoute(2);
    }
    public void OnRoute4()
    {
        OnRoute(3);
    }
    public void OnRoute5()
    {
        OnRoute(4);
    }
    public void OnRoute6()
    {
        OnRoute(5);
    }
    #endregion
    #region Core Methods
    protected override void OnInitialiseInherited()
    {
    }
    protected override void OnScreenActivatedInherited()
    {
        // Clears the completed-stage count and the return-to-tournament-select flag before the GUI
        // objects are resolved.
        GlobalInGameData._pCompletedStage = 0;
        GlobalInGameData._pReturnToTournamentSelect = false;

        FindGuiObjects();
    }
    protected override void OnScreenDeactivatedInherited()
    {
    }
    /// <summary>
    /// Runs on each arrival at this screen: plays menu music, transfers loaded stats once (guarded
    /// by the global flag), then rebuilds route state and redraws every element.
    /// </summary>
    protected override void OnLocationChangeInherited(string[] info)
    {
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlayMusic("lavalthelion_01_Main menu", false);
        }
		
		// Make sure stats have been initialised first
        if(_gameData != null && !GlobalInGameData._hasLoadedAchis)
		{
            // The flag is set before the transfer so later arrivals skip it.
            GlobalInGameData._hasLoadedAchis = true;
                _gameData.TransferLoadedStatData();
        }

        // Order matters: LookUpInitalData sets _currentRouteIndex and _currentEffectId, which
        // SetGuiElements reads to choose the highlight and to keep the effect route drawn locked.
        LookUpInitalData();
        ClearEffects();
        SetGuiElements(false);
        // Restarts the delayed effect sequence for this visit.
        _effectOnce = false;
        _effectTimer = 0.0f;
    }
    /// <summary>
    /// Runs each frame in two parts. It eases the map scroll. When an effect is pending, it waits
    /// _effectDelay seconds, then swaps the character to unlocked, primes the effects once and
    /// steps them every frame.
    /// </summary>
    protected override void OnUpdateInherited()
    {
        if (_desiredYOffset != _actualYOffset)
        {
            // MoveTowards moves at most 0.25 per second times the frame time, e.g. 0.25 * 0.02 =
            // 0.005 at 50 fps. It lands exactly on the target, so the inequality above then fails
            // and the redraws stop.
            _actualYOffset = Mathf.MoveTowards(_actualYOffset, _desiredYOffset, _cScrollSpeed * Time.deltaTime);
            SetGuiElements(true);
        }

        if (_currentEffectId != GlobalDefines._cInvalidInt)
        {
            if (_effectTimer >= _effectDelay)
            {
                if (_effectOnce == false)
                {
					// Shows the unlocked character in the set for the active tournament;
					// SetGuiElements kept it locked until now because its effect was pending.
					switch(GlobalInGameData._pTournamentNum)
					{
						case 0:
                   			 _routeElements[_currentEffectId]._charLocked.active = false;
                    		 _routeElements[_currentEffectId]._charUnLocked.active = true;
							 break;
						case 1:
                   			 _routeElements[_currentEffectId]._charLocked_T1.active = false;
                    		 _routeElements[_currentEffectId]._charUnLocked_T1.active = true;
							 break;
						case 2:
                   			 _routeElements[_currentEffectId]._charLocked_T2.active = false;
                    		 _routeElements[_currentEffectId]._charUnLocked_T2.active = true;
							 break;
					}
					
                    // SetupEffects sets _effectOnce, so this block runs only once per visit.
                    SetupEffects();
                }

                // Called every frame after the delay; UpdateEffects moves through its stages on
                // its own.
                UpdateEffects();
            }
            else
            {
                _effectTimer += Time.deltaTime;
            }
        }
    }
    protected override void OnLateUpdateInherited()
    {
    }
    /// <summary>
    /// On refresh the pending effect is dropped and everything is redrawn, so the effect route then
    /// shows its saved lock state.
    /// </summary>
    protected override void OnRefreshInherited()
    {
        _currentEffectId = GlobalDefines._cInvalidInt;
        ClearEffects();
        SetGuiElements(false);
    }
    #endregion
    #region Update Effects
    /// <summary>
    /// Steps through the effect stages using the _dummyInt markers that SetupEffects primed (0 =
    /// not yet played, 1 = played or disabled). First the gold chi effect plays with a sound. Once
    /// it stops, the unlock effect plays. Once that stops, all effects are cleared and the pending
    /// id is reset. It returns early when either effect entry for the route is missing.
    /// </summary>
    void UpdateEffects()
    {
        if (_currentEffectId == GlobalDefines._cInvalidInt)
        {
            return;
        }

        if (_routeGoldChiFx[_currentEffectId] == null)
        {
            return;
        }

        if (_routeUnlockFx[_currentEffectId] == null)
        {
            return;
        }

        if (_routeGoldChiFx[_currentEffectId]._dummyInt != 1)
        {
            _routeGoldChiFx[_currentEffectId].Play();
            _routeGoldChiFx[_currentEffectId]._dummyInt = 1;
            SoundManager.Instance.PlayOneShot3DSound("Chi_Pickup", Vector3.zero);
        }
        else if (_routeUnlockFx[_currentEffectId]._dummyInt != 1 && _routeGoldChiFx[_currentEffectId]._pPlaying == false)
        {
            _routeUnlockFx[_currentEffectId].Play();
            _routeUnlockFx[_currentEffectId]._dummyInt = 1;
        }
        else if (_routeUnlockFx[_currentEffectId]._dummyInt == 1 && _routeUnlockFx[_currentEffectId]._pPlaying == false)
        {
            ClearEffects();
            _currentEffectId = GlobalDefines._cInvalidInt;
        }
    }
    #endregion
    #region Gui Events
    /// <summary>
    /// Saves the selected route and stores its global route number. It then reloads tutorial state
    /// and follows the link to the loading screen. It does nothing when there is no game data.
    /// </summary>
    public void OnRacePressed()
    { 
		if(_gameData == null)
		{
			return;
		}
	
		SoundManager.Instance.PlayOneShot3DSound("Menu_Select_02", Vector3.zero);
        SaveLevelData();

		// Routes are numbered globally and 1-based across tournaments. With 6 routes per
		// tournament, route index 2 in tournament 1 gives (2 + 1) + 1 * 6 = 9.
		int routeOffset = ( GlobalInGameData._pTournamentNum * GlobalDefines._cNumberOfRoutes );
		
		GlobalDefines._globalDummyValue.setNumber( ( _currentRouteIndex+1 ) + routeOffset );
		// The shared _globalDummyValue carries the number into ManageGameData. The true argument
		// matches the store call in SaveLevelData, while the lookups in LookUpInitalData pass
		// false.
		_gameData.ManageGameData( true, GameDataFacade.DATA_PARAM.GENERAL_DATA_FIRST, ref GlobalDefines._globalDummyValue );
        if (Facades<GameDataFacade>.Instance != null)
        {
            Facades<GameDataFacade>.Instance.LoadTutorialsDisplayed();
        }

        if (Facades<FlowFacade>.Instance != null)
        {
            Facades<FlowFacade>.Instance.FollowLink("Loading");
        }
    }
    public void OnPageLeave()
    {
        // Keeps the chosen route saved whenever the page is left.
        SaveLevelData();
    }
    #endregion
    #region Other Methods
    /// <summary>
    /// Checks the index against both the route elements and the active tournament's maps, then acts
    /// only if the route is unlocked. It sets the current index and the scroll target, then redraws
    /// just the map and highlights. The scroll itself finishes over later frames in
    /// OnUpdateInherited.
    /// </summary>
    private void OnRoute(int routeIndex)
    {
        int tournamentIndex = GlobalInGameData._pTournamentNum;
        if (routeIndex >= _routeElements.Length || routeIndex >= _mapElements[tournamentIndex]._maps.Length)
        {
            UnityEngine.Debug.LogError("ScreenControllerLevelSelect::OnRoute - the route index passes in is not valid: " + routeIndex);
            return;
        }
        if (_routeElements[routeIndex] == null || _mapElements[tournamentIndex]._maps[routeIndex] == null)
        {
            UnityEngine.Debug.LogError("ScreenControllerLevelSelect::OnRoute - no map or route data for index passed: " + routeIndex);
            return;
        }

        if (_mapElements[tournamentIndex]._maps[routeIndex]._locked == false)
        {
            UnityEngine.Debug.Log("ScreenControllerLevelSelect::OnRoute - Selction of Route " + (routeIndex + 1).ToString() + " ALLOWED");
            _currentRouteIndex = routeIndex;
            _desiredYOffset = _mapElements[tournamentIndex]._maps[routeIndex]._yPercent;
            SetGuiElements(true);
        }
        else
        {
            UnityEngine.Debug.Log("ScreenControllerLevelSelect::OnRoute - Selction of Route " + (routeIndex + 1).ToString() + " DISALLOWED");
        }
    }
    /// <summary>
    /// Stores the same global 1-based route number as OnRacePressed, here under LASTROUTE.
    /// </summary>
    private void SaveLevelData()
    {
        if(_gameData == null)
        {
            return;
        }
        
        // Save the selected route
        GlobalDefines._globalDummyValue.setNumber((_currentRouteIndex + 1) + (GlobalInGameData._pTournamentNum * GlobalDefines._cNumberOfRoutes));
        _gameData.ManageGameData(true, GameDataFacade.DATA_PARAM.LASTROUTE, ref GlobalDefines._globalDummyValue);
    }
    /// <summary>
    /// Writes the map's vertical offset, and calls onChange("bounds") even when the value is
    /// unchanged so the GUI re-reads its bounds.
    /// </summary>
    private void SetMapOffset(float offset)
    {
        if (_map == null)
        {
            return;
        }

        if (_map.bounds.yoffset != offset)
        {
            _map.bounds.yoffset = offset;
        }
        _map.onChange("bounds");
    }
    /// <summary>
    /// Reads the active tournament's saved data: unlock state per route and stars for unlocked
    /// ones. The current route becomes the last unlocked route in array order, and the map scroll
    /// target is set to it. If that route has zero stars, it is marked for the unlock effect.
    /// </summary>
    private void LookUpInitalData()
    {
        if (_gameData == null)
        {
            return;
        }
		
		
        int tournamentIndex = GlobalInGameData._pTournamentNum;
        int mapElementMax = _mapElements[tournamentIndex]._maps.Length;
		int routeOffset = ( GlobalInGameData._pTournamentNum * GlobalDefines._cNumberOfRoutes );

        // determine lock state
        for (int i = 0; i < mapElementMax; ++i)
        {
            if (_mapElements[tournamentIndex]._maps[i] == null)
            {
                continue;
            }
            
            // look up route unlock state
            _gameData.ManageSavedRouteData( false, GameDataFacade.DATA_PARAM.SAVED_ROUTE_DATA_FIRST, ref GlobalDefines._globalDummyValue, i + 1 + routeOffset);
            _mapElements[tournamentIndex]._maps[i]._locked = (GlobalDefines._globalDummyValue.getNumber() == 1) ? false : true;
            _mapElements[tournamentIndex]._maps[i]._starsEarned = 0;
            if (_mapElements[tournamentIndex]._maps[i]._locked == false)
            {
                // Overwritten on each unlocked route, so the highest unlocked index wins; when
                // none is unlocked the previous index stays.
                _currentRouteIndex = i;
                // look up stars
                // ( failing to get the saved data will just mean 0 stars are returned )
                _gameData.ManageRouteData( false, GameDataFacade.DATA_PARAM.STARS_EARNED, ref GlobalDefines._globalDummyValue, i + 1 + routeOffset);
            	_mapElements[tournamentIndex]._maps[i]._starsEarned = (int)GlobalDefines._globalDummyValue.getNumber();
            }
        }

        // set up initial map
        if (_map != null && _mapElements[tournamentIndex]._maps[_currentRouteIndex] != null)
        {
            _desiredYOffset = _mapElements[tournamentIndex]._maps[_currentRouteIndex]._yPercent;
            // Starting from the map's present offset makes OnUpdateInherited scroll from where the
            // map is to the current route.
            _actualYOffset = _map.bounds.yoffset;
        }

        // look up effect route unlocked and get state
        _gameData.ManageRouteData(false, GameDataFacade.DATA_PARAM.STARS_EARNED, ref GlobalDefines._globalDummyValue, _currentRouteIndex + 1 + routeOffset);
        
        // check to see if we earned one star
        if ((int)GlobalDefines._globalDummyValue.getNumber() != 0)
        {
            _currentEffectId = GlobalDefines._cInvalidInt;
            GlobalInGameData._pUnlockedRoute = GlobalDefines._cInvalidInt;
        }
        else
        {
            _currentEffectId = _currentRouteIndex;
        }
    }
    /// <summary>
    /// Redraws the active tournament's screen from the data fields: path and highlight for the
    /// current route, then the map offset. With justMap true it stops there. Otherwise it also sets
    /// the tournament title and, per route, the character, lock icon, name and stars.
    /// </summary>
    private void SetGuiElements(bool justMap = false)
    {
        int tournamentIndex = GlobalInGameData._pTournamentNum;
        int mapElementMax = _mapElements[tournamentIndex]._maps.Length;
        for (int i = 0; i < mapElementMax; ++i)
        {
            if (_mapElements[tournamentIndex]._maps[i] == null)
            {
                continue;
            }

            // Only the current route's path image is shown.
            _mapElements[tournamentIndex]._maps[i]._path.active = (i == _currentRouteIndex) ? true : false;
            if (_routeElements[i] != null && _routeElements[i]._highlight != null)
            {
                _routeElements[i]._highlight.active = (i == _currentRouteIndex) ? true : false;
            }
        }
        SetMapOffset(_actualYOffset);
        if (justMap)
        {
            return;
        }
		
		
		// Shows only the title of the active tournament.
		for(int i = 0; i < GlobalDefines._cNumberOfTournaments; ++i)
		{
		    if(tournamentIndex == i)
	        {
		        TournamentNames[i].isActive = true;
				TournamentNames[i].isActive = true;
		    }
		    else
	        {
		        TournamentNames[i].isActive = false;
				TournamentNames[i].isActive = false;
		    }
		}

        // This loop indexes both arrays by i, so the active tournament's _maps needs at least as
        // many entries as _routeElements.
        mapElementMax = _routeElements.Length;
        for (int i = 0; i < mapElementMax; ++i)
        {
            if (_routeElements[i] == null)
            {
                continue;
            }
            if(_mapElements[tournamentIndex]._maps[i] == null)
            {
                continue;
            }
			
			switch(tournamentIndex)
			{
				case 0:
		            // The route with a pending effect stays drawn locked; OnUpdateInherited
		            // unlocks it after the delay.
		            if (i != _currentEffectId)
		            {
		                _routeElements[i]._charUnLocked.active = (_mapElements[tournamentIndex]._maps[i]._locked == false) ? true : false;
		                _routeElements[i]._charLocked.active = (_mapElements[tournamentIndex]._maps[i]._locked == false) ? false : true;
		            }
		            else
		            {
		                _routeElements[i]._charUnLocked.active = false;
		                _routeElements[i]._charLocked.active = true;
		            }
					break;
				case 1:
		            if (i != _currentEffectId)
		            {
		                _routeElements[i]._charUnLocked_T1.active = (_mapElements[tournamentIndex]._maps[i]._locked == false) ? true : false;
		                _routeElements[i]._charLocked_T1.active = (_mapElements[tournamentIndex]._maps[i]._locked == false) ? false : true;
		            }
		            else
		            {
		                _routeElements[i]._charUnLocked_T1.active = false;
		                _routeElements[i]._charLocked_T1.active = true;
		            }
					break;
				case 2:
		            if (i != _currentEffectId)
		            {
		                _routeElements[i]._charUnLocked_T2.active = (_mapElements[tournamentIndex]._maps[i]._locked == false) ? true : false;
		                _routeElements[i]._charLocked_T2.active = (_mapElements[tournamentIndex]._maps[i]._locked == false) ? false : true;
		            }
		            else
		            {
		                _routeElements[i]._charUnLocked_T2.active = false;
		                _routeElements[i]._charLocked_T2.active = true;
		            }
					break;
			}
			
			
            if (_routeElements[i]._lockIcon != null)
            {
                _routeElements[i]._lockIcon.active = (_mapElements[tournamentIndex]._maps[i]._locked == false) ? false : true;
            }
			
            // Only the name variant for the active tournament is shown.
            _routeElements[i]._charName.active = (tournamentIndex == 0) ? true : false;
            _routeElements[i]._charName_T1.active = (tournamentIndex == 1) ? true : false;
            _routeElements[i]._charName_T2.active = (tournamentIndex == 2) ? true : false;
            if (_routeElements[i]._highlight != null)
            {
                _routeElements[i]._highlight.active = (i == _currentRouteIndex) ? true : false;
            }
            int stars = _routeElements[i]._starsOn.Length;
            for (int j = 0; j < stars; ++j)
            {
                if (_routeElements[i]._starsOn[j] == null)
                {
                    continue;
                }

                // Example: 1 star earned lights _starsOn[0] only.
                _routeElements[i]._starsOn[j].active = (_mapElements[tournamentIndex]._maps[i]._starsEarned >= (j + 1)) ? true : false;
            }
            stars = _routeElements[i]._starsOff.Length;
            for (int j = 0; j < stars; ++j)
            {
                if (_routeElements[i]._starsOff[j] == null)
                {
                    continue;
                }

                // Complement of the lit stars: with 1 star earned, _starsOff[1] and [2] are shown.
                _routeElements[i]._starsOff[j].active = (_mapElements[tournamentIndex]._maps[i]._starsEarned < (j + 1)) ? true : false;
            }
        }
    }
    /// <summary>
    /// Hides every tournament map and its path images, then resolves and shows only the active
    /// tournament's map. It also looks up the runtime objects for routes, paths and effects.
    /// Character, name and star objects start visible but inactive, so SetGuiElements decides which
    /// appear.
    /// </summary>
    private void FindGuiObjects()
    {
        int index = 0;
        foreach(GUIEd_Object mapEd in _map_Ed)
        {
            if(mapEd != null)
            {
                mapEd.isActive = false;
				// _map_Ed and _mapElements are paired by position, one entry per tournament.
				for(int i = 0; i < GlobalDefines._cNumberOfRoutes; ++i)
				{
                	_mapElements[index]._maps[i]._path_Ed.isActive = false;
				}
            }
            index++;
        }
		
        // Only the active map is resolved into _map, which SetMapOffset moves.
        FindSingleGuiObject(ref _map_Ed[GlobalInGameData._pTournamentNum], ref _map);
        _map_Ed[GlobalInGameData._pTournamentNum].isActive = true;
        _map.active = true;

        foreach (RouteGuiElements currentMe in _routeElements)
        {
            if (currentMe == null)
            {
                continue;
            }
            FindSingleGuiObject(ref currentMe._charLocked_Ed, ref currentMe._charLocked);
            if (currentMe._charLocked != null)
            {
                currentMe._charLocked.visible = true;
                currentMe._charLocked.active = false;
            }
            FindSingleGuiObject(ref currentMe._charLocked_Ed_T1, ref currentMe._charLocked_T1);
            if (currentMe._charLocked_T1 != null)
            {
                currentMe._charLocked_T1.visible = true;
                currentMe._charLocked_T1.active = false;
            }
            FindSingleGuiObject(ref currentMe._charLocked_Ed_T2, ref currentMe._charLocked_T2);
            if (currentMe._charLocked_T2 != null)
            {
                currentMe._charLocked_T2.visible = true;
                currentMe._charLocked_T2.active = false;
            }
            FindSingleGuiObject(ref currentMe._charUnLocked_Ed, ref currentMe._charUnLocked);
            if (currentMe._charUnLocked != null)
            {
                currentMe._charUnLocked.visible = true;
                currentMe._charUnLocked.active = false;
            }
            FindSingleGuiObject(ref currentMe._charUnLocked_Ed_T1, ref currentMe._charUnLocked_T1);
            if (currentMe._charUnLocked_T1 != null)
            {
                currentMe._charUnLocked_T1.visible = true;
                currentMe._charUnLocked_T1.active = false;
            }
            FindSingleGuiObject(ref currentMe._charUnLocked_Ed_T2, ref currentMe._charUnLocked_T2);
            if (currentMe._charUnLocked_T2 != null)
            {
                currentMe._charUnLocked_T2.visible = true;
                currentMe._charUnLocked_T2.active = false;
            }
            FindSingleGuiObject(ref currentMe._charName_Ed, ref currentMe._charName);
            if (currentMe._charName != null)
            {
                currentMe._charName.visible = true;
                currentMe._charName.active = false;
            }
            FindSingleGuiObject(ref currentMe._charName_Ed_T1, ref currentMe._charName_T1);
            if (currentMe._charName_T1 != null)
            {
                currentMe._charName_T1.visible = true;
                currentMe._charName_T1.active = false;
            } 
            FindSingleGuiObject(ref currentMe._charName_Ed_T2, ref currentMe._charName_T2);
            if (currentMe._charName_T2 != null)
            {
                currentMe._charName_T2.visible = true;
                currentMe._charName_T2.active = false;
            }			
            FindSingleGuiObject(ref currentMe._lockIcon_Ed, ref currentMe._lockIcon);
            FindSingleGuiObject(ref currentMe._highlight_Ed, ref currentMe._highlight);
            int stars = currentMe._starsOn.Length;
            for (int i = 0; i < stars; ++i)
            {
                FindSingleGuiObject(ref currentMe._starsOn_Ed[i], ref currentMe._starsOn[i]);
                currentMe._starsOn[i].visible = true;
                currentMe._starsOn[i].active = false;
            }
            stars = currentMe._starsOff.Length;
            for (int i = 0; i < stars; ++i)
            {
                FindSingleGuiObject(ref currentMe._starsOff_Ed[i], ref currentMe._starsOff[i]);
                currentMe._starsOff[i].visible = true;
                currentMe._starsOff[i].active = false;
            }
        }

        int selectedTournament = GlobalInGameData._pTournamentNum;
        foreach (RouteMapElements currentMe in _mapElements[selectedTournament]._maps)
        {
            if (currentMe == null)
            {
                continue;
            }
            // Paths resolved on an earlier visit are kept rather than looked up again.
            if (currentMe._path == null)
            {
                FindSingleGuiObject(ref currentMe._path_Ed, ref currentMe._path);
                currentMe._path.visible = true;
                currentMe._path.active = false;
            }
        }

        foreach (ScreenController.ElementFxData currentMe in _routeGoldChiFx)
        {
            if (currentMe == null)
            {
                continue;
            }
            if (currentMe._element == null)
            {
                // Effect elements are resolved once and reused on later visits.
                FindSingleGuiObject(ref currentMe._element_Ed, ref currentMe._element);
            }
        }
        foreach (ScreenController.ElementFxData currentMe in _routeUnlockFx)
        {
            if (currentMe == null)
            {
                continue;
            }
            if (currentMe._element == null)
            {
                FindSingleGuiObject(ref currentMe._element_Ed, ref currentMe._element);
            }
        }
    }
    /// <summary>
    /// Primes both effect lists for one run. The effect route gets alpha 1 and marker 0 (not yet
    /// played). Every other route gets alpha 0 and marker 1, so UpdateEffects never plays them. All
    /// are stopped. A route missing its gold chi entry is skipped entirely, including its unlock
    /// effect.
    /// </summary>
    private void SetupEffects()
    {
		// number of effect play elements depend on how many routes there are
		
        for (int i = 0; i < GlobalDefines._cNumberOfRoutes; ++i)
        {
            if (_routeGoldChiFx[i] == null)
            {
                continue;
            }

            if (_routeGoldChiFx[i]._element == null)
            {
                continue;
            }

            if (_routeGoldChiFx[i]._element_Ed == null)
            {
                continue;
            }

            if (i != _currentEffectId)
            {
                _routeGoldChiFx[i]._pAlpha = 0.0f;
                _routeGoldChiFx[i]._dummyInt = 1;
            }
            else
            {
                _routeGoldChiFx[i]._pAlpha = 1.0f;
                _routeGoldChiFx[i]._dummyInt = 0;
            }
            _routeGoldChiFx[i].Stop();

            if (_routeUnlockFx[i] == null)
            {
                continue;
            }

            if (_routeUnlockFx[i]._element == null)
            {
                continue;
            }

            if (_routeUnlockFx[i]._element_Ed == null)
            {
                continue;
            }

            if (i != _currentEffectId)
            {
                _routeUnlockFx[i]._pAlpha = 0.0f;
                _routeUnlockFx[i]._dummyInt = 1;
            }
            else
            {
                _routeUnlockFx[i]._pAlpha = 1.0f;
                _routeUnlockFx[i]._dummyInt = 0;
            }
            _routeUnlockFx[i].Stop();
        }
		
		// Marks setup done so OnUpdateInherited does not swap characters or prime effects again
		// this visit.
		_effectOnce = true;
    }
    /// <summary>
    /// Hides and stops every route's effects and marks them played, so nothing plays until
    /// SetupEffects primes them again.
    /// </summary>
    private void ClearEffects()
    {
        for (int i = 0; i < GlobalDefines._cNumberOfRoutes; ++i)
        {
            if (_routeGoldChiFx[i] == null)
            {
                continue;
            }

            if (_routeGoldChiFx[i]._element == null)
            {
                continue;
            }

            if (_routeGoldChiFx[i]._element_Ed == null)
            {
                continue;
            }

            _routeGoldChiFx[i]._pAlpha = 0.0f;
            _routeGoldChiFx[i]._dummyInt = 1;
            _routeGoldChiFx[i].Stop();

            if (_routeUnlockFx[i] == null)
            {
                continue;
            }

            if (_routeUnlockFx[i]._element == null)
            {
                continue;
            }

            if (_routeUnlockFx[i]._element_Ed == null)
            {
                continue;
            }

            _routeUnlockFx[i]._pAlpha = 0.0f;
            _routeUnlockFx[i]._dummyInt = 1;
            _routeUnlockFx[i].Stop();
        }
    }
    #endregion
}

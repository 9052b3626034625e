/*
 * Runs the end-of-race results screen. On a location change it reads the finished race's time,
 * studs and chi, grades the time into zero to three stars, saves progress and gathers any vault
 * codes to reveal. Each frame, the update first plays a short intro: it slides the results panel
 * in, waits, and plays a golden chi effect if a star was earned. After the intro it swaps between
 * the parts panel and the achievements panel every four seconds. After every second swap it hands
 * over to the vault panel if codes were found, and that panel shows each code for six seconds.
 * Fields such as doIntro, showVaultCodes, _countDownTimer and _screenCounter carry this state from
 * frame to frame.
 */
using System;
using UnityEngine;
using System.Globalization;
using System.Collections.Generic;
public class ScreenControllerEndRace : ScreenController
{
    //*********** Members ***********
    [SerializeField]
    public GUIEd_Object _timeRace_Ed = null;
    /// <summary>
    /// Each editor-side _Ed field pairs with a runtime GUIObject that FindGuiObjects resolves from
    /// it on activation; the runtime reference stays null until then, and most uses check it for
    /// null.
    /// </summary>
    GUIObject _timeRace = null;
    [SerializeField]
    public GUIEd_Object _studsThisRace_Ed = null;
    GUIObject _studsThisRace = null;
    [SerializeField]
    public GUIEd_Object _chiNormal_Ed = null;
    GUIObject _chiNormal = null;
    [SerializeField]
    public GUIEd_Object _chiGold_Ed = null;
    GUIObject _chiGold = null;
    [SerializeField]
    public GUIEd_Object _resultText_Ed = null;
    GUIObject _resultText = null;
    [SerializeField]
    public GUIEd_Object _starOne_Ed = null;
    GUIObject _starOne = null;
    [SerializeField]
    public GUIEd_Object[] _starTwo_Ed = new GUIEd_Object[2];
    /// <summary>
    /// All objects in this array are made visible together once two or more stars are earned;
    /// _starThree follows the same rule at three stars.
    /// </summary>
    GUIObject[] _starTwo = new GUIObject[2];
    [SerializeField]
    public GUIEd_Object[] _starThree_Ed = new GUIEd_Object[3];
    GUIObject[] _starThree = new GUIObject[3];

    /// <summary>
    /// FindGuiObjects hides and rewinds this effect, the intro reactivates it, and UpdateEffects
    /// uses its _dummyInt as a played flag (0 not yet played, 1 played).
    /// </summary>
    [SerializeField]
    public ScreenController.ElementFxData _goldenChiFx;
    [SerializeField]
    public GUIEd_Object[] _imagesHead_Ed = new GUIEd_Object[18];
    /// <summary>
    /// The head, torso and legs arrays hold 18 slots indexed by route index 0 to _characterIdMax;
    /// SetItemGuiElements activates only the slot equal to _raceRouteIndex.
    /// </summary>
    GUIObject[] _imagesHead = new GUIObject[18];
    [SerializeField]
    public GUIEd_Object[] _imagesTorso_Ed = new GUIEd_Object[18];
    GUIObject[] _imagesTorso = new GUIObject[18];
    [SerializeField]
    public GUIEd_Object[] _imagesLegs_Ed = new GUIEd_Object[18];
    GUIObject[] _imagesLegs = new GUIObject[18];

    [SerializeField]
    public GUIEd_Object[] _timesToBeat_Ed = new GUIEd_Object[3];
    /// <summary>
    /// Slots 0, 1 and 2 show the good, better and best target times as mm:ss.
    /// </summary>
    GUIObject[] _timesToBeat = new GUIObject[3];
        
    [SerializeField]
    public GUIEd_Object[] _lockedIcons_Ed = new GUIEd_Object[3];
    /// <summary>
    /// Lock icons for the leg, torso and head rewards, in that order, tied to one, two and three
    /// stars.
    /// </summary>
    GUIObject[] _lockedIcons = new GUIObject[3];
    [SerializeField]
    public GUIEd_Object _partsParent_Ed = null;
    /// <summary>
    /// The parts and achievements containers take turns being active during the rotation in
    /// OnUpdateInherited.
    /// </summary>
    GUIObject _partsParent = null;
    [SerializeField]
    public GUIEd_Object _achisParent_Ed = null;
    GUIObject _achisParent = null;
    /// <summary>
    /// Has _cNumBars entries; LookUpAchiData fills as many as there are achievements completed this
    /// race and blanks the rest with the INVALID image type.
    /// </summary>
    [SerializeField]
    public ScreenController.AchievementBar[] _bars = new ScreenController.AchievementBar[_cNumBars];
    /// <summary>
    /// One effect per star; FireRewardEffects plays the first N for N stars earned and sets the
    /// rest to zero alpha.
    /// </summary>
    [SerializeField]
    public ScreenController.ElementFxData[] _rewardFx = new ScreenController.ElementFxData[3];
    [SerializeField]
    public GUIEd_Object _vaultPanel_Ed = null;
    GUIObject _vaultPanel = null;
    [SerializeField]
    public GUIEd_Object _vaultCodeText_Ed = null;
    GUIObject _vaultCodeText = null;
    [SerializeField]
    public GUIEd_Object _resultPanel_Ed = null;

    const int _cNumBars = 3;
    /// <summary>
    /// Seconds each vault code stays on screen before the next one.
    /// </summary>
    const float _cVaultTime = 6f;
    /// <summary>
    /// Seconds between panel swaps, also used as the pause after the vault codes finish.
    /// </summary>
    const float _cRotationTime = 4f;

    /// <summary>
    /// The result text is chosen by comparing race time with _timeToBeat using &lt;=, so a tie
    /// counts as a win.
    /// </summary>
    private readonly string _cTextId_Win = "WIN";
    private readonly string _cTextId_Lose = "LOSE";
    private int _studsCollectedThisRace = 0;
    private int _chiCollectedThisRace = 0;
    private int _chiGoldCollectedThisRace = 0;
    private int _starsEarned = 0;
    private int _raceRouteIndex = 0;
    /// <summary>
    /// Inclusive upper bound: the image loops run from 0 to 17, covering all 18 slots.
    /// </summary>
    private int _characterIdMax = 17;
    /// <summary>
    /// Number of filled achievement bars, from 0 to _cNumBars; zero keeps the achievements panel
    /// off for every swap.
    /// </summary>
    private int _numAchisToTake = 0;
    private float _raceTime = 0f;
    private float _timeToBeat = 0f;
    /// <summary>
    /// Flipped on each swap; true selects the parts panel, false selects achievements when there
    /// are any.
    /// </summary>
    private bool _firstPos = false;
    private float _countDownTimer = 0f;
    /// <summary>
    /// Counts swaps since the last vault hand-off; at 2 it is reset and the vault panel takes over
    /// if codes exist.
    /// </summary>
    private int _screenCounter = 0;
    private String[] buttonPromptArray;
    /// <summary>
    /// True while the vault panel is cycling through codes; the normal rotation is paused
    /// meanwhile.
    /// </summary>
    private Boolean showVaultCodes = false;
    /// <summary>
    /// Records that this visit has codes, so every second swap returns to the vault panel and
    /// replays the list from the first code.
    /// </summary>
    private Boolean showVaultCodesMaster = false;
    /// <summary>
    /// Intro step: set to 4 on location change, then counted through 3 and 2 by doIntroUpdate
    /// before it becomes 0; everything else in the update waits while it is non-zero.
    /// </summary>
    private int doIntro = 0;
    List<String> vaultCodeList = new List<String>();
    private int vCodeIndex = 0;
    /// <summary>
    /// Makes the star effects fire once per visit; cleared again on location change.
    /// </summary>
    Boolean fireRewardsOnce = false;
    /// <summary>
    /// Resting horizontal offsets the panels slide to at the end of the intro; the panels start at
    /// offset 1.
    /// </summary>
    private float _resultsBaseXOffset = 0;
    private float _achisBaseXOffset = 0;
    private float _partsBaseXOffset = 0;
    private float _vaultBaseXOffset = 0;
    /// <summary>
    /// Time accumulated while the intro waits between steps.
    /// </summary>
    private float _holdTimer = 0;
    
    //*********** API/Entry Points ***********
    protected override void OnInitialiseInherited()
    {
    }

    /// <summary>
    /// Safe to call on every activation, because FindGuiObjects only looks up references that are
    /// still null; it also hides and rewinds the golden chi effect each time.
    /// </summary>
    protected override void OnScreenActivatedInherited()
    {
        FindGuiObjects();
    }

    /// <summary>
    /// Fills the result fields with fixed sample values: a 30-second race against a 60-second
    /// target, which reads as a win, with two stars set directly.
    /// </summary>
    void skippedToEndRace(){
        _raceTime = 30f;
        _timeToBeat = 60f;
        _chiCollectedThisRace = 10;
        _chiGoldCollectedThisRace = 1;
        _raceRouteIndex = 0;
        _starsEarned = 2;
        _studsCollectedThisRace = 100000;
    }

    /// <summary>
    /// Moves all four panels back to offset 1 and calls UpdateNodeValues on each editor object, so
    /// the next intro starts from there and slides them back in.
    /// </summary>
    protected override void OnScreenDeactivatedInherited()
    {
        _resultPanel_Ed._object.bounds.xoffset = 1f;
        _achisParent_Ed._object.bounds.xoffset = 1f;
        _partsParent_Ed._object.bounds.xoffset = 1f;
        _vaultPanel_Ed._object.bounds.xoffset = 1f;
        _resultPanel_Ed.UpdateNodeValues();
        _achisParent_Ed.UpdateNodeValues();
        _partsParent_Ed.UpdateNodeValues();
        _vaultPanel_Ed.UpdateNodeValues();
    }

    protected override void OnUpdateInherited()
    {
        // While the intro runs, nothing else is updated: no reward effects, rotation or vault
        // codes.
        if(doIntro != 0){
            doIntroUpdate();
            return;
        }
        if(showVaultCodes){
            _countDownTimer -= Time.deltaTime;
            if(_countDownTimer <= 0f){
                // Example with two codes: code 0 is shown at setup, code 1 after six seconds, and
                // after six more seconds the index is 2, which equals Count, so the vault ends.
                vCodeIndex++;
                _countDownTimer = _cVaultTime;
                if(vCodeIndex >= vaultCodeList.Count)
                {                           
                    //Stop show vault codes;
                    _countDownTimer = _cRotationTime;
                    // showVaultCodesMaster stays true, so the list replays from the first code
                    // after two more swaps.
                    showVaultCodes = false;
                    _vaultPanel.active = false;
                    _partsParent.active = true;
                    SetItemGuiElements();
                } else {
                    //Change Vault code
                    _vaultCodeText.guiText = vaultCodeList[vCodeIndex];
                    _vaultCodeText.Refresh(true);
                }
            }
            return;
        }

        // Called every frame once the intro and vault display are out of the way, but it acts only
        // on its first call per visit.
        FireRewardEffects();
        
        _countDownTimer -= Time.deltaTime;
        if (_countDownTimer <= 0f)
        {
            // swap containers
            _screenCounter++;
            // Because _firstPos starts true, the first swap sets it false and shows achievements
            // if any exist.
            _firstPos = !_firstPos;
            _countDownTimer = _cRotationTime;
            
            if(_partsParent != null)
            {
                // With no achievements the parts panel stays active at every swap and is refreshed
                // each time.
                _partsParent.active = _firstPos || (_numAchisToTake <= 0);
                if(_partsParent.active)
                {
                    SetItemGuiElements();
                }
            }
            
            if(_achisParent != null)
            {
                _achisParent.active = (!_firstPos) && (_numAchisToTake > 0);
                if(_achisParent.active)
                {
                    SetAchievementGuiElements();
                }
            }            
        }//end if rotate time            
        
        // Checked every frame, but the counter changes only on a swap, so the hand-off happens
        // right after every second swap.
        if(_screenCounter > 1){
            _screenCounter = 0;
            //Transit to vault codes (THIRD ROTATION);
            if(showVaultCodesMaster){
                _partsParent.active = false;
                _achisParent.active = false;
                _vaultPanel.active = true;
                showVaultCodes = true;
                _countDownTimer = _cVaultTime;
                vCodeIndex = 0;
                // The list is non-empty whenever showVaultCodesMaster is set, because
                // setUpVaultCodes sets that flag only after the filtering step leaves codes in the
                // list.
                _vaultCodeText.guiText = vaultCodeList[vCodeIndex];
                _vaultCodeText.Refresh(true);
                    
            }
        }
    }//end OnUpdateInherited();

    /// <summary>
    /// Logs the route metrics once, on the first late update after showing. Route numbers are
    /// padded to two digits, so route 3 gives EndRoute03, Route03 and Route03Stars.
    /// </summary>
    protected override void OnLateUpdateInherited()
    {
        if (CheckFlag(SCREENFLAG.FirstUpdateOnShown))
        {
            Facades<TrackingFacade>.Instance.LogCustomMetric("EndRoute");
            Facades<TrackingFacade>.Instance.LogCustomMetric("EndRoute" + GlobalInGameData._pRouteNum.ToString("D2"));
            Facades<TrackingFacade>.Instance.setMetricData("stars", _starsEarned.ToString());
            Facades<TrackingFacade>.Instance.setMetricData("routeLabel", "Route" + GlobalInGameData._pRouteNum.ToString("D2"));
            Facades<TrackingFacade>.Instance.LogCustomMetric("Route" + GlobalInGameData._pRouteNum.ToString("D2") + "Stars");
            Facades<TrackingFacade>.Instance.LogCustomMetric("CompleteRoute");           
        }
    }

    protected override void OnRefreshInherited()
    {
        SetItemGuiElements();
    }
    
    /// <summary>
    /// Prepares a new results visit in a fixed order: load the Empty scene, reset the vault and
    /// reward flags, and start the intro at step 4. Next it reads the race data before building the
    /// item GUI, then moves the panels to offset 1 and loads the achievements. Last, it saves
    /// progress and gathers the vault codes.
    /// </summary>
    protected override void OnLocationChangeInherited(string[] info)
    {
        // Application.LoadLevel replaces the loaded scene with the one named Empty.
        Application.LoadLevel("Empty");
        showVaultCodesMaster = false;
        showVaultCodes = false;
        vCodeIndex = 0;
        fireRewardsOnce = false;
        doIntro = 4;
        // Must run before SetItemGuiElements, which reads the race time, stars and route index set
        // here.
        LookUpInitialData();
        SetItemGuiElements();
        _resultsBaseXOffset = .08f;
        _resultPanel_Ed._object.bounds.xoffset = 1f;
        _achisBaseXOffset = .25f;
        _achisParent_Ed._object.bounds.xoffset = 1f;
        _partsBaseXOffset = .257f;
        _partsParent_Ed._object.bounds.xoffset = 1f;
        _vaultBaseXOffset = .054f;
        _vaultPanel_Ed._object.bounds.xoffset = 1f;
        // The bars must be filled before SetAchievementGuiElements reads their ids and image
        // types.
        LookUpAchiData();
        SetAchievementGuiElements();
        _achisParent.active = false;
        _firstPos = true;
        // setUpVaultCodes, called below, sets this to _cVaultTime instead if it finds codes to
        // show.
        _countDownTimer = _cRotationTime;
        if(_achisParent != null)
        {
            _achisParent.active = false;
        }

        // save any progression updates etc.
        if(_gameData != null)
        {
            // Each named section of game data is saved separately, followed by the statistics
            // facade if there is one.
            _gameData.Save("money");
            _gameData.Save("tutorials");
            _gameData.Save("shopItems");
			_gameData.Save("routes");
            
            if(Facades<StatisticsFacade>.Instance != null)
            {
                Facades<StatisticsFacade>.Instance.Save();
			}
		}

        // The codes are gathered after the progress saves, and the vaultCodes section is saved
        // once gathering has finished.
        setUpVaultCodes();
        if(_gameData != null){
            _gameData.Save("vaultCodes");
        }
    }
    
    //*********** Private Methods ***********
    private void OnContinuePressed()
    {
		// No link is followed without a flow facade. The Speedor check comes before the tournament
		// return, so with both set the sale screen wins.
		if (Facades<FlowFacade>.Instance == null)
			return;

        if(GlobalInGameData._pSpeedorUnlocked){
            // Cleared here and set in OnReplayPressed, so the sale screen is reached with a
            // different _pReplayPressed value from each button.
            GlobalInGameData._pReplayPressed = false;
			Facades<FlowFacade>.Instance.FollowLink("SpeedorSaleScreen");
        } else if(GlobalInGameData._pReturnToTournamentSelect){
            Facades<FlowFacade>.Instance.FollowLink("TournamentSelect");
        } else {
            Facades<FlowFacade>.Instance.FollowLink("LevelSelect");
        }
    	
	}
    
    private void OnReplayPressed()
    {
        //Reset flag that determine if a stage was finished;
        GlobalInGameData._pCompletedStage = 0;
        
		// The stage flag above is reset before this check, so it is cleared even when no link can
		// be followed.
		if (Facades<FlowFacade>.Instance == null)
			return;

        if(GlobalInGameData._pSpeedorUnlocked){
            GlobalInGameData._pReplayPressed = true;
			Facades<FlowFacade>.Instance.FollowLink("SpeedorSaleScreen");
        } else {
			Facades<FlowFacade>.Instance.FollowLink("Loading");
        }
	}

    private void LookUpInitialData()
    {
        // With no game data, every result field keeps its previous value.
        if (_gameData == null)
            return;

        // The race time is replaced only when the lookup returns true; otherwise the previous
        // _raceTime stays.
        if (_gameData.ManageGameData(false,GameDataFacade.DATA_PARAM.LASTRACETIME,ref GlobalDefines._globalDummyValue))
        {
            _raceTime = GlobalDefines._globalDummyValue.getNumber();
        }
        _timeToBeat = GlobalInGameData._pTimeGood;
        _studsCollectedThisRace = GlobalInGameData._pStudsCurrent;
        _chiCollectedThisRace = GlobalInGameData._pChiCollected;
        // The golden chi count is 1 when the race time is within the good target time, otherwise
        // 0.
        _chiGoldCollectedThisRace = _raceTime <= _timeToBeat ? 1 : 0;
        
        // The tiers are checked best first and the first match wins. Example: with best 60, better
        // 75 and good 90, a 70-second race fails the first check and passes the second, giving 2
        // stars; 95 seconds gives 0.
        if(_raceTime <= GlobalInGameData._pTimeBest)
        {    
            _starsEarned = 3;
        }
        else if(_raceTime <= GlobalInGameData._pTimeBetter)
        {    
            _starsEarned = 2;
        }        
        else if(_raceTime <= GlobalInGameData._pTimeGood)
        {    
            _starsEarned = 1;
        }
        else
        {    
            _starsEarned = 0;
        }

        // Converts the 1-based route number to a 0-based image index; route 1 gives 0, and a route
        // number of 0 gives -1, which hides every part image.
        _raceRouteIndex = GlobalInGameData._pRouteNum - 1;
    }

    private void LookUpAchiData()
    {
        List<Achievement> achievements = null;
        if(Facades<GameDataFacade>.Instance != null)
        {
            // Fetches the completed list, then calls TrackAchievements; with no facade the list
            // stays null and no bars are filled.
            achievements = Facades<GameDataFacade>.Instance.GetAchievementsCompletedThisRace(); 
            Facades<GameDataFacade>.Instance.TrackAchievements();
        }
            
        // Caps the count at the bar count, so 5 completed achievements fill 3 bars and a null list
        // fills none.
        _numAchisToTake = (achievements == null) ? 0 : Mathf.Min(_cNumBars, achievements.Count);

        for(int i = 0 ; i < _cNumBars ; i++)
        {
            // Bars past the count, or whose achievement entry is null, get INVALID ids and image
            // type, which SetAchievementGuiElements hides.
            if((i < _numAchisToTake) && (_bars[i] != null) && (achievements[i] != null))
            {
                _bars[i]._unlocked = achievements[i].HasCompleted;
                _bars[i]._nameId = achievements[i].NameId;
                _bars[i]._descId = achievements[i].DescId;
                _bars[i]._imageType = GetAchiCatagoryImageType(achievements[i].Category);
            }
            else
            {
                _bars[i]._unlocked = false;
                _bars[i]._nameId = GlobalDefines._cInvalidString;
                _bars[i]._descId = GlobalDefines._cInvalidString;
                _bars[i]._imageType = IMAGE_TYPES.INVALID;
            }
        }
    }//end LookUpAchiData();

    /// <summary>
    /// Example: with 2 stars, effects 0 and 1 play at full alpha and speed 0.85, and effect 2 is
    /// set to zero alpha.
    /// </summary>
    void FireRewardEffects(){
        if(!fireRewardsOnce){
            fireRewardsOnce = true;
            for(int i = 0; i < 3; ++i)
            {
                if(_rewardFx[i] != null)
                {
                    if(_starsEarned >= (i + 1))
                    {
                        _rewardFx[i]._pAlpha = 1.0f;
                        _rewardFx[i]._speed = 0.85f;
                        _rewardFx[i].Play();
                    }
                    else
                    {
                        _rewardFx[i]._pAlpha = 0.0f;
                    }
                }
            }
        }
    }//end FireRewardEffects();

    private void SetAchievementGuiElements()
    {
        bool showAchi = true;
        foreach(AchievementBar bar in _bars)
        {
            if(bar == null)
                continue;
            
            // An INVALID image type hides the whole bar: texts, lock, tick and every category
            // icon.
            showAchi = !(bar._imageType == IMAGE_TYPES.INVALID);
            
            if(bar._descText != null)
            {
                bar._descText.active = showAchi;
                bar._descText.guiText = bar._descId;
            }

            if(bar._nameText != null)
            {
                bar._nameText.active = showAchi;
                bar._nameText.guiText = bar._nameId;
            }
            
            // For a shown bar, exactly one of the lock and tick icons is active, depending on
            // _unlocked.
            if(bar._lockedIcon != null)
                bar._lockedIcon.active = showAchi && !bar._unlocked;
            
            if(bar._tickedIcon != null)
                bar._tickedIcon.active = showAchi && bar._unlocked;

            // At most one category icon per bar is active: the one matching the bar's image type.
            if(bar._chi != null)
                bar._chi.active = (showAchi && (bar._imageType == IMAGE_TYPES.CHI));
            
            if(bar._flag != null)
                bar._flag.active = (showAchi && (bar._imageType == IMAGE_TYPES.FLAG));
            
            if(bar._head != null)
                bar._head.active = (showAchi && (bar._imageType == IMAGE_TYPES.HEAD));

            if(bar._parts != null)
                bar._parts.active = (showAchi && (bar._imageType == IMAGE_TYPES.PARTS));
            
            if(bar._stud != null)
                bar._stud.active = (showAchi && (bar._imageType == IMAGE_TYPES.STUD));
            
            if(bar._timer != null)
                bar._timer.active = (showAchi && (bar._imageType == IMAGE_TYPES.TIMER));
        }
    }//end SetAchievementGuiElements();

    /// <summary>
    /// Looks up only the references that are still null. Array entries whose editor object is null
    /// are skipped, so they stay null and every later use checks them.
    /// </summary>
    private void FindGuiObjects()
    {
        if(_timeRace == null)
            FindSingleGuiObject(ref _timeRace_Ed, ref _timeRace);
        
        if(_studsThisRace == null)
            FindSingleGuiObject(ref _studsThisRace_Ed, ref _studsThisRace);

        if(_chiNormal == null)
            FindSingleGuiObject(ref _chiNormal_Ed, ref _chiNormal);
        
        if(_chiGold == null)
            FindSingleGuiObject(ref _chiGold_Ed, ref _chiGold);
        
        if(_resultText == null)
            FindSingleGuiObject(ref _resultText_Ed, ref _resultText);
        
        if(_starOne == null)
            FindSingleGuiObject(ref _starOne_Ed, ref _starOne);
        
        int count = _starTwo_Ed.Length;
        for (int i = 0; i < count; i++)
        {
            if( (_starTwo[i] == null) && (_starTwo_Ed[i] != null))
                FindSingleGuiObject(ref _starTwo_Ed[i], ref _starTwo[i]);
        }
        
        count = _starThree_Ed.Length;
        for (int i = 0; i < count; i++)
        {
            if( (_starThree[i] == null) && (_starThree_Ed[i] != null))
                FindSingleGuiObject(ref _starThree_Ed[i], ref _starThree[i]);
        }
        
        count = _imagesHead_Ed.Length;
        for (int i = 0; i < count; i++)
        {
            if( (_imagesHead[i] == null) && (_imagesHead_Ed[i] != null))
                FindSingleGuiObject(ref _imagesHead_Ed[i], ref _imagesHead[i]);
        }
        
        count = _imagesTorso_Ed.Length;
        for (int i = 0; i < count; i++)
        {
            if( (_imagesTorso[i] == null) && (_imagesTorso_Ed[i] != null))
                FindSingleGuiObject(ref _imagesTorso_Ed[i], ref _imagesTorso[i]);
        }
        
        count = _imagesLegs_Ed.Length;
        for (int i = 0; i < count; i++)
        {
            if( (_imagesLegs[i] == null) && (_imagesLegs_Ed[i] != null))
                FindSingleGuiObject(ref _imagesLegs_Ed[i], ref _imagesLegs[i]);
        }

        count = _timesToBeat_Ed.Length;
        for (int i = 0; i < count; i++)
        {
            if( (_timesToBeat[i] == null) && (_timesToBeat_Ed[i] != null))
                FindSingleGuiObject(ref _timesToBeat_Ed[i], ref _timesToBeat[i]);
        }

        count = _lockedIcons_Ed.Length;
        for (int i = 0; i < count; i++)
        {
            if( (_lockedIcons[i] == null) && (_lockedIcons_Ed[i] != null))
                FindSingleGuiObject(ref _lockedIcons_Ed[i], ref _lockedIcons[i]);
        }
        
        if (_partsParent == null)
            FindSingleGuiObject(ref _partsParent_Ed, ref _partsParent);
        
        if (_achisParent == null)
            FindSingleGuiObject(ref _achisParent_Ed, ref _achisParent);
        
        foreach(AchievementBar bar in _bars)
        {
            if(bar == null)
                continue;

            if (bar._nameText == null)
                FindSingleGuiObject(ref bar._nameText_Ed, ref bar._nameText);
            
            if (bar._descText == null)
                FindSingleGuiObject(ref bar._descText_Ed, ref bar._descText);
            
            if (bar._lockedIcon == null)
                FindSingleGuiObject(ref bar._lockedIcon_Ed, ref bar._lockedIcon);
            
            if (bar._tickedIcon == null)
                FindSingleGuiObject(ref bar._tickedIcon_Ed, ref bar._tickedIcon);
        
            if (bar._chi == null)
                FindSingleGuiObject(ref bar._chi_Ed, ref bar._chi);
        
            if (bar._flag == null)
                FindSingleGuiObject(ref bar._flag_Ed, ref bar._flag);
            
            if (bar._head == null)
                FindSingleGuiObject(ref bar._head_Ed, ref bar._head);
            
            if (bar._parts == null)
                FindSingleGuiObject(ref bar._parts_Ed, ref bar._parts);
        
            if (bar._stud == null)
                FindSingleGuiObject(ref bar._stud_Ed, ref bar._stud);
        
            if (bar._timer == null)
                FindSingleGuiObject(ref bar._timer_Ed, ref bar._timer);
        }
        
        foreach(ElementFxData fx in _rewardFx)
        {
            if((fx != null) && (fx._element == null))
                FindSingleGuiObject(ref fx._element_Ed, ref fx._element);
        }

        if(_vaultPanel == null)
            FindSingleGuiObject(ref _vaultPanel_Ed, ref _vaultPanel);
        
        if(_vaultCodeText == null)
            FindSingleGuiObject(ref _vaultCodeText_Ed, ref _vaultCodeText);
        
        // Deactivates the golden chi effect and marks it unplayed with _dummyInt 0, so the intro
        // can play it once more.
        _goldenChiFx._element_Ed.isActive = false;
        _goldenChiFx._dummyInt = 0;
        _goldenChiFx.Rewind();
    }//end FindGuiObjects();
    
    private void setUpVaultCodes(){
        
        // The list is rebuilt from scratch for each visit; with no game data it stays empty and
        // the vault panel is hidden.
        vaultCodeList.Clear();
        if (_gameData == null)
        {
            _vaultPanel.active = false;
            return;
        }
        //Look for total stars;
        this._gameData.ManageGameData(false,GameDataFacade.DATA_PARAM.STARS_GAINED,ref GlobalDefines._globalDummyValue);
        
        // Total stars gained, read through the shared dummy value; later lookups overwrite that
        // value, so it is copied here.
        int index = (int)GlobalDefines._globalDummyValue.getNumber();
        
        //Get the difference between TOTAL_STARS and the original amount of stars (counter for route needed)
        index -= 21;

        //Code phase, once we've gathered initial requirements;
        // if we have enough stars to unlock the next vault code;
        bool alreadyRedeemed;
        // Example: 27 stars gives 6, then 6 / 3 = 2 and adds 1, giving code slot 3; 21 stars gives
        // slot 1; 20 stars gives -1 and no star code.
        if(index >= 0)
        {    
            
            // get the _new_ route index ( = 1 + number of completed sets of 3)
            index /= 3;
            index++;
    
            // The shared value is set to 1 before each displayed check; the same pattern repeats
            // for slots 7, 8 and 9.
            GlobalDefines._globalDummyValue.setNumber(1);
            
            // check for TOTAL_STARS in range, if so or already displayed then nothing to do
            alreadyRedeemed = this._gameData.ManageSavedVaultCodes(true,GameDataFacade.DATA_PARAM.DISPLAYED,ref GlobalDefines._globalDummyValue, index);
            
            // The code text is read only for slots whose check returns false; it is read into the
            // shared dummy value and copied into the list.
            if (!alreadyRedeemed)
            {
                // show next vault code in range (that's not already displayed)
                _gameData.ManageSavedVaultCodes(false,GameDataFacade.DATA_PARAM.CODE, ref GlobalDefines._globalDummyValue, index);
                vaultCodeList.Add((GlobalDefines._globalDummyValue.getText()));
            }
        }
        
        // Check for PERFECT_GATES_VAULT, add the PERFECT_GATES_VAULT_CODE
        this._gameData.ManageGameData(false,GameDataFacade.DATA_PARAM.PERFECT_GATES_VAULT, ref GlobalDefines._globalDummyValue);
        // Slots 7, 8 and 9 are fixed; each is checked only when its own game-data flag or count
        // matches.
        if (GlobalDefines._globalDummyValue.getBoolean())
        {
            GlobalDefines._globalDummyValue.setNumber(1);
            
            // if already displayed then nothing to do
            alreadyRedeemed = this._gameData.ManageSavedVaultCodes(true,GameDataFacade.DATA_PARAM.DISPLAYED,ref GlobalDefines._globalDummyValue, 7);
            
            if (!alreadyRedeemed)
            {
                // show perfect gates vault code
                this._gameData.ManageSavedVaultCodes(false,GameDataFacade.DATA_PARAM.CODE,ref GlobalDefines._globalDummyValue, 7);
                vaultCodeList.Add((GlobalDefines._globalDummyValue.getText()));
            }
        }
        
        // Check for PERFECT_HOOPS_VAULT, add the PERFECT_HOOPS_VAULT_CODE
        this._gameData.ManageGameData(false,GameDataFacade.DATA_PARAM.PERFECT_HOOPS_VAULT, ref GlobalDefines._globalDummyValue);
        if (GlobalDefines._globalDummyValue.getBoolean())
        {
            GlobalDefines._globalDummyValue.setNumber(1);
            
            // if already displayed then nothing to do
            alreadyRedeemed = this._gameData.ManageSavedVaultCodes(true,GameDataFacade.DATA_PARAM.DISPLAYED,ref GlobalDefines._globalDummyValue, 8);
            
            if (!alreadyRedeemed)
            {
                // show perfect hoops vault code
                this._gameData.ManageSavedVaultCodes(false,GameDataFacade.DATA_PARAM.CODE,ref GlobalDefines._globalDummyValue, 8);
                vaultCodeList.Add((GlobalDefines._globalDummyValue.getText()));
            }
        }
        
        // Check for all stages complete
        this._gameData.ManageGameData(false,GameDataFacade.DATA_PARAM.STAGES_COMPLETE, ref GlobalDefines._globalDummyValue);
        // Only a stages-complete value of exactly 2 leads to the slot 9 check.
        if (GlobalDefines._globalDummyValue.getNumber() == 2)
        {
            GlobalDefines._globalDummyValue.setNumber(1);
            
            // if already displayed then nothing to do
            alreadyRedeemed = this._gameData.ManageSavedVaultCodes(true,GameDataFacade.DATA_PARAM.DISPLAYED,ref GlobalDefines._globalDummyValue, 9);
            
            if (!alreadyRedeemed)
            {
                // show go orange vault code
                this._gameData.ManageSavedVaultCodes(false,GameDataFacade.DATA_PARAM.CODE,ref GlobalDefines._globalDummyValue, 9);
                vaultCodeList.Add((GlobalDefines._globalDummyValue.getText()));
            }
        }
        
        if(vaultCodeList.Count > 0){
            // Walks backward so each removal does not shift entries still to be checked; null,
            // empty and "1" entries are dropped.
            for(int g = vaultCodeList.Count - 1; g >= 0; --g)
            {
                if(((vaultCodeList[g] == null) || (vaultCodeList[g] == GlobalDefines._cEmptyString) || (vaultCodeList[g] == "1")))
                {
                    vaultCodeList.RemoveAt(g);
                }
            }
        }
        
        // With codes left, vault mode starts as soon as the intro ends, and _screenCounter
        // restarts so later rotations count from zero.
        if(vaultCodeList.Count > 0){
            _countDownTimer = _cVaultTime;
            showVaultCodes = true;
            showVaultCodesMaster = true;
            _screenCounter = 0;
            
            // The first code is shown and both rotation panels are turned off only when the code
            // text object exists.
            if(_vaultCodeText != null){
                _vaultCodeText.guiText = vaultCodeList[0];
                _vaultCodeText.Refresh(true);
				_partsParent.active = false;
				_achisParent.active = false;
            }
        } else {
            // With no codes, the vault panel is hidden and the normal rotation timer is used.
            _vaultPanel.active = false;
            _achisParent.active = false;
            _countDownTimer = _cRotationTime;
        }
        
    }//End setUpVaultCodes();
    /// <summary>
    /// Called on refresh, on location change, when the parts panel returns after a swap, after the
    /// vault codes and at the end of the intro; music is requested on each call.
    /// </summary>
    private void SetItemGuiElements()
    {
        if(_resultText != null)
        {
            _resultText.guiText = ((_raceTime <= _timeToBeat) ? _cTextId_Win : _cTextId_Lose);
            _resultText.Refresh(true);
        }
        
        if(SoundManager.Instance != null)
        {
            if(_raceTime <= _timeToBeat)
            {
                SoundManager.Instance.PlayMusic("playfultribes_02_Race win", false);
            }
            else
            {
                SoundManager.Instance.PlayMusic("lavalthelion_02_Race results lose", false);
            }
        }
        
        if(_timeRace != null)
        {
            // Example: 125.7 seconds gives 2 minutes and 5.7 seconds, shown as 02:05; the fraction
            // is dropped, not rounded.
            int minutes = Mathf.FloorToInt(_raceTime / 60.0f);
            float seconds = _raceTime - (minutes * 60.0f);
            string valText = minutes.ToString("D2") +":";
            valText += ((int)Mathf.Floor(seconds)).ToString("D2");
            _timeRace.guiText = valText;
            _timeRace.Refresh(true);
        }
        
        float tempTime = GlobalInGameData._pTimeGood;
        // Target times come straight from the global race data, not from the fields filled by
        // LookUpInitialData.
        if(_timesToBeat[0] != null)
        {
            int minutes = Mathf.FloorToInt(tempTime / 60.0f);
            float seconds = tempTime - (minutes * 60.0f);
            string valText = minutes.ToString("D2") +":";
            valText += ((int)Mathf.Floor(seconds)).ToString("D2");
            _timesToBeat[0].guiText = valText;
            _timesToBeat[0].Refresh(true);
        }
        
        tempTime = GlobalInGameData._pTimeBetter;
        if(_timesToBeat[1] != null)
        {
            int minutes = Mathf.FloorToInt(tempTime / 60.0f);
            float seconds = tempTime - (minutes * 60.0f);
            string valText = minutes.ToString("D2") +":";
            valText += ((int)Mathf.Floor(seconds)).ToString("D2");
            _timesToBeat[1].guiText = valText;
            _timesToBeat[1].Refresh(true);
        }
        
        tempTime = GlobalInGameData._pTimeBest;
        if(_timesToBeat[2] != null)
        {
            int minutes = Mathf.FloorToInt(tempTime / 60.0f);
            float seconds = tempTime - (minutes * 60.0f);
            string valText = minutes.ToString("D2") +":";
            valText += ((int)Mathf.Floor(seconds)).ToString("D2");
            _timesToBeat[2].guiText = valText;
            _timesToBeat[2].Refresh(true);
        }

        if(_studsThisRace != null)
        {
            // Formatted with the invariant culture so grouping does not depend on the device;
            // 100000 shows as 100,000.
            _studsThisRace.guiText = String.Format(CultureInfo.InvariantCulture, "{0:N0}", _studsCollectedThisRace);
            _studsThisRace.Refresh(true);
        }
        
        if(_chiNormal != null)
        {
            _chiNormal.guiText = _chiCollectedThisRace.ToString();
            _chiNormal.Refresh(true);
        }
        
        if(_chiGold != null)
        {
            _chiGold.guiText = _chiGoldCollectedThisRace.ToString();
            _chiGold.Refresh(true);
        }
        
        if(_starOne != null)
        {
            _starOne.visible = _starsEarned >= 1;
            _starOne.Refresh(true);
        }
        
        // The legs image matches the route index; a negative index leaves all 18 slots inactive.
        for (int i = 0; i <= _characterIdMax; i++)
        {
            if(_imagesLegs[i] != null)
            {
                _imagesLegs[i].active = ((_raceRouteIndex >= 0))
                    && (i == _raceRouteIndex);
                _imagesLegs[i].Refresh(true);
            }
        }
        
        // The lock is first shown for fewer than one star; with game data it then stays visible
        // only if the shop query leaves holder at 0 for the route resident's legs.
        if (_lockedIcons[0] != null)
        {
            _lockedIcons[0].visible = _starsEarned < 1;
            if (_lockedIcons[0].visible && (_gameData != null))
            {
                int holder = 0;
                _gameData.ManageShopItem(GameDataFacade.SHOP_ITEM.LEG,
                                        GlobalDefines.NameEnum(GlobalInGameData._pRouteResident),
                                        true, false, ref holder);
                _lockedIcons[0].visible = holder == 0;
            }
            _lockedIcons[0].Refresh(true);
        }
        
        // Both second-star objects follow the same star test.
        for (int i = 0; i < _starTwo.Length; i++)
        {
            if(_starTwo[i] != null)
            {
                _starTwo[i].visible = _starsEarned >= 2;
                _starTwo[i].Refresh(true);
            }
        }
        
        for (int i = 0; i <= _characterIdMax; i++)
        {
            if(_imagesTorso[i] != null)
            {
                _imagesTorso[i].active = ((_raceRouteIndex >= 0))
                    && (i == _raceRouteIndex);
                _imagesTorso[i].Refresh(true);
            }
        }

        // Same lock rule as the legs, applied to the torso with a two-star threshold.
        if (_lockedIcons[1] != null)
        {
            _lockedIcons[1].visible = _starsEarned < 2;
            if (_lockedIcons[1].visible && (_gameData != null))
            {
                int holder = 0;
                _gameData.ManageShopItem(GameDataFacade.SHOP_ITEM.TORSO,
                                        GlobalDefines.NameEnum(GlobalInGameData._pRouteResident),
                                        true, false, ref holder);
                _lockedIcons[1].visible = holder == 0;
            }
            _lockedIcons[1].Refresh(true);
        }
        
        for (int i = 0; i < _starThree.Length; i++)
        {
            if(_starThree[i] != null)
            {
                _starThree[i].visible = _starsEarned >= 3;
                _starThree[i].Refresh(true);
            }
        }
        
        for (int i = 0; i <= _characterIdMax; i++)
        {
            if(_imagesHead[i] != null)
            {
                _imagesHead[i].active = ((_raceRouteIndex >= 0))
                    && (i == _raceRouteIndex);
                _imagesHead[i].Refresh(true);
            }
        }
        
        // Same lock rule applied to the head with a three-star threshold.
        if (_lockedIcons[2] != null)
        {
            _lockedIcons[2].visible = _starsEarned < 3;
            if (_lockedIcons[2].visible && (_gameData != null))
            {
                int holder = 0;
                _gameData.ManageShopItem(GameDataFacade.SHOP_ITEM.HEAD,
                                        GlobalDefines.NameEnum(GlobalInGameData._pRouteResident),
                                        true, false, ref holder);
                _lockedIcons[2].visible = holder == 0;
            }
            _lockedIcons[2].Refresh(true);
        }        
    }//end SetItemGuiElements();

    /// <summary>
    /// Steps are frame-driven. At step 4 the panel moves 0.05 per frame from 1 to 0.08, which takes
    /// 19 frames, and then the award sound plays. Step 3 waits one second, step 2 waits a further
    /// 1.5 seconds.
    /// </summary>
    void doIntroUpdate()
    {
        switch(doIntro){
            case 4: //RESULTS BACKPLATE
                if(_resultPanel_Ed._object.bounds.xoffset > _resultsBaseXOffset)
                {
                    // The offset snaps to its base once it passes it, so it never ends below the
                    // base.
                    _resultPanel_Ed._object.bounds.xoffset -= .05f;
                    if(_resultPanel_Ed._object.bounds.xoffset <= _resultsBaseXOffset){
                        _resultPanel_Ed._object.bounds.xoffset = _resultsBaseXOffset;
                        doIntro--;
                        _holdTimer = 0;
                        SoundManager.Instance.PlayOneShot3DSound("Menu_Award", Vector3.zero);
                    }
                }
                break;
            case 3: //CHI
                _holdTimer += Time.deltaTime;
                // _holdTimer is reset only when the chi effect starts; with zero stars step 2
                // starts with the timer already at one second or more, so it ends about half a
                // second later.
                if(_holdTimer >= 1f){
                    if(_starsEarned > 0)
                    {
                        _goldenChiFx._element_Ed.isActive = true;
                        _holdTimer = 0;
                        UpdateEffects();
                    }
                    doIntro--;
                }
                break;
            case 2:
                // Called each frame in step 2, but the effect and sound start only once because of
                // the _dummyInt flag.
                UpdateEffects();
                _holdTimer += Time.deltaTime;
                if(_holdTimer >= 1.5f){
                    doIntro = 0;
                    // Puts the other panels at their resting offsets only now, so they appear
                    // after the results panel has settled.
                    _vaultPanel_Ed._object.bounds.xoffset = _vaultBaseXOffset;
                    _partsParent_Ed._object.bounds.xoffset = _partsBaseXOffset;
                    _achisParent_Ed._object.bounds.xoffset = _achisBaseXOffset;
                    
                    //Animation finished;
                    if(!showVaultCodes){
                        _partsParent.active = true;
                        SetItemGuiElements();
                    }
                }
                break;
            default:
                break;
        }
    }//end doIntroUpdate();

    /// <summary>
    /// Plays the golden chi effect and the pickup sound once; a later FindGuiObjects resets
    /// _dummyInt so it can play again.
    /// </summary>
    void UpdateEffects(){
        if(_goldenChiFx != null)
        {
            if(_goldenChiFx._dummyInt != 1)
            {
                _goldenChiFx.Play();
                _goldenChiFx._dummyInt = 1;
                SoundManager.Instance.PlayOneShot3DSound("Chi_Pickup",Vector3.zero);
            }
        }
    }//end UpdateEffects();
}//end class ScreenControllerEndRace

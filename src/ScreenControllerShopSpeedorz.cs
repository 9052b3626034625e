/*
 * Runs the speedor shop carousel: the selected speedor in the centre, with wrapped-around
 * neighbours on the left and right. Three parallel ImageData lists are rebuilt from the editor
 * lists on each location change, then trimmed of unused characters and reordered so unlocked
 * speedors come first. Because of this, list position and character id differ, and every lookup
 * translates between them. The required order is: FindGuiObjects, LookUpInitialSpeedor,
 * LookUpDataForCurrentSpeedor, SetSpeedorGuiElements. The _current* fields carry state from the
 * data lookup to the redraw. Buying deducts studs, stores ownership and saves, then equips, which
 * writes the SPEEDOR game value and saves again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class ScreenControllerShopSpeedorz : ScreenController
{
    /// <summary>
    /// Shader alpha levels: full for an owned centre image, dimmer for an unowned one, and dimmest
    /// for the side images and side lock icons.
    /// </summary>
    private const float _cAlphaUsable = 1.0f;
    private const float _cAlphaUnUsable = 0.65f;
    private const float _cAlphaOnSide = 0.45f;

    public GUIEd_Object _buyButton_Ed;
    public GUIEd_Object _equipButton_Ed;
    public GUIEd_Object _lockedButton_Ed;
    public GUIEd_Object _equippedButton_Ed;
    public GUIEd_Object _needStudsButton_Ed;

    public GUIEd_Object _lockedIcon_Ed;
    public GUIEd_Object _lockedIconLeft_Ed;
    public GUIEd_Object _lockedIconRight_Ed;
    public GUIEd_Object _studsLabel_Ed;
    public GUIEd_Object _spaceCentre_Ed;
    public GUIEd_Object _spaceLeft_Ed;
    public GUIEd_Object _spaceRight_Ed;
    public GUIEd_Object _speedorName_Ed;
    public GUIEd_Object _speedorPrice_Ed;
    /// <summary>
    /// Editor lists for the centre, right and left slots; each one's position matches the character
    /// id it shows, because FindGuiObjects sets _actualCharId from that position.
    /// </summary>
    public List<GUIEd_Object> _speedorImages_Ed;
    public List<GUIEd_Object> _speedorImagesRight_Ed;
    public List<GUIEd_Object> _speedorImagesLeft_Ed;

    public GUIEd_Object[] _speedBlocks_Ed;
    public GUIEd_Object[] _handleBlocks_Ed;

    /// <summary>
    /// Runtime lists rebuilt from the editor lists and then trimmed and reordered; all three are
    /// changed the same way so one position means the same character in each.
    /// </summary>
    List<ImageData> _speedorImages = new List<ImageData>((int)GlobalDefines.CHARACTERS.NUM_CHARACTERS);
    List<ImageData> _speedorImagesLeft = new List<ImageData>((int)GlobalDefines.CHARACTERS.NUM_CHARACTERS);
    List<ImageData> _speedorImagesRight = new List<ImageData>((int)GlobalDefines.CHARACTERS.NUM_CHARACTERS);

    private GUIObject _buyButton;
    private GUIObject _equipButton;
    private GUIObject _lockedButton;
    private GUIObject _equippedButton;
    private GUIObject _needStudsButton;

    private GUIObject _lockedIcon;
    private GUIObject _lockedIconLeft;
    private GUIObject _lockedIconRight;
    private GUIObject _studsLabel;
    private GUIObject _spaceCentre;
    private GUIObject _spaceLeft;
    private GUIObject _spaceRight;
    private GUIObject _speedorName;
    private GUIObject _speedorPrice;

    private GUIObject[] _speedBlocks;
    private GUIObject[] _handleBlocks;

    /// <summary>
    /// Highest valid list index for wrap-around; reset from the editor list count on initialise and
    /// again after weeding.
    /// </summary>
    private int _charIdMax = (int)GlobalDefines.CHARACTERS.NUM_CHARACTERS - 1;
    private int _numSpeedBlocks;
    private int _numHandleBlocks;

    // data
    private int _charInitial;
    /// <summary>
    /// Carousel position in _speedorImages, not a character id; use GetCharacterIdOfListIndex to
    /// get the id.
    /// </summary>
    private int _currentCharacter;

    /// <summary>
    /// Values for the centre speedor, filled by LookUpDataForCurrentSpeedor and read by the buttons
    /// and SetSpeedorGuiElements.
    /// </summary>
    private int _currentPriceValue;
    private bool _currentLocked;
    private bool _currentLeftLocked;
    private bool _currentRightLocked;
    private bool _currentOwned;
    private bool _currentEquiped;
    private bool _currentAffordable;
    private float _currentSpeed;
    private float _currentHandle;
    private string _currentName;

    /// <summary>
    /// Scratch ref targets, needed because an element read through a List indexer cannot be passed
    /// by ref to FindSingleGuiObject.
    /// </summary>
    private GUIObject _dummyPasser;
    private GUIEd_Object _dummyPasser_Ed;

    /// <summary>
    /// Holds the locked entries while ReOrderUnlockedSpeedorz moves them to the end of each list.
    /// </summary>
    private List<ImageData> _tempHolderList = new List<ImageData>((int)GlobalDefines.CHARACTERS.NUM_CHARACTERS);

    //----------------------------------------------------------------
    #region chara getters

    private int _pCharCentreIndex
    {
        get
        {
            return _currentCharacter;
        }
        // The setter wraps, so the ++ and -- used by the cycle handlers go around the carousel.
        // Example with _charIdMax 5: setting -1 gives 5 and setting 6 gives 0. Any negative value
        // goes to the last index, and any value past the end goes to 0.
        set
        {
            _currentCharacter = value;
            // cycle
            if (_currentCharacter < 0)
                _currentCharacter = _charIdMax;
            if (_currentCharacter > _charIdMax)
                _currentCharacter = 0;
        }
    }

    //----------------------------------------------------------------
    private int _pCharLeftIndex
    {
        get
        {
            // Left neighbour wraps the same way; with the centre at 0 and _charIdMax 5 it returns
            // 5.
            int index = this._pCharCentreIndex - 1;
            // cycle
            if (index < 0)
                index = _charIdMax;
            if (index > _charIdMax)
                index = 0;
            return index;
        }
    }

    //----------------------------------------------------------------
    private int _pCharRightIndex
    {
        get
        {
            // Right neighbour; with the centre at 5 and _charIdMax 5 it returns 0.
            int index = this._pCharCentreIndex + 1;
            // cycle
            if (index < 0)
                index = _charIdMax;
            if (index > _charIdMax)
                index = 0;
            return index;
        }
    }

    //----------------------------------------------------------------
    bool _pCanBuyCurrent
    {
        get
        {
            // Buying needs the speedor to be unlocked, not yet owned, and affordable at the price
            // last looked up.
            return (!_currentLocked && !_currentOwned && _currentAffordable);
        }
    }

    //----------------------------------------------------------------
    bool _pCanEquipCurrent
    {
        get
        {
            // Equipping needs the speedor to be unlocked, owned, and not already the equipped one.
            return (!_currentLocked && _currentOwned && !_currentEquiped);
        }
    }
    #endregion chara getters

    //----------------------------------------------------------------
    protected override void OnInitialiseInherited()
    {
        // NB: if the size of the blocks aarrys are not the same as the blocks themselfs... there will be a mismatch in G/Ed :S
        if(_speedBlocks == null || _speedBlocks.Length != _speedBlocks_Ed.Length)
            _speedBlocks = new GUIObject[_speedBlocks_Ed.Length];
        // Block arrays are reallocated only when missing or sized differently from their editor
        // arrays, because FindGuiObjects indexes both arrays with the editor length.
        if(_handleBlocks == null || _handleBlocks.Length != _handleBlocks_Ed.Length)
            _handleBlocks = new GUIObject[_handleBlocks_Ed.Length];

        // Sets the wrap limit from the editor list before any weeding; WeedOutUnusedSpeedorz
        // lowers it later.
        _charIdMax = _speedorImages_Ed.Count - 1;
        _numSpeedBlocks = _speedBlocks.Length;
        _numHandleBlocks = _handleBlocks.Length;
    }

    //----------------------------------------------------------------
    protected override void OnScreenActivatedInherited()
    {
    }    

    //----------------------------------------------------------------
    protected override void OnScreenDeactivatedInherited()
    {
    }

    //----------------------------------------------------------------
    protected override void OnUpdateInherited()
    {
    }

    //----------------------------------------------------------------
    protected override void OnLateUpdateInherited()
    {
    }

    //----------------------------------------------------------------
    protected override void OnRefreshInherited()
    {
        // A refresh redraws from the cached _current* values without reading game data again.
        SetSpeedorGuiElements();
    }

    //----------------------------------------------------------------
    protected override void OnLocationChangeInherited(string[] info)
    {
        // make sure we have the correct objects, in the correct order
        FindGuiObjects();

        // first time we start the game
        if(_gameData != null && !GlobalInGameData._hasLoadedAchis)
        {
            // The global flag is set first, so the loaded stat transfer runs only while the flag
            // is false, which is once unless something else clears it.
            GlobalInGameData._hasLoadedAchis = true;
            _gameData.TransferLoadedStatData();
        }

        // look at our current speedor selection and init our data
        LookUpInitialSpeedor();

        // populate ui objects data
        LookUpDataForCurrentSpeedor();

        // set the ui
        SetSpeedorGuiElements();
    }

    //----------------------------------------------------------------
    void OnScreenLeave()
    {
        // hand flow control back to controller (who'll decide if the whole game is over)
        if (GlobalInGameData._firstTimePLay && GlobalInGameData._firstTimeEntry)
        {
            // CharacterShop is chosen only while both first-time flags hold;
            // ScreenControllerShopFront clears _firstTimeEntry on activation, so after that this
            // always goes to ShopFront.
            Facades<FlowFacade>.Instance.FollowLink("CharacterShop");
        }
        else
        {
            Facades<FlowFacade>.Instance.FollowLink("ShopFront");
        }
    }

    //----------------------------------------------------------------
    void OnBackButton()
    {
        // Plays the back sound and then takes the same exit route as any other leave.
        SoundManager.Instance.PlayOneShot3DSound("Menu_Back_02", Vector3.zero);
        this.OnScreenLeave();
    }

    //----------------------------------------------------------------
    void SaveSpeedorShopData()
    {
        // save it
        if (_gameData != null)
        {
            // Saves three keys because a purchase changes studs, shop ownership, and the equipped
            // speedor.
            _gameData.Save("money");
            _gameData.Save("shopItems");
            _gameData.Save("character");
        }
    }

    //----------------------------------------------------------------
    void OnCycleValuesLeft()
    {
        // The wrapping setter moves the index; the data must then be read again before the redraw,
        // because SetSpeedorGuiElements only reads the cached _current* fields.
        this._pCharCentreIndex--;
        LookUpDataForCurrentSpeedor();
        SetSpeedorGuiElements();
    }

    //----------------------------------------------------------------
    void OnCycleValuesRight()
    {
        this._pCharCentreIndex++;
        LookUpDataForCurrentSpeedor();
        SetSpeedorGuiElements();
    }

    //----------------------------------------------------------------
    void OnBuyPressed()
    {
        // When buying is not allowed, nothing happens between the two log lines.
        Debug.Log("ScreenControllerShopSpeedorz::OnBuyPressed()");
        // we have enough, un owned, and have no need to ask for more studs
        if (this._pCanBuyCurrent)
        {
            // subtract
            this.UpdateStudValue(-_currentPriceValue);

            // we own it now...
            _currentOwned = true;

            // set the new data to our shard data class
            _charInitial = this.GetCharacterIdOfListIndex(_pCharCentreIndex);
            // _currentOwned is set first because SetDataForCurrentSpeedor(true) writes ownership
            // as 1 or 0 from that field.
            SetDataForCurrentSpeedor(true);

            // save it
            SaveSpeedorShopData();

            // init ui again
            SetSpeedorGuiElements();
        
            // Statistics are updated only when that facade instance exists.
            if (Facades<StatisticsFacade>.Instance != null)
            {
                Facades<StatisticsFacade>.Instance.modifyStat("game", "speedorzBought", 1f);
                Facades<StatisticsFacade>.Instance.Save();
            }

            // track
            Facades<TrackingFacade>.Instance.LogCustomMetric(_currentName);

            SoundManager.Instance.PlayOneShot3DSound("Buy", Vector3.zero);
            // Since the speedor is now owned and still unlocked, the equip check passes unless it
            // is already equipped, so a purchase is equipped right away.
            this.OnEquipPressed();
        }
        Debug.Log("ScreenControllerShopSpeedorz::~OnBuyPressed()");
    }

    //----------------------------------------------------------------
    void OnEquipPressed()
    {
        // unlocked, owned and not yet equipped
        if (this._pCanEquipCurrent)
        {
            // we equip it now...
            _charInitial = this.GetCharacterIdOfListIndex(_pCharCentreIndex);
            // Set before the write and the redraw, so the equipped button shows at once and the
            // equip button hides.
            _currentEquiped = true;

            // set the new data to our shard data class
            SetDataForCurrentSpeedor(false);

            // save it
            SaveSpeedorShopData();
            
            // init ui again
            SetSpeedorGuiElements();

            // Logs the same metric name as a purchase, so a buy followed by its automatic equip
            // logs it twice.
            Facades<TrackingFacade>.Instance.LogCustomMetric(_currentName);
        }
    }
    
    //----------------------------------------------------------------
    void OnButtonReleaseDone()
    {
        // Ignores the release while the selected speedor is unaffordable or locked, so the player
        // cannot leave the shop with it showing.
        if (_needStudsButton.active)
            return;
        if (_lockedButton.active)
            return;

        if (GlobalInGameData._firstTimePLay && GlobalInGameData._firstTimeEntry)
        {
            // On first play this exits to the tournament selection and clears _firstTimePLay, so
            // later visits exit to ShopFront.
            Facades<FlowFacade>.Instance.FollowLink("TournamentSelect");
            // no longer first time!
            GlobalInGameData._firstTimePLay = false;
        }
        else
        {
            Facades<FlowFacade>.Instance.FollowLink("ShopFront");
        }
    }

    //----------------------------------------------------------------
    #region data control

    //----------------------------------------------------------------
    void LookUpInitialSpeedor()
    {
        // Without game data the centre index keeps its previous value.
        if (_gameData == null)
            return;

        // id
        if (_gameData.ManageGameData(false, GameDataFacade.DATA_PARAM.SPEEDOR, ref GlobalDefines._globalDummyValue))
        {
            // The stored speedor name is turned into a character id and then into a list position,
            // because the lists have been trimmed and reordered; an id that is not found gives
            // position 0.
            _pCharCentreIndex = this.GetListIndexOfCharacterId(GlobalDefines.NameId(GlobalDefines._globalDummyValue.String));
        }
        else
        {
            _pCharCentreIndex = 0;
        }
        // Takes the character id from the resolved list position, which handles the fallback to
        // position 0 as well.
        _charInitial = this.GetCharacterIdOfListIndex(_pCharCentreIndex);
    }

    //----------------------------------------------------------------
    void LookUpDataForCurrentSpeedor()
    {
        // Without game data, every _current* field keeps the value from the previous speedor
        // shown.
        if (_gameData == null)
            return;

        // Translates the carousel position into the character id that all the data calls are keyed
        // by.
        int speedorId = GetCharacterIdOfListIndex(this._pCharCentreIndex);

        _currentName = GlobalDefines._cInvalidString;
        if (_gameData.ManageSpeedorData(false, GameDataFacade.DATA_PARAM.NAME_ID_SPDR, ref GlobalDefines._globalDummyValue, GlobalDefines.NameString(speedorId)))
        {
            _currentName = GlobalDefines._globalDummyValue.getText();
        }

        // Each numeric field is preset to this placeholder and overwritten only if the read
        // succeeds; the affordability check below treats the placeholder price as not buyable.
        _currentPriceValue = 9898989;
        if (_gameData.ManageSpeedorData(false, GameDataFacade.DATA_PARAM.PRICE_SPDR, ref GlobalDefines._globalDummyValue, GlobalDefines.NameString(speedorId)))
        {
            _currentPriceValue = (int)GlobalDefines._globalDummyValue.getNumber();
        }

        _currentSpeed = 9898989;
        if (_gameData.ManageSpeedorData(false, GameDataFacade.DATA_PARAM.SPEED_BARS, ref GlobalDefines._globalDummyValue, GlobalDefines.NameString(speedorId)))
        {
            // Bar counts are cast to int, so a stored 3.7 becomes 3 bars.
            _currentSpeed = (int)GlobalDefines._globalDummyValue.getNumber();
        }

        _currentHandle = 9898989;
        if (_gameData.ManageSpeedorData(false, GameDataFacade.DATA_PARAM.HANDLING_BARS, ref GlobalDefines._globalDummyValue, GlobalDefines.NameString(speedorId)))
        {
            _currentHandle = (int)GlobalDefines._globalDummyValue.getNumber();
        }

        int command = 9898989;
        // Passing true as the third argument reads the lock state; only a result of 1 counts as
        // unlocked, so a call that leaves command unchanged means locked.
        _gameData.ManageShopItem(GameDataFacade.SHOP_ITEM.SPEEDOR, (GlobalDefines.CHARACTERS)speedorId, true, false, ref command);
        _currentLocked = !(command == 1);
        command = 9898989;
        // Passing false reads ownership instead; again, only 1 counts as owned.
        _gameData.ManageShopItem(GameDataFacade.SHOP_ITEM.SPEEDOR, (GlobalDefines.CHARACTERS)speedorId, false, false, ref command);
        _currentOwned = (command == 1);

        _gameData.ManageGameData(false, GameDataFacade.DATA_PARAM.SPEEDOR, ref GlobalDefines._globalDummyValue);
        // Equipped means the stored SPEEDOR text matches this character's name string.
        _currentEquiped = GlobalDefines._globalDummyValue.getText() == GlobalDefines.NameString(speedorId);

        // do we have enough money to get this one? is the price valid and do we have less money than the item price?
        _currentAffordable = _currentPriceValue != 9898989 && !(_currentPriceValue > _currentStudsValue);

        // The neighbours' lock states are read only to drive the left and right lock icons.
        command = 9898989;
        _gameData.ManageShopItem(GameDataFacade.SHOP_ITEM.SPEEDOR, (GlobalDefines.CHARACTERS)GetCharacterIdOfListIndex(_pCharLeftIndex), true, false, ref command);
        _currentLeftLocked = !(command == 1);
        command = 9898989;
        _gameData.ManageShopItem(GameDataFacade.SHOP_ITEM.SPEEDOR, (GlobalDefines.CHARACTERS)GetCharacterIdOfListIndex(_pCharRightIndex), true, false, ref command);
        _currentRightLocked = !(command == 1);
    }

    //----------------------------------------------------------------
    void SetDataForCurrentSpeedor(bool bought)
    {
        if (_gameData == null)
            return;

        // A purchase writes the ownership flag for the centre character (the fourth argument true
        // writes instead of reading); otherwise the centre character's name string is written as
        // the equipped SPEEDOR value.
        if (bought)
        {
            int newValue = this._currentOwned ? 1 : 0;
            _gameData.ManageShopItem(GameDataFacade.SHOP_ITEM.SPEEDOR, (GlobalDefines.CHARACTERS)GetCharacterIdOfListIndex(_pCharCentreIndex), false, true, ref newValue);
        }
        else
        {
            // The value is passed through the shared dummy value, so it must be set immediately
            // before the write call.
            GlobalDefines._globalDummyValue.setText(GlobalDefines.NameString(GetCharacterIdOfListIndex(_pCharCentreIndex)));
            _gameData.ManageGameData(true, GameDataFacade.DATA_PARAM.SPEEDOR, ref GlobalDefines._globalDummyValue);
        }
    }

    //----------------------------------------------------------------
    // nb: remove all un-needed chars from the array
    void WeedOutUnusedSpeedorz()
    {
        // reverse for so we dont skip any
        for (int i = (int)GlobalDefines.CHARACTERS.NUM_CHARACTERS; i >= 0; --i)
        {
            // not a player start or a speedorz share fella then skip
            if (!GlobalDefines.IsPlayerStartCharacter(i) && !GlobalDefines.DoesCharacterShareSpeedor(i))
                continue;

            // deactivate if this is not a chosen character
            if (i != (int)GlobalInGameData._pVariablePlayerCharacter)
            {
                // Images of removed characters are deactivated first so they do not stay on screen
                // after leaving the lists.
                if (_speedorImages[i]._guiObj != null)
                    _speedorImages[i]._guiObj.active = false;
                if (_speedorImagesLeft[i]._guiObj != null)
                    _speedorImagesLeft[i]._guiObj.active = false;
                if (_speedorImagesRight[i]._guiObj != null)
                    _speedorImagesRight[i]._guiObj.active = false;
                // remove from all array list
                _speedorImages.RemoveAt(i);
                // The same position is removed from all three lists so they stay aligned; walking
                // downward keeps the positions still to be visited unchanged. Example: if
                // characters 2 and 3 qualify and the player is 3, position 2 is removed and
                // character 3 moves to position 2, keeping _actualCharId 3.
                _speedorImagesLeft.RemoveAt(i);
                _speedorImagesRight.RemoveAt(i);
            }
        }
        // update the max index
        _charIdMax = _speedorImages.Count - 1;
    }

    //----------------------------------------------------------------
    void ReOrderUnlockedSpeedorz()
    {
        // Moves locked speedors behind unlocked ones in each list while keeping each group's
        // order. Example: ids [0 locked, 1 unlocked, 2 locked, 3 unlocked] become [1, 3, 0, 2].
        if (_gameData == null)
            return;

        // value to compare with
        int command = 9898989;
        // clear out temp array
        _tempHolderList.Clear();
        #region reodering the gui objects for the locked speedorz until all non locked are on the left
        // reverse so we dont skip any
        for (int i = _speedorImages.Count - 1; i > -1; --i)
        {
            // skip if null
            if (_speedorImages[i] == null)
                continue;
            // reset command
            command = 9898989;
            // pass through the locked () -> shops 1, 3
            _gameData.ManageShopItem(GameDataFacade.SHOP_ITEM.SPEEDOR, (GlobalDefines.CHARACTERS)_speedorImages[i]._actualCharId, true, false, ref command);
            // if its locked push us onto the temp at position 0
            if (command != 1)
            {
                // always insert us @ position 0
                _tempHolderList.Insert(0, _speedorImages[i]);
                // remove from main list
                _speedorImages.RemoveAt(i);
            }
        }
        // add the temp to the back of the current grid
        _speedorImages.AddRange(_tempHolderList);
        // clear out temp array
        _tempHolderList.Clear();

        // reverse so we dont skip any
        for (int i = _speedorImagesLeft.Count - 1; i > -1; --i)
        {
            // skip if null
            if (_speedorImagesLeft[i] == null)
                continue;
            // reset command
            command = 9898989;
            // pass through the locked () -> shops 1, 3
            _gameData.ManageShopItem(GameDataFacade.SHOP_ITEM.SPEEDOR, (GlobalDefines.CHARACTERS)_speedorImagesLeft[i]._actualCharId, true, false, ref command);
            // if its locked push us onto the temp at position 0
            if (command != 1)
            {
                // always insert us @ position 0
                _tempHolderList.Insert(0, _speedorImagesLeft[i]);
                // remove from main list
                _speedorImagesLeft.RemoveAt(i);
            }
        }
        // add the temp to the back of the current grid
        _speedorImagesLeft.AddRange(_tempHolderList);
        // clear out temp array
        _tempHolderList.Clear();

        // reverse so we dont skip any
        for (int i = _speedorImagesRight.Count - 1; i > -1; --i)
        {
            // skip if null
            if (_speedorImagesRight[i] == null)
                continue;
            // reset command
            command = 9898989;
            // pass through the locked () -> shops 1, 3
            _gameData.ManageShopItem(GameDataFacade.SHOP_ITEM.SPEEDOR, (GlobalDefines.CHARACTERS)_speedorImagesRight[i]._actualCharId, true, false, ref command);
            // if its locked push us onto the temp at position 0
            if (command != 1)
            {
                // always insert us @ position 0
                _tempHolderList.Insert(0, _speedorImagesRight[i]);
                // remove from main list
                _speedorImagesRight.RemoveAt(i);
            }
        }
        // add the temp to the back of the current grid
        _speedorImagesRight.AddRange(_tempHolderList);
        #endregion
    }

    //----------------------------------------------------------------
    int GetListIndexOfCharacterId(int charId)
    {
        // Starting at -1 and incrementing before the null check keeps index equal to the list
        // position, even past null entries.
        int index = -1;
        foreach (ImageData id in _speedorImages)
        {
            index += 1;
            if (id == null)
                continue;
            if (id._actualCharId == charId)
                return index;
        }
        // An id that is not found maps to position 0, the same result as a match at position 0.
        return 0;
    }

    //----------------------------------------------------------------
    int GetCharacterIdOfListIndex(int listIndex)
    {
        // An index past the end, or a null entry, gives character id 0.
        if (listIndex < _speedorImages.Count && _speedorImages[listIndex] != null)
        {
            return _speedorImages[listIndex]._actualCharId;
        }
        return 0;
    }
    #endregion

    #region gui control
    //----------------------------------------------------------------
    void SetSpeedorGuiElements()
    {
        // turn all off
        foreach (GUIEd_Object ged in _speedorImages_Ed)
        {
            // Hides every editor image, including those weeded out of the lists, before the three
            // current ones are switched back on.
            if (ged == null)
                continue;
            if (ged._object == null)
                continue;

            ged._object.visible = false;
            ged._object.active = false;
        }
        foreach (GUIEd_Object ged in _speedorImagesLeft_Ed)
        {
            if (ged == null)
                continue;
            if (ged._object == null)
                continue;

            ged._object.visible = false;
            ged._object.active = false;
        }
        foreach (GUIEd_Object ged in _speedorImagesRight_Ed)
        {
            if (ged == null)
                continue;
            if (ged._object == null)
                continue;

            ged._object.visible = false;
            ged._object.active = false;
        }

        // turn on the one we want to see
        if ( _spaceCentre != null && _speedorImages.Count > this._pCharCentreIndex && _speedorImages[this._pCharCentreIndex] != null && _speedorImages[this._pCharCentreIndex]._guiObj != null)
        {
            // The centre image is drawn at full alpha when owned and dimmed when not, and only if
            // the centre space object was found.
            _speedorImages[this._pCharCentreIndex]._guiObj.active = true;
            _speedorImages[this._pCharCentreIndex]._guiObj.visible = true;
            // Locked and unowned speedors both get the dimmed alpha, because only ownership is
            // checked here.
            _speedorImages[this._pCharCentreIndex]._guiObj.alphaInShader = (_currentOwned)? _cAlphaUsable : _cAlphaUnUsable;
        }

        if (_lockedIcon != null)
            _lockedIcon.visible = _currentLocked;
        if (_lockedIconLeft != null)
        {
            // Side lock icons follow the neighbours' lock states at the side alpha.
            _lockedIconLeft.visible = _currentLeftLocked;
            _lockedIconLeft.alphaInShader = _cAlphaOnSide;
        }
        if (_lockedIconRight != null)
        {
            _lockedIconRight.visible = _currentRightLocked;
            _lockedIconRight.alphaInShader = _cAlphaOnSide;
        }
        
        if (_speedorName != null)
            _speedorName.guiText = _currentName;
        if (_speedorPrice != null)
            _speedorPrice.guiText = _currentOwned ? "0" : string.Format(CultureInfo.InvariantCulture, "{0:N0}", new object[] { _currentPriceValue });

        // Block i is visible when i is less than the bar count; with speed 3 and five blocks,
        // blocks 0 to 2 show.
        for (int i = 0; i < _speedBlocks.Length; i++)
        {
            if (_speedBlocks[i] != null)
                _speedBlocks[i].visible = (i < _currentSpeed);
        }
        for (int i = 0; i < _handleBlocks.Length; i++)
        {
            if (_handleBlocks[i] != null)
                _handleBlocks[i].visible = (i < _currentHandle);
        }

        // The side images come from their own lists, indexed by the wrapped neighbour positions.
        if (_spaceLeft != null && _speedorImagesLeft.Count > this._pCharLeftIndex && _speedorImagesLeft[this._pCharLeftIndex] != null && _speedorImagesLeft[this._pCharLeftIndex]._guiObj != null)
        {
            _speedorImagesLeft[this._pCharLeftIndex]._guiObj.active = true;
            _speedorImagesLeft[this._pCharLeftIndex]._guiObj.visible = true;
            _speedorImagesLeft[this._pCharLeftIndex]._guiObj.alphaInShader = _cAlphaOnSide;
        }
        if (_spaceRight != null && _speedorImagesRight.Count > this._pCharRightIndex && _speedorImagesRight[this._pCharRightIndex] != null && _speedorImagesRight[this._pCharRightIndex]._guiObj != null)
        {
            _speedorImagesRight[this._pCharRightIndex]._guiObj.active = true;
            _speedorImagesRight[this._pCharRightIndex]._guiObj.visible = true;
            _speedorImagesRight[this._pCharRightIndex]._guiObj.alphaInShader = _cAlphaOnSide;
        }

        // At most one of buy, equip and equipped is active, because the buy and equip checks
        // exclude each other through ownership and equip requires not being equipped.
        if (_buyButton != null)
            _buyButton.active = this._pCanBuyCurrent;
        if (_equipButton != null)
            _equipButton.active = this._pCanEquipCurrent;
        if (_equippedButton != null)
            _equippedButton.active = this._currentEquiped;
        if (_lockedButton != null)
            _lockedButton.active = this._currentLocked;
        // Need-studs shows only when the speedor is unlocked, not equipped, and neither buyable
        // nor equippable, which, given the flags, means unowned and unaffordable.
        if (_needStudsButton != null)
            _needStudsButton.active = !(_currentLocked || _pCanBuyCurrent || _pCanEquipCurrent || _currentEquiped);
    }
       
    //----------------------------------------------------------------
    void FindGuiObjects()
    {
        #region lookup gui objects
        // lookup all gui objects
        if (_buyButton == null)
            FindSingleGuiObject(ref _buyButton_Ed, ref _buyButton);
        // Single objects are looked up only while still null, so repeated location changes keep
        // them.
        if (_equipButton == null)
            FindSingleGuiObject(ref _equipButton_Ed, ref _equipButton);
        if (_lockedButton == null)
            FindSingleGuiObject(ref _lockedButton_Ed, ref _lockedButton);
        if (_equippedButton == null)
            FindSingleGuiObject(ref _equippedButton_Ed, ref _equippedButton);
        if (_needStudsButton == null)
            FindSingleGuiObject(ref _needStudsButton_Ed, ref _needStudsButton);
        // labels
        if (_lockedIcon == null)
            FindSingleGuiObject(ref _lockedIcon_Ed, ref _lockedIcon);
        if (_lockedIconLeft == null)
            FindSingleGuiObject(ref _lockedIconLeft_Ed, ref _lockedIconLeft);
        if (_lockedIconRight == null)
            FindSingleGuiObject(ref _lockedIconRight_Ed, ref _lockedIconRight);
        if (_studsLabel == null)
            FindSingleGuiObject(ref _studsLabel_Ed, ref _studsLabel);
        if (_spaceCentre == null)
            FindSingleGuiObject(ref _spaceCentre_Ed, ref _spaceCentre);
        if (_spaceLeft == null)
            FindSingleGuiObject(ref _spaceLeft_Ed, ref _spaceLeft);
        if (_spaceRight == null)
            FindSingleGuiObject(ref _spaceRight_Ed, ref _spaceRight);
        if (_speedorName == null)
            FindSingleGuiObject(ref _speedorName_Ed, ref _speedorName);
        if (_speedorPrice == null)
            FindSingleGuiObject(ref _speedorPrice_Ed, ref _speedorPrice);
        
        // clear us out
        int index = _speedorImages_Ed.Count;
        // The image lists are rebuilt from scratch on every call, which undoes earlier weeding and
        // reordering before they are applied again below.
        _speedorImages.Clear();
        // full list again
        for (int i = 0; i < index; ++i)
        {
            _speedorImages.Insert(i, new ScreenController.ImageData());
            // A null editor entry still gets an ImageData with its id, but its _guiObj is left
            // unassigned here, so later code checks _guiObj for null.
            if (_speedorImages_Ed[i] != null)
            {
                _dummyPasser_Ed = _speedorImages_Ed[i];
                FindSingleGuiObject(ref _dummyPasser_Ed, ref _dummyPasser);
                _speedorImages[i]._guiObj = _dummyPasser;
            }
            // Before weeding and reordering, the list position equals the character id.
            _speedorImages[i]._actualCharId = i;
        }

        // clear us out
        index = _speedorImagesLeft_Ed.Count;
        // The left and right lists are rebuilt the same way so they line up with the centre list.
        _speedorImagesLeft.Clear();
        // full list again
        for (int i = 0; i < index; ++i)
        {
            _speedorImagesLeft.Insert(i, new ScreenController.ImageData());
            if (_speedorImagesLeft_Ed[i] != null)
            {
                _dummyPasser_Ed = _speedorImagesLeft_Ed[i];
                FindSingleGuiObject(ref _dummyPasser_Ed, ref _dummyPasser);
                _speedorImagesLeft[i]._guiObj = _dummyPasser;
            }
            _speedorImagesLeft[i]._actualCharId = i;
        }

        // clear us out
        index = _speedorImagesRight_Ed.Count;
        _speedorImagesRight.Clear();
        // full list again
        for (int i = 0; i < index; ++i)
        {
            _speedorImagesRight.Insert(i, new ScreenController.ImageData());
            if (_speedorImagesRight_Ed[i] != null)
            {
                _dummyPasser_Ed = _speedorImagesRight_Ed[i];
                FindSingleGuiObject(ref _dummyPasser_Ed, ref _dummyPasser);
                _speedorImagesRight[i]._guiObj = _dummyPasser;
            }
            _speedorImagesRight[i]._actualCharId = i;
        }

        // icons
        index = _speedBlocks_Ed.Length;
        // Block arrays are filled only where still empty; OnInitialiseInherited has already
        // matched their lengths to the editor arrays.
        for (int i = 0; i < index; ++i)
        {
            if (_speedBlocks[i] == null && _speedBlocks_Ed[i] != null)
                FindSingleGuiObject(ref _speedBlocks_Ed[i], ref _speedBlocks[i]);
        }
        index = _handleBlocks_Ed.Length;
        for (int i = 0; i < index; ++i)
        {
            if (_handleBlocks[i] == null && _handleBlocks_Ed[i] != null)
                FindSingleGuiObject(ref _handleBlocks_Ed[i], ref _handleBlocks[i]);
        }

        // Weeding must come before reordering, because it removes by character id and relies on
        // position still equaling id.
        this.WeedOutUnusedSpeedorz();
        this.ReOrderUnlockedSpeedorz();
        #endregion
    }
    #endregion
}

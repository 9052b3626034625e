/*
 * Shows live race state on the HUD: timer, throttle fill, stud and chi counts, two position
 * markers, the rip cord, a challenge result box and several ElementFxData effects. On activation
 * FindGuiObjects resolves the GUI objects, skipping most lookups whose field is already set, and
 * resets the challenge box. OnUpdateInherited then runs the update methods in a fixed order each
 * frame, reading GlobalInGameData and writing GUI properties. The "Them" marker is computed first,
 * "Us" is derived from it, and UpdatePosIndicatorBoth clamps both and applies them. FixedUpdate
 * works the other way, turning the stud and chi icon centres into world points through the vehicle
 * camera and storing them in GlobalInGameData.
 */
using UnityEngine;
using System.Globalization;

//-----------------------------------------------------------------------------}
// Class        : ScreenControllerHud
// Description  : Handles HUD element updates and effects.
//-----------------------------------------------------------------------------{
public class ScreenControllerHud : ScreenController
{
	//Constants
	private const float _cStudZ = 1.0f;
	/// <summary>
	/// Seconds the challenge result stays in CHI_ON counting down; the same value turns the
	/// countdown into the chi mover's lerp fraction.
	/// </summary>
	private const float _cChallengeDisplayTime = 3.0f;
	/// <summary>
	/// Seconds the backdrop takes to slide the full 0.265 between the min and max offsets, in
	/// either direction.
	/// </summary>
	private const float _cChallengeInfoFadeTime = 0.5f;
	private const float _cStudInfoFadeTime = 0.4f;
	/// <summary>
	/// Angular rate of the cosine flash in CHI_ON, giving one flash about every 1.05 s (2π / 6).
	/// </summary>
	private const float _cChallengeInfoFlashRate = 6.0f;
	/// <summary>
	/// Backdrop horizontal offset: min is the rest value in NONE, max the value held during CHI_ON.
	/// </summary>
	private const float _cChallengeInfoOffsetMin = -0.25f;
	private const float _cChallengeInfoOffsetMax = 0.015f;
	/// <summary>
	/// Fraction used by UpdatePosIndicatorBoth to keep the trailing marker within 20% of the
	/// leader, e.g. leader at 0.5 keeps the trailer at 0.4 or above.
	/// </summary>
	private const float _cMaxPosIndicatorAhead = 0.2f;
	/// <summary>
	/// The boost hint plays only while chi is above zero and the rip cord proportion is at or below
	/// this value.
	/// </summary>
	private const float _cBoostHintPlayProp = 0.15f;
	/// <summary>
	/// Alpha change per second, so a full fade takes 0.75 s.
	/// </summary>
	private const float _cBoostHintFadeRate = 1.0f / 0.75f;
	/// <summary>
	/// Auto-throttle below 0.1 stops the rip wheel effect; once running, it is replayed only after
	/// the speed drifts by at least 0.1.
	/// </summary>
	private const float _cRipWheelFxMin = 0.1f;
	private const float _cRipWheelFxSpeedStep = 0.1f;
	private const float _cChiBallFadeRate = 1.0f / 0.75f;
	//End Constants

	//{ DESIGN TIME
	public bool _hudDebugRendering = true;
	/// <summary>
	/// Editor references that FindSingleGuiObject resolves into the matching runtime GUIObject
	/// fields.
	/// </summary>
	public GUIEd_Object _imageStud_Ed;
	public GUIEd_Object _challengeBackDrop_Ed;
	public GUIEd_Object _challengeChiText_Ed;
	public GUIEd_Object _challengeResultText_Ed;
	public GUIEd_Object _timerText_Ed;
	public GUIEd_Object _textStuds_Ed;
	/// <summary>
	/// Written through textid, unlike the other text elements, which use guiText.
	/// </summary>
	public GUIEd_Object chiNumber;
	public GUIEd_Object _position1_Ed;
	public GUIEd_Object _position2_Ed;
	public GUIEd_Object _chiMover_Ed;
	public GUIEd_Object _chiMoverEndPos_Ed;
	/// <summary>
	/// Six slots whose index is compared with the challenge type cast to int, so their order must
	/// follow that enum.
	/// </summary>
	public GUIEd_Object[] _challengeIcons_Ed = new GUIEd_Object[6];
	/// <summary>
	/// Each Update*Fx method reuses _dummyInt and _dummyFloat on its ElementFxData as per-effect
	/// memory between frames.
	/// </summary>
	public ElementFxData _boostHintFx;
	public ElementFxData _ripWheelFx;
	public ElementFxData _chiBallFx;
	public ElementFxData _chiUseFx;
	//} DESIGN TIME

	//{ RUNTIME
	//controllers etc
	private int _prevSeconds;
	/// <summary>
	/// Set by UpdatePosIndicatorUs and read by UpdatePosIndicatorBoth to choose which of _position1
	/// and _position2 is active.
	/// </summary>
	private bool _inLead;
	/// <summary>
	/// Marker offsets are normalised to the parent width; the range is 1 minus the marker width so
	/// the marker stays inside.
	/// </summary>
	private float _posIndicatorBaseX;
	private float _posIndicatorRange;
	/// <summary>
	/// Previous frame's "Us" offset, used to limit how far the marker moves per frame.
	/// </summary>
	private float _posIndicatorLastOffset;
	/// <summary>
	/// Squared flat distance from the start to the finish, captured while the race has not started.
	/// </summary>
	private float _raceDistSqrd;
	private float _ripBaseY;
	private float _ripRange;
	/// <summary>
	/// Seconds left in CHI_ON.
	/// </summary>
	private float _challengeRewardCountDown;
	/// <summary>
	/// Icon alpha outside CHI_ON; _flashInfoAlpha replaces it during CHI_ON.
	/// </summary>
	private float _challengeInfoAlpha;
	private float _flashInfoAlpha;
	private float _challengeInfoOffsetH;
	/// <summary>
	/// Marker offsets shared by the three position methods within one frame.
	/// </summary>
	private float _ourIndicatorOffset;
	private float _thierPosIndicatorOffset;
	/// <summary>
	/// World positions rewritten each fixed step and published to GlobalInGameData.
	/// </summary>
	private Vector3 _posWorldStud;
	private Vector3 _posWorldChi;
	private Vector3 _finishPos;
	private Vector3 _flatPos = Vector3.zero; // Flat position of our vehicle. Short hand to stop repeated memory allocation
	private Camera _vehicleCamera;
	private GUIObject _autoThrottleBar;
	private GUIObject _challengeBackDrop;
	private GUIObject _challengeChiText;
	private GUIObject _challengeResultText;
	private GUIObject _timerText;
	private GUIObject _imageStud;
	private GUIObject _imageChi;
	private GUIObject _posIndicatorParent;
	private GUIObject _posIndicatorUs;
	private GUIObject _posIndicatorThem;
	private GUIObject _ripCordParent;
	private GUIObject _ripCordBase;
	private GUIObject _textStuds;
	private GUIObject _position1;
	private GUIObject _position2;
	private GUIObject[] _challengeIcons = new GUIObject[6];
	/// <summary>
	/// Chi mover endpoints, captured in FindGuiObjects and lerped between in doChallengeChiEffect.
	/// </summary>
	private Vector3 _chiMoverInitialPos;
	private Vector3 _chiMoverEndPos;
	/// <summary>
	/// Last chi count written to chiNumber; compared each frame so the text changes only when the
	/// count does.
	/// </summary>
	private int _chiDisplay = -1;
	/// <summary>
	/// Makes the HUD_Chi sound play once per challenge; the NONE branch clears it.
	/// </summary>
	private bool _chi_UI_SFX = false;

	//Names
	private readonly string _cImageElementNameChi = "SpeedGauge_";
	private readonly string _cImageElementNamePosParent = "posIndicator";
	private readonly string _cImageElementNamePosUs = "OurPos";
	private readonly string _cImageElementNamePosThem = "ThierPos";
	private readonly string _cImageElementNameRipParent = "RipArea";
	private readonly string _cImageElementNameRipBase = "RipCordBase";

	//states
	private FADE_STATE _fadeState;
	//} RUNTIME

	/*
	 * Function: OnScreenActivatedInherited
	 */
	protected override void OnScreenActivatedInherited()
	{
		// Runs first so the position objects exist before they are hidden below.
		FindGuiObjects();

		if(_position1 != null)
		{
			// Both position labels start hidden until UpdatePosIndicatorBoth enables one from
			// _inLead.
			_position1.active = false;
		}

		if(_position2 != null)
		{
			_position2.active = false;
		}

		_challengeInfoAlpha = 0.0f;

		_fadeState = FADE_STATE.NONE;

		_challengeRewardCountDown = 0.0f;
		// Start at the rest offset to match the NONE state.
		_challengeInfoOffsetH = _cChallengeInfoOffsetMin;
		// Syncs the cached count so UpdatePickUpNumbers does not rewrite the label on the first
		// frame.
		_chiDisplay = GlobalInGameData._pChiCurrent;
		
		if(chiNumber != null)
		{
			chiNumber.textid = _chiDisplay.ToString();
		}

		if (VehicleRipController.Instance != null)
		{
			VehicleRipController.Instance.initialise();
		}
		if (VehicleRipCordController.Instance != null)
		{
			VehicleRipCordController.Instance.initialise();
		}

		if (DeepThoughtTickRelayHandler._pInstance != null)
		{
			// Set while the HUD is active; OnScreenDeactivatedInherited sets it back to false.
			DeepThoughtTickRelayHandler._pInstance._pNoRootUpdates = true;
		}
	}

	/*
	 * Function: FixedUpdate
	 * Called every interval of time based on the game physics timestep.
	 */
	void FixedUpdate()
	{
		if(!CheckFlag(SCREENFLAG.IsVisible)) { return; }
		if(VehicleEngine.Instance == null){ return; }

		// The camera is looked up on every fixed step, so a new vehicle camera is picked up
		// without reactivation.
		_vehicleCamera = VehicleEngine.Instance.gameObject.GetComponentInChildren<Camera>();

		if(_vehicleCamera != null)
		{
			if(_imageStud != null)
			{
				// Y is flipped because Unity screen points start at the bottom left; z of 1 puts
				// the point one unit in front of the camera, e.g. a centre y of 40 on a 768 screen
				// becomes 728.
				_posWorldStud.Set(_imageStud.screenBounds.center.x, Screen.height - _imageStud.screenBounds.center.y, _cStudZ);
				_posWorldStud = _vehicleCamera.ScreenToWorldPoint(_posWorldStud);
			}

			// Published even when the icon is missing, so the previous value is kept.
			GlobalInGameData._pSuckPosStudWorld = _posWorldStud;

			if(_imageChi != null)
			{
				_posWorldChi.Set(_imageChi.screenBounds.center.x, Screen.height - _imageChi.screenBounds.center.y, _cStudZ);
				_posWorldChi = _vehicleCamera.ScreenToWorldPoint(_posWorldChi);
			}
			
			GlobalInGameData._pSuckPosChiWorld = _posWorldChi;
		}
	}

	/*
	 * Function: OnUpdateInherited
	 * Called every frame.
	 */
	protected override void OnUpdateInherited()
	{
		if(!CheckFlag(SCREENFLAG.IsVisible)) { return; }

		GlobalInGameData._pHudShown = true;
		UpdateThrottleBar();
		UpdateTimer();
		// Order matters: "Us" reads the "Them" offset computed here, and Both clamps and applies
		// the two values afterwards.
		UpdatePosIndicatorThem();
		UpdatePosIndicatorUs();
		UpdatePosIndicatorBoth();
		UpdateRipChord();
		UpdatePickUpNumbers();
		UpdateChallengeInfo();
		UpdateBoostFx();
		UpdateRipWheelFx();
		UpdateChiBallFx();
		UpdateChiUseFx();
	}

	/*
	 * Function: OnLateUpdateInherited
	 */
	protected override void OnLateUpdateInherited()
	{
		// Hides the loading spinner only on the first frame after the screen is shown.
		if(CheckFlag(SCREENFLAG.FirstUpdateOnShown))
		{
			UnityIOS.HideSpinner();
		}
	}

	/*
	 * Function: OnRefreshInherited
	 */
	protected override void OnRefreshInherited()
	{
	}

	/*
	 * Function: UpdateTimer
	 * Updates the timer text.
	 */
	void UpdateTimer()
	{
		if(_timerText == null) { return; }
		// Example: 125.7 s gives minutes 2 and seconds 5, displayed as "02:05".
		int minutes = Mathf.FloorToInt(GlobalInGameData._pRaceTime / 60.0f);
		int seconds = Mathf.FloorToInt(GlobalInGameData._pRaceTime - minutes * 60.0f);

		// The string is rebuilt only when the whole second changes, not every frame.
		if(seconds != _prevSeconds)
		{
			string timeString = minutes.ToString("D2") + ":";
			timeString += seconds.ToString("D2");

			_timerText.guiText = timeString;
		}

		_prevSeconds = seconds;
	}

	/*
	 * Function: UpdateThrottleBar
	 * Updates the throttle bar GUI.
	 */
	void UpdateThrottleBar()
	{
		if(_autoThrottleBar == null) { return; }

		// The throttle proportion drives the material's _Cutoff value to set how much of the gauge
		// fill shows.
		_autoThrottleBar.imageData._imageGameObject.renderer.material.SetFloat("_Cutoff", GlobalInGameData._pAutoThrottlePercent);
	}

	/*
	 * Function: UpdatePosIndicatorUs
	 * Updates "Us" (the player) with respect to distance to the finish line.
	 */
	void UpdatePosIndicatorUs()
	{
		if(VehicleEngine.Instance == null){ return; }

		float prop = 0.0f;
		_flatPos = VehicleEngine.Instance.transform.position;
		_flatPos.y = 0.0f;

		// Before the start this captures the finish and the start distance and zeroes the
		// smoothing base.
		if(GlobalInGameData._pRaceStarted)
		{
			float currDist = (_finishPos - _flatPos).sqrMagnitude;
			prop = 1.0f - (currDist/_raceDistSqrd);
		}
		else
		{
			_finishPos = GlobalInGameData._pFinishPos;
			_finishPos.y = 0.0f;
			_raceDistSqrd = (_flatPos - _finishPos).sqrMagnitude;
			_posIndicatorLastOffset = 0.0f;
		}

		// "Us" follows race time against _pTimeGood, not distance. With a good time of 60: under
		// 30 s it is behind "Them" by up to 0.05; from 30 to 36 s it is 0.01 ahead; from 36 to 60
		// s it is 0.05 ahead; from 60 to 62 s it is 0.005 ahead; after 62 s it is 0.02 behind.
		if(GlobalInGameData._pRaceTime < GlobalInGameData._pTimeGood * 0.5f)
		{
			// Runs 0 to 1 across the first half, e.g. 15 s of 60 gives 0.5, so "Us" sits 0.025
			// behind.
			float timeProp = GlobalInGameData._pRaceTime/(GlobalInGameData._pTimeGood * 0.5f);

			//Thier position minus a time based value
			_ourIndicatorOffset = _thierPosIndicatorOffset - (0.05f * (1.0f - timeProp));
			
			_inLead = false;
		}
		else if(GlobalInGameData._pRaceTime < GlobalInGameData._pTimeGood * 0.6f)
		{
			_ourIndicatorOffset = _thierPosIndicatorOffset + 0.01f;
			_inLead = true;
		}
		else if(GlobalInGameData._pRaceTime < GlobalInGameData._pTimeGood)
		{
			//Thier position plus motivator
			_ourIndicatorOffset = _thierPosIndicatorOffset + 0.05f;
			// Keeps the leading marker at least 0.05 short of the end of the track.
			_ourIndicatorOffset = Mathf.Clamp(_ourIndicatorOffset, _posIndicatorBaseX, _posIndicatorBaseX + _posIndicatorRange - 0.05f);
			_inLead = true;
		}
		else if(GlobalInGameData._pRaceTime > GlobalInGameData._pTimeGood + 2.0f)
		{
			//Thier position minus a fixed value
			_ourIndicatorOffset = _thierPosIndicatorOffset - 0.02f;
			_inLead = false;
		}
		else
		{
			_ourIndicatorOffset = _thierPosIndicatorOffset + 0.005f;
			_inLead = true;
		}

		// Moves at most 0.001 per frame from last frame's value, e.g. last 0.30 and target 0.35
		// gives 0.301.
		_ourIndicatorOffset = Mathf.MoveTowards(_posIndicatorLastOffset, _ourIndicatorOffset, 0.001f);
		_posIndicatorLastOffset = _ourIndicatorOffset;
	}

	/*
	 * Function: UpdatePosIndicatorThem
	 * Updates "Them" (the opponent vehicle) with respect to race time.
	 */
	void UpdatePosIndicatorThem()
	{
		if(VehicleEngine.Instance == null){ return; }

		float prop = 0.0f;
		if(GlobalInGameData._pRaceStarted)
		{
			// Proportion of the good time elapsed, e.g. 30 s of 60 puts "Them" halfway along the
			// range.
			prop = GlobalInGameData._pRaceTime/GlobalInGameData._pTimeGood;
		}

		_thierPosIndicatorOffset = Mathf.Clamp(_posIndicatorBaseX + (_posIndicatorRange * prop),  _posIndicatorBaseX, _posIndicatorBaseX + _posIndicatorRange);
	}

	/*
	 * Function: UpdatePosIndicatorBoth
	 * Compares "Us" and "them" over time.
	 */
	void UpdatePosIndicatorBoth()
	{
		// Pulls the trailing marker to within 20% of the leader, e.g. them 0.5 and us 0.35 moves
		// us to 0.4.
		if(_ourIndicatorOffset <= _thierPosIndicatorOffset - (_cMaxPosIndicatorAhead * _thierPosIndicatorOffset))
		{
			_ourIndicatorOffset = _thierPosIndicatorOffset - (_cMaxPosIndicatorAhead * _thierPosIndicatorOffset);
			_ourIndicatorOffset = Mathf.Clamp01(_ourIndicatorOffset);
		}
		else if(_thierPosIndicatorOffset <= _ourIndicatorOffset - (_cMaxPosIndicatorAhead * _ourIndicatorOffset))
		{
			_thierPosIndicatorOffset = _ourIndicatorOffset - (_cMaxPosIndicatorAhead * _ourIndicatorOffset);
			_thierPosIndicatorOffset = Mathf.Clamp01(_thierPosIndicatorOffset);
		}

		// Final clamp of both markers to the track range after any adjustment.
		_thierPosIndicatorOffset = Mathf.Clamp(_thierPosIndicatorOffset,  _posIndicatorBaseX, _posIndicatorBaseX + _posIndicatorRange);
		_ourIndicatorOffset = Mathf.Clamp(_ourIndicatorOffset,  _posIndicatorBaseX, _posIndicatorBaseX + _posIndicatorRange);

		if(_posIndicatorUs != null)
		{
			_posIndicatorUs.bounds.xoffset = _ourIndicatorOffset;

			if(_ourIndicatorOffset < _thierPosIndicatorOffset)
			{
				// Pulses between 0 and 1 at 10 rad/s while "Us" is behind.
				_posIndicatorUs.alphaInShader = (Mathf.Sin(Time.time * 10.0f) + 1.0f) * 0.5f;
			}
			else
			{
				_posIndicatorUs.alphaInShader = 1.0f;
			}
		}

		if(_posIndicatorThem != null)
		{
			_posIndicatorThem.bounds.xoffset = _thierPosIndicatorOffset - 0.007f;
		}

		// Active flags are written only when they change.
		if(!_inLead)
		{
			if(_position1 != null)
			{
				if(_position1.active){ _position1.active = false; }
			}
			if(_position2 != null)
			{
				if(!_position2.active){ _position2.active = true; }
			}
		}
		else
		{
			if(_position1 != null)
			{
				if(!_position1.active){ _position1.active = true; }
			}
			if(_position2 != null)
			{
				if(_position2.active){ _position2.active = false; }
			}
		}
	}

	/*
	 * Function: UpdateRipChord
	 * Updates Rip Chord GUIs.
	 */
	void UpdateRipChord()
	{
		if(_ripCordBase == null) { return; }
		if(VehicleEngine.Instance == null){ return; }
			
		float prop = GlobalInGameData._pRipCordProportion;

		// Maps the rip cord proportion to height, e.g. range 0.8 and proportion 0.5 give 0.4.
		_ripCordBase.bounds.yoffset = Mathf.Clamp(_ripBaseY + (_ripRange * prop),  _ripBaseY, _ripBaseY + _ripRange);
	}

	/*
	 * Function: UpdateChallengeInfo
	 */
	void UpdateChallengeInfo()
	{
		// Result texts refresh every frame while the box is in any state other than NONE.
		if(_fadeState != FADE_STATE.NONE)
		{
			if(_challengeChiText != null)
			{
				_challengeChiText.guiText = GlobalInGameData._challengeData._numChiAwarded.ToString();
			}
			if(_challengeResultText != null)
			{
				_challengeResultText.guiText = GlobalInGameData._challengeData._score.ToString() + " / " + GlobalInGameData._challengeData._scoreMax.ToString();
			}
		}

		switch(_fadeState)
		{
			case FADE_STATE.BOX_IN:
				// Step per frame is 0.265 × dt / 0.5, about 0.0088 at 60 fps, so the slide takes
				// about 30 frames.
				_challengeInfoOffsetH += ((_cChallengeInfoOffsetMax - _cChallengeInfoOffsetMin) * (Time.deltaTime / _cChallengeInfoFadeTime));
				_challengeInfoOffsetH = Mathf.Clamp(_challengeInfoOffsetH,  _cChallengeInfoOffsetMin, _cChallengeInfoOffsetMax);

				if(_challengeInfoOffsetH >= _cChallengeInfoOffsetMax)
				{
					// Reset the chi mover in case it has moved in any previous challenge.
					if(_chiMover_Ed != null)
					{
						Vector3 chiMoverTransform = _chiMover_Ed.transform.position;
						chiMoverTransform.x = _chiMoverInitialPos.x;
						chiMoverTransform.y = _chiMoverInitialPos.y;

						_chiMover_Ed.transform.position = chiMoverTransform;
					}

					_challengeInfoOffsetH = _cChallengeInfoOffsetMax;
					_challengeRewardCountDown = _cChallengeDisplayTime;
					_flashInfoAlpha = 1.0f;
					_challengeInfoAlpha = 1.0f;
					_fadeState = FADE_STATE.CHI_ON;
				}
				break;

			case FADE_STATE.CHI_ON:
				// The countdown is paused while the vehicle is still in the challenge zone.
				if(!GlobalInGameData._inChallengeZone)
				{
					_challengeRewardCountDown = Mathf.Clamp(_challengeRewardCountDown - Time.deltaTime, 0.0f,  _cChallengeDisplayTime);
					doChallengeChiEffect();
					// Flash starts at 1 (cos 0) and after 0.5 s is near 0 (cos 3 ≈ -0.99).
					_flashInfoAlpha = (1.0f + Mathf.Cos((_cChallengeDisplayTime - _challengeRewardCountDown) * _cChallengeInfoFlashRate)) * 0.5f;

					if(_challengeRewardCountDown <= 0.0f)
					{
						_challengeRewardCountDown = 0.0f;
						_fadeState = FADE_STATE.BOX_OUT;
					}
				}

				break;

			case FADE_STATE.BOX_OUT:
				_challengeInfoOffsetH -= ((_cChallengeInfoOffsetMax - _cChallengeInfoOffsetMin) * (Time.deltaTime / _cChallengeInfoFadeTime));
				_challengeInfoOffsetH = Mathf.Clamp(_challengeInfoOffsetH,  _cChallengeInfoOffsetMin, _cChallengeInfoOffsetMax);

				if(_challengeInfoOffsetH <= _cChallengeInfoOffsetMin)
				{
					_challengeInfoOffsetH = _cChallengeInfoOffsetMin;
					_fadeState = FADE_STATE.NONE;
				}

				break;

			default:
				// Clearing the flag here lets the next challenge play its sound again.
				_chi_UI_SFX = false;
				// Clears the data-set flag so that one set of challenge data starts one showing.
				if(GlobalInGameData._inChallengeZone || GlobalInGameData._pChallengeDataSet)
				{
					GlobalInGameData._pChallengeDataSet = false;
					_challengeInfoAlpha = 1.0f;
					_fadeState = FADE_STATE.BOX_IN;
					_challengeInfoOffsetH = _cChallengeInfoOffsetMin;
				}
			
				break;
		}

		if(_challengeBackDrop != null)
		{
			_challengeBackDrop.bounds.xoffset = _challengeInfoOffsetH;
		}

		int currentChallenge = 0;

		foreach(GUIObject challenge in _challengeIcons)
		{
			if(challenge != null)
			{
				// Only the icon whose index equals the current challenge type is visible.
				challenge.visible = (currentChallenge == (int)GlobalInGameData._challengeData._type);
				challenge.alphaInShader = _fadeState == FADE_STATE.CHI_ON ? _flashInfoAlpha :  _challengeInfoAlpha;
			}

			currentChallenge++;
		}
	}

	/*
	 * Function: UpdatePickUpNumbers
	 */
	void UpdatePickUpNumbers()
	{
		if(_chiDisplay != GlobalInGameData._pChiCurrent)
		{
			if(chiNumber != null)
			{
				chiNumber.textid = GlobalInGameData._pChiCurrent.ToString();
			}
			_chiDisplay = GlobalInGameData._pChiCurrent;
		}

		if(_textStuds != null)
		{
			// Invariant N0 gives comma grouping and no decimals, e.g. 12345 becomes "12,345".
			_textStuds.guiText = string.Format(CultureInfo.InvariantCulture, "{0:N0}", GlobalInGameData._pStudsCurrent);
		}
	}

	/*
	 * Function: UpdateBoostFx
	 */
	void UpdateBoostFx()
	{
		if(_boostHintFx == null) { return; }
		if(_boostHintFx._element_Ed == null) { return; }
		if(_boostHintFx._element == null) { return; }

		// The dummy fields hold this frame's inputs for the test below.
		_boostHintFx._dummyInt = GlobalInGameData._pChiCurrent;
		_boostHintFx._dummyFloat = GlobalInGameData._pRipCordProportion;

		if(_boostHintFx._dummyInt > 0 && _boostHintFx._dummyFloat <= _cBoostHintPlayProp)
		{
			if(!_boostHintFx._pPlaying)
			{
				_boostHintFx.Play();
			}

			if(_boostHintFx._pAlpha < 1.0f)
			{
				// Fades in at 1/0.75 per second, clamped to 1.
				_boostHintFx._pAlpha = Mathf.Clamp(_boostHintFx._pAlpha + (_cBoostHintFadeRate * Time.deltaTime),  0.0f, 1.0f);
			}
		}
		else
		{
			if(_boostHintFx._pPlaying)
			{
				_boostHintFx.Stop();
			}

			if(_boostHintFx._pAlpha > 0.0f)
			{
				_boostHintFx._pAlpha = Mathf.Clamp(_boostHintFx._pAlpha - (_cBoostHintFadeRate * Time.deltaTime),  0.0f, 1.0f);
			}
		}
	}

	/*
	 * Function: UpdateRipWheelFx
	 */
	void UpdateRipWheelFx()
	{
		if(_ripWheelFx == null) { return; }
		if(_ripWheelFx._element_Ed == null) { return; }
		if(_ripWheelFx._element == null) { return; }

		float speed = GlobalInGameData._pAutoThrottlePercent;

		if(CheckFlag(SCREENFLAG.FirstUpdateOnShown))
		{
			// The first frame after the screen is shown resets the effect to silent and invisible.
			_ripWheelFx._pAlpha = 0.0f;
			_ripWheelFx._speed = 0.0f;
			_ripWheelFx.Stop();
		}
		else if(speed < _cRipWheelFxMin)
		{
			// Below the minimum, the effect is stopped and reset only if it is playing.
			if(_ripWheelFx._pPlaying)
			{
				_ripWheelFx.Stop();
				_ripWheelFx._pAlpha = 0.0f;
				_ripWheelFx._speed = 0.0f;
			}
		}
		else
		{
			// Throttle proportion doubles as the effect's speed and alpha.
			_ripWheelFx._speed = speed;
			_ripWheelFx._pAlpha = speed;

			// _dummyFloat holds the speed at the last Play, e.g. last 0.4 and now 0.52 replays and
			// stores 0.52.
			if(Mathf.Abs(_ripWheelFx._dummyFloat - _ripWheelFx._speed) >= _cRipWheelFxSpeedStep)
			{
				_ripWheelFx.Play();
				_ripWheelFx._dummyFloat = _ripWheelFx._speed;
			}
		}
	}

	/*
	 * Function: UpdateChiBallFx
	 */
	void UpdateChiBallFx()
	{
		if(_chiBallFx == null) { return; }
		if(_chiBallFx._element_Ed == null) { return; }
		if(_chiBallFx._element == null) { return; }

		// With no chi the ball fades out over 0.75 s, then stops and clears its played flag.
		if(GlobalInGameData._pChiCurrent <= 0)
		{
			if(_chiBallFx._pAlpha > 0.0f)
			{
				_chiBallFx._pAlpha = Mathf.Clamp(_chiBallFx._pAlpha -(_cChiBallFadeRate * Time.deltaTime),  0.0f, 1.0f);

				if(_chiBallFx._pAlpha <= 0.0f)
				{
					_chiBallFx.Stop();
					_chiBallFx._dummyInt = 0;
				}
			}
		}
		else
		{
			_chiBallFx._pAlpha = 1.0f;
			
			// _dummyInt acts as a played flag so Play runs once per positive run.
			if(_chiBallFx._dummyInt == 0)
			{
				_chiBallFx.Play();
				_chiBallFx._dummyInt = 1;
			}
		}
	}

	/*
	 * Function: UpdateChiUseFx
	 */
	void UpdateChiUseFx()
	{
		if(_chiUseFx == null) { return; }
		if(_chiUseFx._element_Ed == null) { return; }
		if(_chiUseFx._element == null) { return; }

		if(CheckFlag(SCREENFLAG.FirstUpdateOnShown))
		{
			// Zeroing on the first frame makes any nonzero chi count replay the effect when the
			// screen is shown.
			_chiUseFx._dummyInt = 0;
		}

		// Plays on any change of the chi count, up or down.
		if(_chiUseFx._dummyInt != GlobalInGameData._pChiCurrent)
		{
			_chiUseFx.Play();
		}

		_chiUseFx._dummyInt = GlobalInGameData._pChiCurrent;
	}

	/*
	 * Function: OnScreenDeactivatedInherited
	 */
	protected override void OnScreenDeactivatedInherited()
	{
		if(DeepThoughtTickRelayHandler._pInstance != null)
		{
			DeepThoughtTickRelayHandler._pInstance._pNoRootUpdates = false;
		}
	}

	/*
	 * Function: OnInitialiseInherited
	 */
	protected override void OnInitialiseInherited()
	{
		_posWorldStud = new Vector3();
	}

	/*
	 * Function: OnLocationChangeInherited
	 */
	protected override void OnLocationChangeInherited(string[] info)
	{
		UnityIOS.HideSpinner();

		if(_posIndicatorUs != null)
		{
			_posIndicatorUs.bounds.xoffset = 0.0f;
			_ourIndicatorOffset = 0.0f;
		}

		if(_posIndicatorThem != null)
		{
			_posIndicatorThem.bounds.xoffset = 0.0f;
			_thierPosIndicatorOffset = 0.0f;
		}

		// Forces UpdateTimer to rewrite the text on the next frame.
		_prevSeconds = -1;
	}

	/*
	 * Function: FindGuiObjects
	 */
	void FindGuiObjects()
	{
		if(_imageChi == null)
		{
			GUIObject.SearchAndAssign(_cImageElementNameChi, ref _imageChi, GlobalDefines._cGuiScreenNameHud);
		}

		// SearchAndAssign's result gates the child lookups, so they run only when the parent was
		// found.
		if(_posIndicatorParent == null && GUIObject.SearchAndAssign(_cImageElementNamePosParent, ref _posIndicatorParent, GlobalDefines._cGuiScreenNameHud))
		{
			_posIndicatorUs = _posIndicatorParent.tryFind(_cImageElementNamePosUs) as GUIObject;
			_posIndicatorThem = _posIndicatorParent.tryFind(_cImageElementNamePosThem) as GUIObject;

			_posIndicatorBaseX = 0.0f;
			// Example: a marker width of 0.06 gives a range of 0.94.
			_posIndicatorRange = 1.0f - _posIndicatorUs.bounds.width;
		}

		if(_ripCordParent == null && GUIObject.SearchAndAssign(_cImageElementNameRipParent, ref _ripCordParent, GlobalDefines._cGuiScreenNameHud))
		{
			_ripCordBase = _ripCordParent.tryFind(_cImageElementNameRipBase) as GUIObject;
			_ripBaseY = 0.0f;
			_ripRange = 1.0f - _ripCordBase.bounds.height;
		}

		if(_autoThrottleBar == null)
		{
			_autoThrottleBar = GUIObject.Find("SpeedGauge_/SpeedGauge_DynamicFill", GlobalDefines._cGuiScreenNameHud);
		}

		if(_textStuds == null)
		{
			FindSingleGuiObject(ref _textStuds_Ed, ref _textStuds);
		}

		if(_challengeBackDrop == null)
		{
			FindSingleGuiObject(ref _challengeBackDrop_Ed, ref _challengeBackDrop);
		}

		if(_challengeChiText == null)
		{
			FindSingleGuiObject(ref _challengeChiText_Ed, ref _challengeChiText);
		}

		if(_challengeResultText == null)
		{
			FindSingleGuiObject(ref _challengeResultText_Ed, ref _challengeResultText);
		}

		if(_imageStud == null)
		{
			FindSingleGuiObject(ref _imageStud_Ed, ref _imageStud);
		}

		if(_timerText == null)
		{
			FindSingleGuiObject(ref _timerText_Ed, ref _timerText);
		}

		// Bound comes from the editor array; the runtime array is fixed at six.
		int arrayLen = _challengeIcons_Ed.Length;
		for(int i = 0; i < arrayLen; ++i)
		{
			if(_challengeIcons[i] == null)
			{
				FindSingleGuiObject(ref _challengeIcons_Ed[i], ref _challengeIcons[i]);
			}
		}

		// Effect elements are resolved only when the effect data is assigned and not yet resolved.
		if(_boostHintFx != null && _boostHintFx._element == null)
		{
			FindSingleGuiObject(ref _boostHintFx._element_Ed, ref _boostHintFx._element);
		}

		if(_ripWheelFx != null && _ripWheelFx._element == null)
		{
			FindSingleGuiObject(ref _ripWheelFx._element_Ed, ref _ripWheelFx._element);
		}

		if(_chiBallFx != null && _chiBallFx._element == null)
		{
			FindSingleGuiObject(ref _chiBallFx._element_Ed, ref _chiBallFx._element);
		}

		if(_chiUseFx != null && _chiUseFx._element == null)
		{
			FindSingleGuiObject(ref _chiUseFx._element_Ed, ref _chiUseFx._element);
		}

		if(_position1 == null)
		{
			FindSingleGuiObject(ref _position1_Ed, ref _position1);
		}

		if(_position2 == null)
		{
			FindSingleGuiObject(ref _position2_Ed, ref _position2);
		}
		// The mover positions are recaptured on every call, not only when unset.
		if(_chiMover_Ed != null)
		{
			_chiMoverInitialPos = new Vector3(_chiMover_Ed.transform.position.x, _chiMover_Ed.transform.position.y, _chiMover_Ed.transform.position.z);
		}
		if(_chiMoverEndPos_Ed != null)
		{
			_chiMoverEndPos = _chiMoverEndPos_Ed.transform.position;
		}
	}
	
	
	/// <summary>
	/// Runs each CHI_ON frame outside the zone and does nothing when no chi was awarded; otherwise
	/// it plays the sound once and lerps the mover by elapsed fraction, e.g. a countdown of 1.5
	/// gives 0.5 (halfway), keeping z.
	/// </summary>
	private void doChallengeChiEffect(){
		if (GlobalInGameData._challengeData._numChiAwarded <= 0) 
			return;
		if (!_chi_UI_SFX ){
			SoundManager.Instance.PlayOneShot3DSound("HUD_Chi",VehicleEngine.Instance.transform.position);
			_chi_UI_SFX = true;
		}
			
		if (_chiMover_Ed != null){
		Vector3 chiMoverTransform = _chiMover_Ed.transform.position;
		float moved = 1.0f - (_challengeRewardCountDown / _cChallengeDisplayTime);
		chiMoverTransform.x = Mathf.Lerp(_chiMoverInitialPos.x, _chiMoverEndPos.x, moved);
		chiMoverTransform.y = Mathf.Lerp(_chiMoverInitialPos.y, _chiMoverEndPos.y, moved);
		
		_chiMover_Ed.transform.position = chiMoverTransform;
		}
	}
	/*
	 * Function: OnDrawGizmos
	 * Editor function for drawing in the scene.
	 */
	void OnDrawGizmos()
	{
	}

	//{ ENUMS

	enum FADE_STATE
	{
		BOX_IN = 0,
		CHI_IN,
		CHI_ON,
		CHI_OUT,
		BOX_OUT,
		NONE
	};

	//} ENUMS
}

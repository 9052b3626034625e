/*
 * Drives a timed rip prompt and a rip cord value for the vehicle it sits on. InitiateRip starts a
 * countdown. Each Update writes the cord proportion to GlobalInGameData, and while waiting it
 * either shows 3, 2, 1, GO! with sounds and takes a Boost press as a rip, or records a miss once
 * the window closes. Rip power is one minus the proportion, so it peaks at GO. Outside a countdown
 * the cord is held full before the race starts and retracts over time after that. Updates pause
 * while Time.timeScale is 0, and nothing runs until initialise succeeds.
 */
using UnityEngine;

public class VehicleRipCordController : MonoBehaviour
{
	public bool										_waitingForRip		= false;
	public bool										_ripDebugRendering	= false;
	
	/// <summary>
	/// Values index _guiObjNames and _ripMessages; NUM_RIP_TEXTS is 6, the length of those arrays.
	/// </summary>
	private enum TEXTID
	{
		RIP_EMPTY	= -1,
		RIP_COUNTDOWN_3,
		RIP_COUNTDOWN_2,
		RIP_COUNTDOWN_1,
		RIP_COUNTDOWN_0,
		RIP_RESULT,
		RIP_RESULT_TOOLATE,
		NUM_RIP_TEXTS
	};
	
	private const float								_cCountDownTimeDefault				= 2f;
	/// <summary>
	/// The window stays open for half the countdown after GO, so with the 2 s default it lasts
	/// until 3 s.
	/// </summary>
	private const float								_cTimeOvershootMultiplier			= 0.5f;
	private const float								_cTextFadeTime						= 1f;
	private const float								_cTextFlashesPerSecond				= 4f;
	private const float								_cNumberOfTicks						= 3f;
	private const float								_cRipSharpness						= 5f;
	private const float								_cFadeOutScale						= 5f;
	/// <summary>
	/// How long a result message stays visible before FadeOutText hides it.
	/// </summary>
	private const float								_cMessageShowTime					= 1.25f;
	private static VehicleRipCordController			_instance							= null;

	//		Flags
	private bool									_doFadeOutText						= false;
	private bool									_ripPressedThisFrame				= false;
	private bool									_ripPressedLastFrame				= false;
	private bool									_isInitialised						= false;
	
	
	private float									_ripCordRetractRate					= 0;		/// The rate the rip cord retracts at per second
	private float									_ripCordParametric					= 0;		/// The current value for the cord, 0.0f to 1.0f

	
	private GUIObject								_ripText							= null;
	
	private GUIObject[]								_ripTexts							= null;
	private VehicleEngine							_engine								= null;
		
	private readonly string[]						_guiObjNames						= 
	{ 
		"RipText_3", 
		"RipText_2", 
		"RipText_1", 
		"RipText_0", 
		"RipText_result_0",
		"RipText_result_5" 	
	};
	
	private readonly string[]						_ripMessages						= 
	{ 
		"3", 
		"2", 
		"1", 
		"GO!", 
		"%", 
		"TOO LATE"					
	};
																							
	private int										_messageId							= -1;

	/// <summary>
	/// Stays at infinity until the first InitiateRip, so _pIsInCountdown is false before then.
	/// </summary>
	private float									_ripStartTime						= float.PositiveInfinity;
	/// <summary>
	/// Base seconds for a full retract; initialise scales this by the game data RETRACT number when
	/// one is present.
	/// </summary>
	private float									_ripCordRetractTime					= 10f;
	private float									_thisCountDownTime					= _cCountDownTimeDefault;
		
	/// <summary>
	/// Last sound step picked by UpdateSound; it carries over from one rip to the next.
	/// </summary>
	private int										_lastNumber							= -1;
	
	public static VehicleRipCordController Instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = FindObjectOfType( typeof( VehicleRipCordController ) ) as VehicleRipCordController;
			}
			
			return _instance;
		}
	}
	
	/// <summary>
	/// Public power from 0 to 1, the complement of the proportion UpdateRipCordY writes.
	/// </summary>
	public float _pRipPower
	{
		get{ return( 1f - GlobalInGameData._pRipCordProportion ); }
	}
	
	private float							_pCountdown
	{
		get { return( _thisCountDownTime - _pTimeSinceRip ); }
	}
	
	private float							_pNormalisedCountdown
	{
		get { return( 1f - ( _pTimeSinceRip / _thisCountDownTime ) ); }
	}
	
	private float							_pTimeSinceRip
	{
		get { return( Time.time - _ripStartTime ); }
	}
	
	/// <summary>
	/// True while the time since the rip start lies between 0 and 1.5 times the countdown.
	/// </summary>
	private bool							_pIsInCountdown
	{
		get { return( _pCountdown >= -( _thisCountDownTime * _cTimeOvershootMultiplier ) 
						&& _pCountdown <= _thisCountDownTime ); }
	}
	
	private void							Awake()
	{
		Debug.Log( "VehicleRipCordController::Awake" );
		
		_instance = this;
		
		initialise();
	}
	
	public void								initialise()
	{
		if( _isInitialised )
		{
			return;
		}
		
		GUIScreenDock guiDock = Facades<GUILayoutFacade>.Instance.GetDock( GlobalDefines._cGuiScreenNameHud );
		
		// Returns before setting _isInitialised when the HUD dock is missing, so a later call can
		// retry.
		if( guiDock == null )
		{
			return;
		}
			
		_engine = this.transform.GetComponent<VehicleEngine>();
		
		_ripTexts = new GUIObject[ _ripMessages.Length ];
		
		// A RETRACT number of 0.5 gives 5 s and a rate of 0.2 per second; with no data the values
		// are 10 s and 0.1.
		if( Facades<GameDataFacade>.Instance.ManageGameData( false, GameDataFacade.DATA_PARAM.RETRACT, ref GlobalDefines._globalDummyValue ) )
		{
			_ripCordRetractTime *= GlobalDefines._globalDummyValue.getNumber();
		}
		
		_ripCordRetractRate = 1f / _ripCordRetractTime;
		
		GUIObject testGuiObj = null;
			
		//		load text
		for( int i= 0; i<(int)TEXTID.NUM_RIP_TEXTS; ++i )
		{
			// Text objects are found by name and hidden; SetText fills in their text later.
			// testGuiObj is reset after each pass.
			GUIObject.SearchAndAssign( _guiObjNames[ i ], ref testGuiObj, GlobalDefines._cGuiScreenNameHud );
			_ripTexts[ i ] = testGuiObj;
			
			if( _ripTexts[ i ] != null )
			{
				_ripTexts[ i ].visible = false;
			}
				
			testGuiObj = null;
		}
		
		_ripText		= null;
		_messageId		= -1;
		
		Debug.Log( "VehicleRipCordController::Initialised" );
				
		_isInitialised	= true;
	}
	
	private void						Update()
	{
		if( !_isInitialised )
		{
			return;
		}
		
		// Skips input, cord and countdown while the game is paused.
		if( Time.timeScale == 0 )
		{
			return;
		}
		
		//		only works with rip button or booster presses
		_ripPressedThisFrame				= Input.GetButtonDown( "Boost" );
		// _pRipPossible also counts as a press on every frame it is true.
		_ripPressedThisFrame				|= GlobalInGameData._pRipPossible;
		
		// The cord is updated before the countdown check so that DoRip reads this frame's power.
		UpdateRipCordY();
			
		if( _waitingForRip )
		{
			if( _pIsInCountdown == true )
			{
				PreRipUpdate();
			}
			else
			{
				MissedRip();
			}
		}
		
		UpdateText();
	}
	
	private void							UpdateSound()
	{
		// Rounds normalised*4 to a step that falls from 4 to 0 near GO. On each change, steps 1–3
		// play the tick sound and step 0 plays the rip sound. With 2 s, 0.5 s gives 3 and 1.8 s
		// gives round(0.4)=0; negative steps in the overshoot are silent.
		int currentNumber		= Mathf.RoundToInt( _pNormalisedCountdown * 4.0f );
		
		if( _lastNumber != currentNumber )
		{
			_lastNumber = currentNumber;
			
			if( SoundManager.Instance != null && _lastNumber > 0 && _lastNumber < 4 )
			{
				SoundManager.Instance.PlayOneShot3DSound( "HUD_Start321", Vector3.zero );
			}
			else if( SoundManager.Instance != null && _lastNumber == 0 )
			{
				SoundManager.Instance.PlayOneShot3DSound( "HUD_StartRip", Vector3.zero );
			}
		}
	}
	
	public void OnRipPulled()
	{
		// Fills the cord; outside a countdown it then retracts at _ripCordRetractRate.
		_ripCordParametric = 1f;
	}
	
	private int								GetCountdownStringId()
	{
		// With 2 s, at 1.0 s ceil(0.5*3)=2 gives id 1 ("2"); from GO on it gives id 3.
		if( _pCountdown > 0 )
		{
			int rawVal = ( int )Mathf.Ceil( _pNormalisedCountdown * _cNumberOfTicks );
			return ( Mathf.Clamp( ( (int)TEXTID.RIP_COUNTDOWN_0 - rawVal ), (int)TEXTID.RIP_COUNTDOWN_3, (int)TEXTID.RIP_COUNTDOWN_0 ) );
		}
		
		return ( (int)TEXTID.RIP_COUNTDOWN_0 );
	}
	
	private void							PreRipUpdate()
	{
		if( _pCountdown > 0 )
		{
		//		normal countdown behaviour
			SetText( GetCountdownStringId(), false, ( 1.0f + ( Mathf.Pow( ( _pNormalisedCountdown * _cNumberOfTicks ) % 1.0f, 10.0f ) * 2.0f ) ), 1.0f, 2.8f );
		}
		else
		{
		//		"GO!" countdown behaviour
			SetText( GetCountdownStringId(), false, ( 1.5f + ( ( 1.0f - ( ( Time.time * _cTextFlashesPerSecond ) % 1.0f ) ) * 0.5f ) ), 1.5f, 2.0f );
		}
		
		// Only a rising edge rips. The flag is left unchanged on the rip frame, and InitiateRip
		// clears it so that a press on the first frame counts.
		if( _ripPressedLastFrame == false
			&& _ripPressedThisFrame == true )
		{
			DoRip();
		}
		else
		{
			_ripPressedLastFrame = _ripPressedThisFrame;
		}
		
		// Runs only inside the countdown window.
		UpdateSound();
	}
	
	private void							UpdateRipCordY()
	{
		// During the window the cord goes from 1 at the start to 0 at GO, then back up over the
		// overshoot. With 2 s, both 1 s and 2.5 s give 0.5 (power 0.5). Before the race starts it
		// is held at 1, otherwise it retracts, and it is clamped to 0–1 in every case.
		if( _waitingForRip
			&& _pIsInCountdown )
		{
			float val					= 0f;
			float maxVal				= 0f;
			float overshootMultiplier	= 1f;
			
			val						= _pTimeSinceRip;
			maxVal					= _thisCountDownTime;
			overshootMultiplier		= _cTimeOvershootMultiplier;
			
			if( val <= maxVal )
			{
				_ripCordParametric						= 1f - ( val / maxVal );
			}
			else
			{
				_ripCordParametric						= ( val - maxVal ) / ( maxVal * overshootMultiplier );
			}
		}
		else if( GlobalInGameData._pRaceStarted == false )
		{
			_ripCordParametric = 1;
		}
		else
		{
			_ripCordParametric -= ( _ripCordRetractRate * Time.deltaTime );
		}
		
		_ripCordParametric = Mathf.Clamp01( _ripCordParametric );
		
		GlobalInGameData._pRipCordProportion	= _ripCordParametric;
	}
	
	private void							UpdateText()
	{
		// There is no fade animation here: the text is shown while no hide is pending and hidden
		// once FadeOutText has set the flag.
		if( _ripText != null 
			&& _ripText.visible == false 
			&& _doFadeOutText == false )
		{
			_ripText.visible			= true;
		}	
		else if( _ripText != null 
				&& _ripText.visible
				&& _doFadeOutText )
		{
			_ripText.visible			= false;
		}
	}
	
	private void							MissedRip()
	{
		// Ends the wait, shows TOO LATE, schedules it to hide and passes -1 to AddBoost_Rip.
		_waitingForRip = false;
		
		SetText( (int)TEXTID.RIP_RESULT_TOOLATE, Color.white, true, 1f, 2.5f, 5f );

		_engine.AddBoost_Rip( -1f );
	}

#region Rip Action and Response
	
	public void								InitiateRip( float ripLengthTime = -1f )
	{
		// Zero or less, including the default -1, gives 2 s.
		_thisCountDownTime					= ( ripLengthTime > 0f ? ripLengthTime : _cCountDownTimeDefault );
		
		_ripStartTime						= Time.time;
		_waitingForRip						= true;
			
		_ripPressedLastFrame				= false;
	}
	
	private void							DoRip()
	{
		_waitingForRip		= false;
			
		_engine.AddBoost_Rip( _pRipPower );
		
		SetText( (int)TEXTID.RIP_RESULT, Color.white, true, 1f, 2.5f, 5f );
	}
	
	private void							SetText( int messageId, Color color, bool doFadeOut = false, float scale = 1, float min = 2.5f, float max = 5f )
	{
		if( _ripText != null )
		{
			_ripText.uniformColor = color;
		}
		
		SetText( messageId, doFadeOut, scale, min, max );
	}
	
	private void							SetText( int messageId, bool doFadeOut = false, float scale = 1, float min = 2.5f, float max = 5f )
	{
	//		the text prefab ids have had to change
	//			because of the way that the gui manager works,
	//			so a single text object is used for every message
		if( _messageId != messageId )
		{
			_ripText = _ripTexts[ 0 ];
			_messageId = messageId;
			
			if( _ripText != null )
			{
				_ripText.active = true;
				_ripText.visible = true;
				
				if( messageId == (int)TEXTID.RIP_RESULT )
				{
					int boostToGive				= ( int )Mathf.Clamp( ( ( _pRipPower * 100 ) + 1 ), 0, 100 );					
					_ripText.guiText			= boostToGive.ToString() + _ripMessages[ messageId ];
					
					if(boostToGive == 100 && Facades<StatisticsFacade>.Instance != null)
					{
						Facades<StatisticsFacade>.Instance.modifyStat("game","perfectRip",1);
					}
				}
				else
				{
					_ripText.guiText = _ripMessages[ messageId ];
				}
			}
		}

		// A fading call hides the text after 1.25 s. Any other call cancels a pending hide, so the
		// per-frame countdown calls keep the text shown.
		if( doFadeOut )
		{
			Invoke( "FadeOutText", ( _cMessageShowTime ) );
		}
		else
		{
			_doFadeOutText = false;
			CancelInvoke( "FadeOutText" );
		}
	}
	
	private void							FadeOutText()
	{
		_doFadeOutText		= true;
	}
	
	/// <summary>
	/// Returns the text object now shown, or null when there is none.
	/// </summary>
	public GUIObject						getRipText()
	{
		return _ripText;
	}
	
	public void								turnOffRips()
	{
		// Hides every rip text object and drops the current one.
		for( int i = 0; i < (int)TEXTID.NUM_RIP_TEXTS; ++i )
		{
			if( _ripTexts[ i ] != null )
			{
				_ripTexts[ i ].visible = false;
			}
		}
		
		_ripText = null;
	}
	
	private void							OnDestroy()
	{
		// Blanks and whitens the shown text object, then drops the reference.
		if( _ripText != null )
		{
			_ripText.guiText				= string.Empty;
			_ripText.uniformColor			= Color.white;
			
			_ripText						= null;
		}
	}
	
#endregion Rip Action and Response
}

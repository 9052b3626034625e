/*
 * Runs a "rip" timing prompt for the vehicle it sits on. Once a rip starts, a countdown of 3, 2,
 * 1, GO! is shown, and a Boost press inside the window gives the engine a boost scaled by how
 * close to GO it came. The countdown runs either on time elapsed since a checkpoint or on forward
 * distance through a rip point's zone. Each Update resets the shared GlobalInGameData rip cord
 * proportion, recomputes it during a countdown, and reads it back as rip power, then keeps
 * counting, takes the rip or records a miss. Text fades come from a timed Invoke plus a per-frame
 * fade, and nothing runs until initialise succeeds.
 */
using UnityEngine;

public class VehicleRipController : MonoBehaviour
{
	public bool										_waitingForRip		= false;
	public bool										_ripDebugRendering	= false;
	
	/// <summary>
	/// Values index both _guiObjNames and _ripMessages, so NUM_RIP_TEXTS (6) has to match the
	/// lengths of those arrays; RIP_EMPTY is -1, the same as the initial _messageId.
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
	
	private const float								_cCountDownTimeDefault				= 2.0f;
	private const float								_cCountDownDistDefault				= 5.0f;
	/// <summary>
	/// The overshoot multipliers size the window after GO. With the 2 s default a rip is accepted
	/// until 3 s after the start, and with a 5 unit distance it is accepted until 7.5 units.
	/// </summary>
	private const float								_cTimeOvershootMultiplier			= 0.5f;
	private const float								_cDistOvershootMultiplier			= 0.5f;
	private const float								_cTextFadeTime						= 1.0f;
	private const float								_cTextFlashesPerSecond				= 4.0f;
	private const float								_cNumberOfTicks						= 3.0f;
	private const float								_cRipSharpness						= 5.0f;
	private const float								_cFadeOutScale						= 5.0f;
	private const float								_cMessageShowTime					= 0.25f;
	/// <summary>
	/// Awake sets this, and Instance otherwise finds it lazily.
	/// </summary>
	private static VehicleRipController				_instance							= null;
	
	private bool									_usingDistanceRip					= false;
									
	private bool									_doFadeOutText						= false;
	
	/// <summary>
	/// Both flags are needed for rising-edge detection: a rip fires only on a frame where the press
	/// is true after a false one.
	/// </summary>
	private bool									_ripPressedThisFrame				= false;
	private bool									_ripPressedLastFrame				= false;
	
	private bool									_isInitialised						= false;
	
	private float									_distTravelled						= 0.0f;
	
	private GUIObject								_ripText							= null;
	
	private GUIObject[]								_ripTexts							= null;
	
	private GameObject								_thisRipZone						= null;
	
	private VehicleEngine							_engine								= null;
	
	private readonly string[]						_guiObjNames						= { 	"RipText_3", 
																							"RipText_2", 
																							"RipText_1", 
																							"RipText_0", 
																							"RipText_result_0",
																							"RipText_result_5" 	};
																							
	private readonly string[]						_ripMessages						= { 	"3", 
																							"2", 
																							"1", 
																							"GO!", 
																							"% BOOST", 
																							"TOO LATE"					};
																							
	/// <summary>
	/// Id of the message now in _ripText, or -1 for none; SetText swaps the text only when this
	/// changes.
	/// </summary>
	private int										_messageId							= -1;

	/// <summary>
	/// Stays at infinity until a timed rip starts, so _pTimeSinceRip is negative infinity before
	/// then.
	/// </summary>
	private float									_ripStartTime						= float.PositiveInfinity;
	private float									_thisCountDownTime					= _cCountDownTimeDefault;
	private float									_thisCountDownDist					= _cCountDownDistDefault;
	
	public static VehicleRipController Instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = FindObjectOfType( typeof( VehicleRipController ) ) as VehicleRipController;
			}
			
			return _instance;
		}
	}
	
	/// <summary>
	/// Complement of the shared cord proportion. UpdateRipCordY stores 1 minus its parametric, so
	/// power equals that parametric and peaks at 1 exactly at GO.
	/// </summary>
	private float							_pRipPower
	{
		get { return( 1.0f - GlobalInGameData._pRipCordProportion ); }
	}
	
	/// <summary>
	/// Time or distance left until GO: positive before GO and negative during the overshoot.
	/// </summary>
	private float							_pCountdown
	{
		get
		{
			if( _usingDistanceRip )
			{
				return( _thisCountDownDist - _distTravelled );
			}
			
			return( _thisCountDownTime - _pTimeSinceRip );
		}
	}
	
	/// <summary>
	/// Falls from 1 at the start to 0 at GO and then below 0; for example, 0.5 s into a 2 s
	/// countdown gives 0.75.
	/// </summary>
	private float							_pNormalisedCountdown
	{
		get
		{
			if( _usingDistanceRip )
			{
				return( 1.0f - ( _distTravelled / _thisCountDownDist ) );
			}
			
			return( 1.0f - ( _pTimeSinceRip / _thisCountDownTime ) );
		}
	}
	
	private float							_pTimeSinceRip
	{
		get { return( Time.time - _ripStartTime ); }
	}
	
	/// <summary>
	/// Time mode accepts a countdown from +_thisCountDownTime down to minus half of it. Distance
	/// mode checks only the upper bound, 1.5 times the rip distance.
	/// </summary>
	private bool							_pIsInCountdown
	{
		get
		{
			if( !_usingDistanceRip )
			{
				return( _pCountdown >= -( _thisCountDownTime * _cTimeOvershootMultiplier ) 
						&& _pCountdown <= _thisCountDownTime );
			}
			
			return( _distTravelled <= _thisCountDownDist + ( _thisCountDownDist * _cDistOvershootMultiplier ) );
		}
	}
	
	private void					Awake()
	{
		Debug.Log( "VehicleRipController::Awake" );
		
		_instance = this;
		
		initialise();
	}
	
	public void initialise()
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
			
		// The engine must be a component on this same object.
		_engine = this.transform.GetComponent<VehicleEngine>();
		
		_ripTexts = new GUIObject[ _ripMessages.Length ];
		
		GUIObject testGuiObj = null;
			
		//		load text
		for( int i=0; i<(int)TEXTID.NUM_RIP_TEXTS; ++i )
		{
			// Each text object is looked up by name on the HUD screen and given its fixed message.
			// testGuiObj is reset after each pass so that every slot starts from null rather than
			// the previous object.
			GUIObject.SearchAndAssign( _guiObjNames[ i ], ref testGuiObj, GlobalDefines._cGuiScreenNameHud );
			_ripTexts[ i ] = testGuiObj;
			
			if( _ripTexts[ i ] != null )
			{
				Debug.Log( "Setting " + _ripTexts[ i ].getName() + " to " + _ripMessages[ i ] );
				_ripTexts[ i ].guiText = _ripMessages[ i ];
			}
				
			testGuiObj = null;
		}
		
		_ripText		= null;
		_messageId		= -1;
		
		_isInitialised	= true;
	}
	
	private void						Update()
	{
		if( !_isInitialised )
		{
			return;
		}
		
		//		only works with rip button or booster presses
		_ripPressedThisFrame				= Input.GetButtonDown( "Boost" );
		
		// When an engine is present, _pRipPossible also counts as a press on every frame it is
		// true.
		if( _engine != null )
		{
			_ripPressedThisFrame			|= GlobalInGameData._pRipPossible;
		}
		
		// Defaults the proportion to 1 (rip power 0) each frame. PreRipUpdate overwrites it while
		// a countdown runs, so readers see 1 at all other times.
		GlobalInGameData._pRipCordProportion = 1f;
			
		if( _waitingForRip )
		{
			// Distance is refreshed before _pIsInCountdown is tested, so the window check uses
			// this frame's position.
			if( _usingDistanceRip == true )
			{
				UpdateDisplacementFromRipLine();
			}
			
			if( _pIsInCountdown == true )
			{
				PreRipUpdate();
			}
			else
			{
				MissedRip();
			}
		}
		
		// The fade runs every frame, waiting or not, so a result message keeps fading after the
		// rip ends.
		UpdateText();
	}
	
	/// <summary>
	/// Maps the countdown onto the four countdown ids. With 2 s: at 0.2 s, ceil(0.9*3)=3 gives id 0
	/// ("3"); at 1.0 s, ceil(1.5)=2 gives id 1 ("2"); at 1.8 s, ceil(0.3)=1 gives id 2 ("1"); from
	/// GO on it gives id 3 ("GO!").
	/// </summary>
	private int								GetCountdownStringId()
	{
		if( _pCountdown > 0 )
		{
			int rawVal = ( int )Mathf.Ceil( _pNormalisedCountdown * _cNumberOfTicks );
			return ( Mathf.Clamp( ( (int)TEXTID.RIP_COUNTDOWN_0 - rawVal ), (int)TEXTID.RIP_COUNTDOWN_3, (int)TEXTID.RIP_COUNTDOWN_0 ) );
		}
		
		return ( (int)TEXTID.RIP_COUNTDOWN_0 );
	}
	
	private void							PreRipUpdate()
	{
		// Runs first so that DoRip reads this frame's power.
		UpdateRipCordY();
		
		// Before GO the scale is 1 + frac(normalised*3)^10*2, which spikes near 3 at each tick and
		// drops quickly to 1, with alpha faded across 1.0–2.8. After GO the scale cycles from 2.0
		// to 1.5 four times a second, and the 1.5–2.0 alpha range makes it flash.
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
		
		// Only a rising edge rips. The last-frame flag is not updated on the rip frame, and
		// InitiateRip copies the current flag into it so a press already active at the start is
		// not counted.
		if( _ripPressedLastFrame == false
			&& _ripPressedThisFrame == true )
		{
			DoRip();
		}
		else
		{
			_ripPressedLastFrame = _ripPressedThisFrame;
		}
	}
	
	/// <summary>
	/// Distance is the car's z in the rip zone's local space, kept as a running maximum so
	/// reversing never lowers it. Without an engine or zone it is pinned to the full distance, the
	/// GO point.
	/// </summary>
	private void							UpdateDisplacementFromRipLine()
	{
		if( _engine == null 
			|| _thisRipZone == null )
		{
			_distTravelled = _thisCountDownDist;
			return;
		}
		
		Vector3 localSpacePosition				= _thisRipZone.transform.InverseTransformPoint( _engine.transform.position );
		
		_distTravelled 							= Mathf.Max( localSpacePosition.z, _distTravelled );
	}
	
	/// <summary>
	/// The parametric rises from 0 to 1 up to GO, then falls back to 0 over the overshoot. For a 2
	/// s rip: 1 s gives 0.5; 2.5 s gives 1-(0.5/1.0)=0.5; 3 s gives 0.
	/// </summary>
	private void							UpdateRipCordY()
	{
		float ripCordParametric		= 0.0f;
		
		float val					= 0.0f;
		float maxVal				= 0.0f;
		float overshootMultiplier	= 1.0f;
		
		if( _usingDistanceRip == true )
		{
			val						= _distTravelled;
			maxVal					= _thisCountDownDist;
			overshootMultiplier		= _cDistOvershootMultiplier;
		}
		else
		{
			val						= _pTimeSinceRip;
			maxVal					= _thisCountDownTime;
			overshootMultiplier		= _cTimeOvershootMultiplier;
		}
		
		if( val <= maxVal )
		{
			ripCordParametric		= ( val / maxVal );
		}
		else
		{
			ripCordParametric		= ( val - maxVal ) / ( maxVal * overshootMultiplier );
			ripCordParametric		= 1.0f - Mathf.Clamp01( ripCordParametric );
		}
		
		GlobalInGameData._pRipCordProportion = 1.0f - ripCordParametric;
	}
	
	private void							UpdateText()
	{		
		// Once FadeOutText has fired, alpha drops by 1 per second while the scale grows linearly
		// from 1 to 5. At alpha 0 the text is hidden, alpha is restored to 1 and _ripText is
		// released.
		if( _doFadeOutText 
			&& _ripText != null )
		{
			_ripText.alphaInShader			-= Time.deltaTime / _cTextFadeTime;
			
			SetTextScale( ( _cFadeOutScale - 1.0f ) * ( 1.0f - _ripText.alphaInShader ) + 1.0f, false );
			
			if( _ripText.alphaInShader <= 0 )
			{
				_doFadeOutText				= false;
				_ripText.alphaInShader		= 1.0f;
				_ripText.visible			= false;
				_ripText					= null;
			}
		}
	}
	
	private void							MissedRip()
	{
		// Reached when the window closes without a press: ends the wait, shows TOO LATE with a
		// fade and passes -1 to AddBoost_Rip.
		_waitingForRip = false;
		
		SetText( (int)TEXTID.RIP_RESULT_TOOLATE, Color.white, true, 1f, 2.5f, 5f );

		_engine.AddBoost_Rip( -1.0f );
	}

#region Checkpoint

	private void							CrossedCheckpoint( CheckPoint.CheckpointCrossInfo checkpointCross )
	{
		// Timed rip; the checkpoint is cast to RipPoint for its _countDownLength.
		InitiateRip( ( (RipPoint)checkpointCross._checkpoint )._countDownLength );
	}
	
	private void							CrossedRipPoint( CheckPoint.CheckpointCrossInfo checkpointCross )
	{
		// Distance rip, measured through the crossed rip point's zone.
		if( checkpointCross._checkpoint == null )
		{
			return;
		}
		RipPoint ripPoint					= (RipPoint)checkpointCross._checkpoint;
		
		InitiateRip( ripPoint );
	}
	
	public void								InitiateRip( float ripLengthTime = -1.0f )
	{
		_usingDistanceRip					= false;
		
		// A length of zero or less, including the default -1, falls back to 2 s.
		_thisCountDownTime					= ( ripLengthTime > 0.0f ? ripLengthTime : _cCountDownTimeDefault );
		
		_ripStartTime						= Time.time;
		_waitingForRip						= true;
			
		_ripPressedLastFrame				= _ripPressedThisFrame;
	}
	
	public void 							InitiateRip( RipPoint ripZone )
	{
		_usingDistanceRip					= true;
		// Distance mode resets the travelled distance and leaves _ripStartTime as it is.
		_thisRipZone						= ripZone.gameObject;
		
		_thisCountDownDist					= ripZone._ripDistance;
		_distTravelled						= 0.0f;
		
		_waitingForRip						= true;
		_ripPressedLastFrame				= _ripPressedThisFrame;
	}

#endregion Checkpoint

#region Rip Action and Response

	private void							DoRip()
	{
		_waitingForRip														= false;
	
		// Reads the power UpdateRipCordY set earlier in this frame.
		_engine.AddBoost_Rip( _pRipPower );
		
		SetText( (int)TEXTID.RIP_RESULT, Color.white, true, 1f, 2.5f, 5f );
	}
	
	private void							SetText( int messageId, Color color, bool doFadeOut = false, float scale = 1, float min = ( _cTextFadeTime + 1.5f ), float max = ( _cTextFadeTime + 4 ) )
	{
		// Colours the current text object before any switch, then delegates.
		if( _ripText != null )
		{
			_ripText.uniformColor = color;
		}
		
		SetText( messageId, doFadeOut, scale, min, max );
	}
	
	private void							SetText( int messageId, bool doFadeOut = false, float scale = 1, float min = ( _cTextFadeTime + 1.5f ), float max = ( _cTextFadeTime + 4 ) )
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
				_ripText.visible = true;
				
				if( messageId == (int)TEXTID.RIP_RESULT )
				{
					int boostToGive		= ( int )Mathf.Clamp( ( ( _pRipPower * 100 ) + 1 ), 0, 100 );
					
					_ripText.guiText	= boostToGive.ToString() + _ripMessages[ messageId ];
				}
				else
				{
					_ripText.guiText	= _ripMessages[ messageId ];
				}
			}
		}
		
		SetTextScale( scale, true, min, max );
		
		// A fading call schedules FadeOutText after 0.25 s. Any other call cancels a pending fade,
		// so the per-frame countdown calls keep the text steady.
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
	
	private void							SetTextScale( float scale, bool affectAlpha, params float[] range )
	{
		if( _ripText == null )
		{
			return;
		}
		
		_ripText.textScale = scale;
		
		// Alpha changes only when asked and given exactly a min and a max. Above min it falls
		// linearly to 0 at max, so scale 1.9 in 1.0–2.8 gives 0.5; otherwise alpha is 1.
		if( affectAlpha )
		{
			if( range.Length == 2
				&& scale > range[ 0 ] )
			{
				float alpha									= Mathf.Clamp01( ( 1.0f - ( ( scale - range[ 0 ] ) / ( range[ 1 ] - range[ 0 ] ) ) ) );
				
				_ripText.alphaInShader						= alpha;
			}
			else
			{
				_ripText.alphaInShader						= 1.0f;
			}
		}
	}
	
	private void							FadeOutText()
	{
		_doFadeOutText		= true;
	}
	
	private void							OnDestroy()
	{
		// An empty range restores alpha to 1; scale and colour are reset before the shown text
		// object is disposed.
		if( _ripText != null )
		{
			SetTextScale( 1.0f, true );
			
			_ripText.uniformColor			= Color.white;
			_ripText.Dispose();
			_ripText							= null;
		}
	}
	
#endregion Rip Action and Response
}

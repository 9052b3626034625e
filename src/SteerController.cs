/*
 * Turns two on-screen buttons or the keyboard "Horizontal" axis into one steering value each
 * frame. The value is read through _pInput. The GUI button callbacks only set or clear the _left
 * and _right flags. Update rebuilds the value from those flags, registers this controller with the
 * VehicleEngine singleton, and dims whichever button is not held.
 */
using UnityEngine;

public class SteerController : MonoBehaviour 
{
	/// <summary>
	/// Shader alpha for a held button; a button that is not held uses _cAlphaNotInUse.
	/// </summary>
	private const float _cAlphaInUse = 1f;
	private const float _cAlphaNotInUse = 0.5f;
	
	public GUIEd_Object _buttonLeftEd;
	public GUIObject _buttonLeft;

	public GUIEd_Object _buttonRightEd;
	public GUIObject _buttonRight;

	private bool _left;
	private bool _right;
	private float _input;

	private VehicleEngine _vehicleEngine;

	/// <summary>
	/// -1 when only left is held, +1 when only right is held, 0 when both or neither flag is set;
	/// with no flag set it is the raw keyboard axis.
	/// </summary>
	public float _pInput { get { return _input; } }

	/// <summary>
	/// Press, hold and hover-over all set the matching flag, while leave and release clear it;
	/// objects other than the two buttons are ignored.
	/// </summary>
	private void OnPressed( GUIEd_Object thatWhichWasPressed )
	{
		if ( thatWhichWasPressed == _buttonLeftEd )
		{
			_left = true;
		}
		else if ( thatWhichWasPressed == _buttonRightEd )
		{
			_right = true;	
		}	
	}

	private void LeftOn() { _left = true; }
	private void LeftOff() { _left = false; }

	private void RightOn() { _right = true; }
	private void RightOff() { _right = false; }

	private void OnHeld( GUIEd_Object thatWhichIsHeld )
	{
		if ( thatWhichIsHeld == _buttonLeftEd )
		{
			_left = true;
		}
		else if ( thatWhichIsHeld == _buttonRightEd )
		{
			_right = true;	
		}	
	}

	private void OnLeave( GUIEd_Object thatWhichWasLeft )
	{
		if ( thatWhichWasLeft == _buttonLeftEd )
		{
			_left = false;
		}
		else if ( thatWhichWasLeft == _buttonRightEd )
		{
			_right = false;	
		}	
	}

	private void OnOver( GUIEd_Object thatWhichIsUnder )
	{
		if ( thatWhichIsUnder == _buttonLeftEd )
		{
			_left = true;
		}
		else if ( thatWhichIsUnder == _buttonRightEd )
		{
			_right = true;	
		}
	}
	
	private void OnReleased( GUIEd_Object thatWhichWasPressed )
	{
		if ( thatWhichWasPressed == _buttonLeftEd )
		{
			_left = false;
		}
		else if ( thatWhichWasPressed == _buttonRightEd )
		{
			_right = false;	
		}
	}

	/// <summary>
	/// Caches the GUIObject inside each editor wrapper; Update retries this each frame while the
	/// cache is still null.
	/// </summary>
	void Awake()
	{
		if ( _buttonLeftEd != null )
		{
			_buttonLeft = _buttonLeftEd._object;
		}

		if ( _buttonRightEd != null )
		{
			_buttonRight = _buttonRightEd._object;
		}
	}

	private void Update()
	{
		// always reset input to 0 ( no steering ) by default
		_input = 0f;

		// ensure our engine refernce is still valid or acquire a valid engine reference
		// the engine is a singleton and will be null if theres no engines currently instatiated into the game
		if ( _vehicleEngine == null )
		{
			_vehicleEngine = VehicleEngine.Instance;

			// early out if the engine is null
			if ( _vehicleEngine == null )
			{
				// Without an engine the input stays 0 and the button alphas are not refreshed this
				// frame.
				return;				
			}

			// give our engine a reference to us so that it will drive
			_vehicleEngine.steerController = this;
		}
		// otherwise we want to test to see if there a change to the vehicle engine reference - because it is a singleton
		//
		// unity destroys things one frame and then rinstaitates things the next frame :(
		else if ( VehicleEngine.Instance == null )
		{
			// if the vehicle engine attached to this script has changed theen we null our refernce to it and carry on not steering the vehicle
			// once a NEW engine is started up from scratch, we hve the code at the start of the loop above added

			_vehicleEngine = null;
		}

		// we are not pressing either button on the screen. CHECK INPUTS.
		if ( !_left && !_right )
		{
			// Raw axis, so there is no smoothing; a held touch button always overrides the
			// keyboard.
			_input = Input.GetAxisRaw( "Horizontal" );
		}
		// otherwise we are pressing on the screen STEER: -1 input if we are pressing left, +1 input if we are pressing right
		else 
		{
			// leftish
			if ( _left )
			{
				// Both flags held gives -1 + 1 = 0, so opposing presses cancel out.
				_input--;  // we can get scaled throut the same code as interger inout
			}

			// rightish
			if ( _right )
			{
				_input++;  // we can get scaled through the same code as interger input
			}
		}

		// update GUI

		// left
		if ( _buttonLeft != null )
		{
			_buttonLeft.alphaInShader = _left ? _cAlphaInUse : _cAlphaNotInUse;
		}
		else if ( _buttonLeftEd != null )
		{
			// Late caching: alpha is only applied from the next frame.
			_buttonLeft = _buttonLeftEd._object;
		}
		
		// right
		if ( _buttonRight != null )
		{
			_buttonRight.alphaInShader = _right ? _cAlphaInUse : _cAlphaNotInUse;
		}
		else if ( _buttonRightEd != null )
		{
			_buttonRight = _buttonRightEd._object;	
		}
	}
}

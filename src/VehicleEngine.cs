/*
 * The player's vehicle: the singleton (Instance) that the race scripts read, on the root of the
 * speedor. The throttle is automatic: once the race has started it runs up to the speedor's top
 * speed (speedor data "speed", metres per second) and the player steers (the SteerController's
 * input, turning at most "handling" degrees per second), pulled toward the racing line by the
 * VehicleTendingHandler. The move vector follows the heading with some slip, which the animation
 * handler shows as drift and bank. When the HUD is first shown it starts the rip countdown of the
 * VehicleRipCordController; the rip (AddBoost_Rip) starts the race with a boost of its power.
 * A boost press (GlobalInGameData._pBoostPressed, or the Boost button when boosting is ready)
 * spends one chi through VehicleChiHandler for a full boost; crossing a RipPoint during the race
 * starts another rip. Collateral hits (OnCollateralCollide) play a hit animation, drop studs and
 * cost speed. The engine keeps the vehicle on the track's plane, so it is always grounded.
 */
using DeepThought;
using UnityEngine;

public class VehicleEngine : MonoBehaviour
{
	private const float _cDefaultTopSpeed = 30f;
	private const float _cDefaultHandling = 90f;
	/// <summary>
	/// Fraction of the top speed gained (or lost) per second.
	/// </summary>
	private const float _cAcceleration = 0.5f;
	private const float _cBoostSpeedMultiplier = 1.5f;
	private const float _cBoostTime = 2.5f;
	/// <summary>
	/// How fast, per second, the move vector swings round to the heading.
	/// </summary>
	private const float _cGrip = 4f;
	/// <summary>
	/// Fraction of the speed kept after hitting collateral.
	/// </summary>
	private const float _cCollateralSpeedKept = 0.5f;

	public SteerController steerController;
	public BoostController boostController;

	private static VehicleEngine _instance = null;

	private VehicleRipCordController _rip;
	private VehicleTendingHandler _tending;
	private VehicleAnimationHandler _animationHandler;

	private float _topSpeed = _cDefaultTopSpeed;
	private float _handling = _cDefaultHandling;
	private float _speed;
	private float _boostPower;
	private float _boostTimeLeft;
	private bool _countdownStarted;
	private Vector3 _moveVector;
	private Vector3 _steeringVector;
	private Vector3 _inputVector;

	public static VehicleEngine Instance { get { return _instance; } }

	public float _pCurrentSpeed { get { return _speed; } }
	public float _pSpeedFraction { get { return Mathf.Clamp01( _speed / _topSpeed ); } }
	public float _pBoostFraction { get { return _boostPower * _boostTimeLeft / _cBoostTime; } }
	public bool _pIsBoosting { get { return _boostTimeLeft > 0f; } }
	public bool _pVehicleIsGrounded { get { return true; } }
	public Vector3 _pMoveVector { get { return _moveVector; } }
	public Vector3 _pSteeringVector { get { return _steeringVector; } }
	public Vector3 _pInputVector { get { return _inputVector; } }
	public VehicleRipCordController _pRip { get { return _rip; } }

	private void Awake()
	{
		_instance = this;
		_rip = GetComponent<VehicleRipCordController>();
		_tending = GetComponent<VehicleTendingHandler>();
		_animationHandler = GetComponentInChildren<VehicleAnimationHandler>();
		_moveVector = transform.forward;
		_steeringVector = transform.forward;

		GameDataFacade gameData = Facades<GameDataFacade>.Instance;
		if ( gameData != null && gameData.ManageGameData( false, GameDataFacade.DATA_PARAM.SPEED, ref GlobalDefines._globalDummyValue ) )
		{
			_topSpeed = GlobalDefines._globalDummyValue.getNumber();
		}
		if ( gameData != null && gameData.ManageGameData( false, GameDataFacade.DATA_PARAM.HANDLING, ref GlobalDefines._globalDummyValue ) )
		{
			_handling = GlobalDefines._globalDummyValue.getNumber();
		}
	}

	private void Start()
	{
		// A new vehicle is a new race, not started until the rip.
		GlobalInGameData._pRaceStarted = false;
		VehicleChiHandler._pInstance.Initialise();
	}

	private void OnDestroy()
	{
		if ( _instance == this )
		{
			_instance = null;
		}
	}

	private void Update()
	{
		if ( !_countdownStarted && GlobalInGameData._pHudShown )
		{
			_countdownStarted = true;
			_rip.InitiateRip();
		}

		// Read every frame, as reading clears the press.
		bool boost = GlobalInGameData._pBoostPressed;
		boost |= Input.GetButtonDown( "Boost" ) && GlobalInGameData._pBoostReady;
		if ( boost && GlobalInGameData._pRaceStarted )
		{
			VehicleChiHandler._pInstance.OnBoost();
			StartBoost( 1f );
		}
	}

	private void FixedUpdate()
	{
		float timeStep = Time.deltaTime;

		float input = steerController != null ? steerController._pInput : 0f;
		_inputVector = transform.right * input;
		_steeringVector = ( transform.forward + _inputVector ).normalized;

		if ( _tending != null )
		{
			Vector3 tendingVec = Vector3.zero;
			float tendingWeight = _tending.GetTendingVectorAndWeight( ref tendingVec );
			_steeringVector = ( _steeringVector + tendingVec * tendingWeight ).normalized;
		}

		_boostTimeLeft = Mathf.Max( 0f, _boostTimeLeft - timeStep );

		float targetSpeed = 0f;
		if ( GlobalInGameData._pRaceStarted )
		{
			targetSpeed = _topSpeed * ( 1f + ( _cBoostSpeedMultiplier - 1f ) * _pBoostFraction );
		}
		_speed = Mathf.MoveTowards( _speed, targetSpeed, _topSpeed * _cAcceleration * timeStep );

		if ( _speed > 0f )
		{
			float turn = Vector3.Angle( transform.forward, _steeringVector );
			if ( Vector3.Dot( transform.right, _steeringVector ) < 0f )
			{
				turn = -turn;
			}
			transform.Rotate( 0f, Mathf.Clamp( turn, -_handling * timeStep, _handling * timeStep ), 0f );
		}

		_moveVector = ( _moveVector + ( transform.forward - _moveVector ) * Mathf.Clamp01( _cGrip * timeStep ) ).normalized;
		transform.position += _moveVector * _speed * timeStep;

		GlobalInGameData._pAutoThrottlePercent = _pSpeedFraction;
	}

	/// <summary>
	/// The rip's result: power 0-1 boosts by that much, -1 is a missed rip. Either way the race
	/// is on.
	/// </summary>
	public void AddBoost_Rip( float power )
	{
		GlobalInGameData._pRaceStarted = true;
		if ( power > 0f )
		{
			StartBoost( power );
		}
	}

	private void StartBoost( float power )
	{
		_boostPower = power;
		_boostTimeLeft = _cBoostTime;
		_rip.OnRipPulled();
	}

	private void CrossedRipPoint( CheckPoint.CheckpointCrossInfo info )
	{
		if ( GlobalInGameData._pRaceStarted && !_rip._waitingForRip )
		{
			_rip.InitiateRip( ( (RipPoint)info._checkpoint )._countDownLength );
		}
	}

	private void OnCollateralCollide( Vector3 worldPos )
	{
		if ( _animationHandler != null )
		{
			_animationHandler.OnCollision( transform.position, worldPos );
		}
		VehicleChiHandler._pInstance.OnDropStuds();
		_speed *= _cCollateralSpeedKept;
	}
}

/*
 * Drives the rider's legacy Animation component and the model root transform from the
 * VehicleEngine found on the root object. Start configures every clip from the _animData table. It
 * freezes the two lean clips as pose parameters at their midpoint and starts two additive idle
 * loops. Each Update reads the engine's speed, boost and move vectors to reweight the idles and
 * scrub the lean poses. Each FixedUpdate computes bank (z) and drift (y) angles and writes them to
 * _speedorModelRoot. Public hooks such as OnCollision, OnLand and OnFinishChallenge start one-shot
 * clips or add a short-lived forward lean, and nothing runs at all without an engine.
 */
using UnityEngine;

public class VehicleAnimationHandler : MonoBehaviour 
{
	// tween times
	private const float _cChallengePercentBad = 0.5f;
	/// <summary>
	/// Challenge results at or below 0.5 play lose, at or above 0.95 play win, and anything in
	/// between plays nothing.
	/// </summary>
	private const float _cChallengePercentGood = 0.95f;
	/// <summary>
	/// Compared in OnCollision against the dot product of two flattened unit vectors.
	/// </summary>
	private const float _cForwardCollisionCos = 0.7071f; // magic number for 45 degrees - half 90 - so from math your 45 to the right and  - 45 yo the left defines the sector of collison for the front badass animatioln

	private const float _cTweenShort = 0.2f;
	private const float _cTweenMedium = 0.35f;
	private const float _cTweenLong = 0.5f;

	/// <summary>
	/// Negative, so after the -1..1 to 0..1 remap it drives forward_to_back toward time 0: -1.25
	/// clamps to -1, then (-1 + 1) * 0.5 = 0.
	/// </summary>
	private const float _cLandingForwardleanBump = -1.25f;

	// Banking
	private const float _cBankMaxAngle = 40f;
	/// <summary>
	/// Degrees per second the bank angle may change by, through MoveTowards.
	/// </summary>
	private const float _cBankSpeedMax = 70f;
	private const float _cBankAngleMultiplier = 1.5f;

	// drifting
	private const float _cDriftMaxAngle = 20f;
	/// <summary>
	/// Drift targets under 1 degree, measured after the 2.5 multiplier, snap to 0.
	/// </summary>
	private const float _cDriftStartAngle = 1f;
	/// <summary>
	/// Lerp rate reached when the drift gap is at or above _cDriftMaxAngle; smaller gaps scale it
	/// down linearly.
	/// </summary>
	private const float _cDriftSpeedMax = 60f;
	private const float _cDriftAngleMultiplier = 2.5f;

	// fwd/back
	private const float _cAccelerationMax = 1f;
	/// <summary>
	/// Angle between steering and movement that counts as a full lean: 20 degrees maps to 1.
	/// </summary>
	private const float _cLeanMaxAngle = 20f;

	// debug renering and transform refs
	[SerializeField]
	private bool _vehiclaAnimationDebugRendering;
	[SerializeField]
	private Transform _idleAnimTransform;
	[SerializeField]
	private Transform _speedorModelRoot;

	// drifting
	private bool _turningRight;
	private float _speedPrev;
	private float _speedCurrent;

	// vector storage
	private Vector2 _desiredLeftRightData;
	private Vector2 _desiredForwardBackData;
	private Vector2 _additionalForwardBackData;
	private Vector3 _desiredLocalRotations;
	private Vector3 _actualLocalRotations;

	private VehicleEngine _engine;

	/// <summary>
	/// x is the most normalizedTime may change per second and y is the most the clip weight may
	/// change per second.
	/// </summary>
	private readonly Vector2 _cLeanSpeedMaxRightLeft = new Vector2( 1f, 6f );
	private readonly Vector2 _cLeanSpeedMaxForwardBack = new Vector2( 2f, 10f );
	/// <summary>
	/// Clamp range for the lean clip weights, so a pose never fully drops out.
	/// </summary>
	private readonly Vector2 _cWeightBounds = new Vector2( 0.025f, 5f );

	/// <summary>
	/// Every update path is gated on this, so the component does nothing without an engine.
	/// </summary>
	private bool _pShouldUpdate { get { return _engine != null; } }
	private float _pTimeStep { get { return Time.deltaTime;	} }

	public enum ANIMS
	{
		/// <summary>
		/// Shares the value 0 with FORWARD_TO_BACK; enum values index _animData, so this order must
		/// match the table rows.
		/// </summary>
		FIRST_ANIM = 0,
		

		FORWARD_TO_BACK = 0,	// remember to change tweens if changing this
		LEFT_TO_RIGHT,
		IDLE,
		IDLE_FAST,
		HIT_FROM_FRONT,
		HIT_FROM_LEFT,
		HIT_FROM_RIGHT,
		WIN,
		LOSE,

		NUM_ANIMS
	}

	/// <summary>
	/// One row of per-clip setup that Start applies to the legacy clip of the same name.
	/// </summary>
	internal struct AnimData
	{
		internal string _name;
		internal int _layer;
		internal WrapMode _wrapMode;
		internal AnimationBlendMode _blendMode;

		internal AnimData( string name, int layer, WrapMode wrap, AnimationBlendMode blend )
		{
			_name = name;
			_layer = layer;
			_wrapMode = wrap;
			_blendMode = blend;
		}
	}

	/// <summary>
	/// Debug cursor for click-cycling through the one-shot clips; it is static, so every instance
	/// shares it.
	/// </summary>
	private static ANIMS anim = ANIMS.HIT_FROM_FRONT;

	/// <summary>
	/// Row order must follow ANIMS. Pose clips use layer 1, the additive idles layer 2, hits layer
	/// 4 and win/lose layer 5, so higher layers take priority in legacy Animation.
	/// </summary>
	private static readonly AnimData[] _animData = new AnimData[]
	{
		new AnimData( "forward_to_back", 1, WrapMode.ClampForever, AnimationBlendMode.Blend ),
		new AnimData( "left_to_right", 1, WrapMode.ClampForever, AnimationBlendMode.Blend ),

		new AnimData( "idle", 2, WrapMode.Loop, AnimationBlendMode.Additive ),
		new AnimData( "idle_fast", 2, WrapMode.Loop, AnimationBlendMode.Additive ),

		new AnimData( "hit_from_front", 4, WrapMode.Once, AnimationBlendMode.Blend ),
		new AnimData( "hit_from_left", 4, WrapMode.Once, AnimationBlendMode.Blend ),
		new AnimData( "hit_from_right", 4, WrapMode.Once, AnimationBlendMode.Blend ),
		
		new AnimData( "win", 5, WrapMode.Once, AnimationBlendMode.Blend ),
		new AnimData( "lose", 5, WrapMode.Once, AnimationBlendMode.Blend ),
	};
	
	public void Awake()
	{
		// The engine must sit on the root object of this hierarchy.
		_engine = transform.root.gameObject.GetComponent<VehicleEngine>();
	}
	
	private void Start() 
	{
		// if this does not used atm - the engine script needs to be moved higher up in hierarchy
		if ( _engine == null )
		{
			_engine = transform.root.gameObject.GetComponent<VehicleEngine>();
		}

		// some animations may be missing. verify and update this script
		if ( !_pShouldUpdate )
		{
			Debug.LogWarning( "VehicleAnimationHandler::Start - " + gameObject.name + " - the animation handler cant find the engine, no animations will be updated." );
			return;
		}

		// drifting
		_turningRight = false;
		_speedCurrent = _speedPrev = _engine._pCurrentSpeed;

		// init per frame vector data - it is a struct so we dont need new()
		_desiredLeftRightData = new Vector2();
		_desiredForwardBackData = new Vector2();
		_additionalForwardBackData = new Vector2();
		_desiredLocalRotations = new Vector3();
		_actualLocalRotations = new Vector3();

		// anims - clear the system
		animation.playAutomatically = false;
		animation.Stop();

		// loop to set up all the anims - we dont get editor access to this since they are legacy anims
		for ( int i = 0; i < (int)ANIMS.NUM_ANIMS; i++ )
		{
			// Each missing clip is logged; the direct accesses below assume the idle and pose
			// clips exist.
			if ( animation[ Name( i ) ] != null )
			{
				animation[ Name( i ) ].layer = Layer( i );
				animation[ Name( i ) ].blendMode = Blend( i );
				animation[ Name( i ) ].wrapMode = Wrap( i );
				animation[ Name( i ) ].enabled = false;
			}
			else
			{
				Debug.LogError( "VehicleAnimationHandler::Start - we cant find one of the anim states, we will have anim errors, possibly fatal. anim name: " + Name( i ) );
			}
		}

		// idle - looping
		animation.SyncLayer( Layer( ANIMS.IDLE ) );

		// The layer is synced first so idle and idle_fast stay in step while UpdateIdles shares
		// the weight between them.
		animation[ Name( ANIMS.IDLE ) ].enabled = true;
		animation[ Name( ANIMS.IDLE ) ].weight = 1f;

		if ( _idleAnimTransform != null )
		{
			animation[ Name( ANIMS.IDLE ) ].AddMixingTransform( _idleAnimTransform );	
		}

		// idle - fast - looping
		animation[ Name( ANIMS.IDLE_FAST ) ].enabled = true;
		animation[ Name( ANIMS.IDLE_FAST ) ].weight = 0f;

		if ( _idleAnimTransform != null )
		{
			animation[ Name( ANIMS.IDLE_FAST ) ].AddMixingTransform( _idleAnimTransform );		
		}

		// anim 1 - should never ever be moving
		animation[ Name( ANIMS.FIRST_ANIM ) ].enabled = true;
		// Speed 0 freezes the clip, so normalizedTime works as a pose slider; 0.5 is the neutral
		// middle pose.
		animation[ Name( ANIMS.FIRST_ANIM ) ].speed = 0f;
		animation[ Name( ANIMS.FIRST_ANIM ) ].weight = 1f;
		animation[ Name( ANIMS.FIRST_ANIM ) ].normalizedTime = 0.5f;

		// anim 2 - should never ever be moving
		animation[ Name( ANIMS.LEFT_TO_RIGHT ) ].enabled = true;
		animation[ Name( ANIMS.LEFT_TO_RIGHT ) ].speed = 0f;
		animation[ Name( ANIMS.LEFT_TO_RIGHT ) ].weight = 1f;
		animation[ Name( ANIMS.LEFT_TO_RIGHT ) ].normalizedTime = 0.5f;


		// A win clip plays as soon as setup finishes.
		PlayOneShotAnim( ANIMS.WIN, _cTweenMedium );
	}
	
	private void Update() 
	{
		if ( !_pShouldUpdate )
		{
			return;
		}

		// drifting
		_turningRight = Vector3.Dot( _engine.transform.right, _engine._pMoveVector ) >= 0f;
		_speedPrev = _speedCurrent;
		_speedCurrent = _engine._pCurrentSpeed;

		UpdateIdles();
		UpdateLeanLeftRight();
		UpdateLeanFrontBack();


		// Debug only: each click plays the current cursor clip and then advances it. After LOSE it
		// wraps back to HIT_FROM_FRONT, so only the hit, win and lose clips are cycled.
		if ( _vehiclaAnimationDebugRendering && Input.GetMouseButtonDown( 0 ) )
		{
			PlayOneShotAnim( anim, _cTweenMedium );
			anim = anim + 1;

			if ( anim == ANIMS.NUM_ANIMS )
			{
				anim = VehicleAnimationHandler.ANIMS.HIT_FROM_FRONT;	
			}
		}
	}

	private void FixedUpdate()
	{
		if ( !_pShouldUpdate )
		{
			return;
		}

		UpdateBanking();
		UpdateDrifting();

		// Only y (drift) and z (bank) are ever set; x stays 0.
		_speedorModelRoot.localEulerAngles = _actualLocalRotations;
	}

	private void UpdateIdles()
	{
		// weight in favour to faster idle - our fraction of speed + our fraction of boost
		float fraction = _engine._pSpeedFraction * 2f + _engine._pBoostFraction;
		// Example: speed fraction 0.6 and boost fraction 0.3 give 1.2 + 0.3 = 1.5, times 1/3 =
		// 0.5, so both idles weigh 0.5; the sum tops out at 3, which is weight 1.
		fraction = Mathf.Clamp( fraction * 0.33333f, 0, 1 ); // reduce weight to 0 - 1 range

		animation[ Name( ANIMS.IDLE ) ].weight = 1 - fraction;
		animation[ Name( ANIMS.IDLE_FAST ) ].weight = fraction;
	}

	private void UpdateLeanLeftRight()
	{
		// Unsigned angle of 0 to 180 degrees, scaled so 20 degrees equals 1. The weight target is
		// twice this value, so sharper steering weights the pose more heavily.
		_desiredLeftRightData.x = Vector3.Angle( _engine._pSteeringVector, _engine._pMoveVector );
		_desiredLeftRightData.x /= _cLeanMaxAngle;
		_desiredLeftRightData.y = Mathf.MoveTowards( _desiredLeftRightData.y, _desiredLeftRightData.x * 2f, _cLeanSpeedMaxRightLeft.y * _pTimeStep );

		if ( !_turningRight )
		{
			// The sign is applied only after the weight target is taken, so the weight is the same
			// for both directions.
			_desiredLeftRightData.x *= -1;
		}

		_desiredLeftRightData.x = Mathf.Clamp( _desiredLeftRightData.x, -1, 1 );
		_desiredLeftRightData.x++;
		// Remaps -1..1 to a clip time of 0..1. For example, 10 degrees to the left gives -0.5,
		// then 0.5, then 0.25.
		_desiredLeftRightData.x *= 0.5f;

		// The clip time moves at most 1 per second toward the target.
		animation[ Name( ANIMS.LEFT_TO_RIGHT) ].normalizedTime = Mathf.MoveTowards( animation[ Name( ANIMS.LEFT_TO_RIGHT) ].normalizedTime, _desiredLeftRightData.x, _cLeanSpeedMaxRightLeft.x * _pTimeStep );
		_desiredLeftRightData.y = Mathf.Clamp( _desiredLeftRightData.y, _cWeightBounds.x, _cWeightBounds.y );
		animation[ Name( ANIMS.LEFT_TO_RIGHT) ].weight = _desiredLeftRightData.y;

		if ( _vehiclaAnimationDebugRendering )
		{
			Debug.LogWarning( "LEFTRIGHT - Para:" + animation[ Name( ANIMS.LEFT_TO_RIGHT) ].normalizedTime + " - Desired Para:" + _desiredLeftRightData.x + " - Weight:" + animation[ Name( ANIMS.LEFT_TO_RIGHT) ].weight );
		}
	}

	private void UpdateLeanFrontBack()
	{
		// The desired lean comes only from the landing bump here; with no bump it remaps to 0.5,
		// the neutral pose.
		_desiredForwardBackData.x = _additionalForwardBackData.x;
		// we skip the normal code if we are boosting - we set the desired forward/back anim to be the last frame of the forward anim
		if ( _engine._pIsBoosting )
		{
			// While boosting, the pose is held at the clip's last frame with maximum weight.
			_desiredForwardBackData.x = 1f;
			_desiredForwardBackData.y = _cWeightBounds.y;	
		}
		// Otherwise - apply the normal movement code
		else
		{
			_desiredForwardBackData.x /= _cAccelerationMax;
			
			
			// The weight target is the lean size plus the landing weight bonus, approached at up
			// to 10 per second.
			_desiredForwardBackData.y = Mathf.MoveTowards( _desiredForwardBackData.y, Mathf.Abs( _desiredForwardBackData.x ) + _additionalForwardBackData.y, _cLeanSpeedMaxForwardBack.y * _pTimeStep );
			_desiredForwardBackData.x = Mathf.Clamp( _desiredForwardBackData.x, -1, 1 );
			_desiredForwardBackData.x++;
			_desiredForwardBackData.x *= 0.5f;
		}
		
		animation[ Name( ANIMS.FIRST_ANIM) ].normalizedTime = Mathf.MoveTowards( animation[ Name( ANIMS.FIRST_ANIM) ].normalizedTime, _desiredForwardBackData.x, _cLeanSpeedMaxForwardBack.x * _pTimeStep );
		_desiredForwardBackData.y = Mathf.Clamp( _desiredForwardBackData.y, _cWeightBounds.x, _cWeightBounds.y);
		animation[ Name( ANIMS.FIRST_ANIM) ].weight = _desiredForwardBackData.y;

		if ( _vehiclaAnimationDebugRendering )
		{
			Debug.LogWarning( "FRONTBACK - Para:" + animation[ Name( ANIMS.FIRST_ANIM) ].normalizedTime + " - Desired Para:" + _desiredForwardBackData.x + " - Weight:" + animation[ Name( ANIMS.FIRST_ANIM) ].weight );
		}

		// The landing bump decays to zero. -1.25 takes 0.625 s at 2 per second, and a weight bonus
		// of 5 takes 0.5 s at 10 per second.
		if ( _additionalForwardBackData.x != 0 )
		{
			_additionalForwardBackData.x = Mathf.MoveTowards( _additionalForwardBackData.x, 0, _cLeanSpeedMaxForwardBack.x * _pTimeStep );	
		}

		if ( _additionalForwardBackData.y != 0 )
		{
			_additionalForwardBackData.y = Mathf.MoveTowards( _additionalForwardBackData.y, 0, _cLeanSpeedMaxForwardBack.y * _pTimeStep );	
		}
	}

	private void UpdateBanking()
	{
		// engine class is easy to get rotation data from
		_desiredLocalRotations.z = Vector3.Angle( _engine.transform.forward,_engine._pMoveVector ) * _cBankAngleMultiplier;

		// make sure we are banking correctly - left or right of where we are goingf
		if ( _turningRight )
		{
			// Turning right gives a negative z, so the model rolls into the turn.
			_desiredLocalRotations.z *= -1;	
		}

		// set it to the angle we need to bank the speeder towards, clamping it to its max allowed angle we can contain in the angle tolerance
		_desiredLocalRotations.z = Mathf.Clamp( _desiredLocalRotations.z, -_cBankMaxAngle, _cBankMaxAngle);

		// calculates the final angle we will appliy to the speeder model - we move towards where we want to be at the bank speed
		_actualLocalRotations.z = Mathf.MoveTowards( _actualLocalRotations.z, _desiredLocalRotations.z, _cBankSpeedMax * _pTimeStep );
	}

	private void UpdateDrifting()
	{
		// calculate the angle we should be drifting to describe the vector
		_desiredLocalRotations.y = Vector3.Angle( _engine.transform.forward, _engine._pMoveVector ) * _cDriftAngleMultiplier;

		// add a little blend to the 0 point so that the drifting isnt abnnoxious when driving straight paat something which slightly changes our contact normal and hence the move vector
		if ( _desiredLocalRotations.y < _cDriftStartAngle )
		{
			_desiredLocalRotations.y = 0f;
		}

		// ensure the drifit is where it needs to be
		if ( !_turningRight )
		{
			_desiredLocalRotations.y *= -1;
		}

		// linear lerp
		float diffWRTangle = Mathf.Abs( _desiredLocalRotations.y - _actualLocalRotations.y ); 

		// tune parameters by constraining inputs
		diffWRTangle = Mathf.Clamp( diffWRTangle, 0f, _cDriftMaxAngle );

		// caclulacte the final drift speed
		float driftSpeed = _cDriftSpeedMax * ( diffWRTangle / _cDriftMaxAngle );

		// The target is clamped only after the speed is taken from the gap.
		_desiredLocalRotations.y = Mathf.Clamp( _desiredLocalRotations.y, -_cDriftMaxAngle, _cDriftMaxAngle );

		_actualLocalRotations.y = Mathf.Lerp( _actualLocalRotations.y, _desiredLocalRotations.y, driftSpeed * _pTimeStep );
	}

	public void PlayOneShotAnim( ANIMS anim, float tweenTime = _cTweenMedium, PlayMode mode = PlayMode.StopSameLayer )
	{
		// With the default StopSameLayer mode, other clips on the same layer fade out over
		// tweenTime.
		animation.CrossFade( Name( anim ), tweenTime, mode );
	}

	public void StopAnim( ANIMS anim, float tweenTime = _cTweenShort )
	{
		if ( IsAnimPlaying( anim ) )
		{
			// Fades the clip's weight to 0 over tweenTime; this does nothing if the clip is not
			// playing.
			animation.Blend( Name( anim ), 0f, tweenTime );
		}
	}

	public bool IsAnimPlaying( ANIMS anim )
	{
		return animation.IsPlaying( Name( anim ) );
	}

	public void OnFinishChallenge( float percent )
	{
		if ( percent <= _cChallengePercentBad )
		{
			PlayOneShotAnim( ANIMS.LOSE, _cTweenMedium );	
		}
		else if ( percent >= _cChallengePercentGood )
		{
			PlayOneShotAnim( ANIMS.WIN, _cTweenMedium );	
		}
	}

	public void OnTakeOff()
	{
	}

	public void OnLand()
	{
		// Sets a forward-lean kick and maximum weight, which UpdateLeanFrontBack then decays back
		// to zero.
		_additionalForwardBackData.x = _cLandingForwardleanBump;
		_additionalForwardBackData.y = _cWeightBounds.y;
	}

	public void OnCollision( Vector3 ourPos, Vector3 collPos )
	{
		Vector3 vectorToColl = collPos - ourPos;
		vectorToColl = vectorToColl.normalized;
		// Flattened to the horizontal plane. A hit straight above or below ends up as a zero
		// vector, giving a dot of 0 and so falling through to the right-side branch.
		vectorToColl.y = 0;
		vectorToColl.Normalize();


		Vector3 forward = transform.forward;
		forward.y = 0;
		forward.Normalize();

		// A dot of at least 0.7071 means the hit lies within 45 degrees of the flattened forward.
		if ( Vector3.Dot( vectorToColl, forward ) >= _cForwardCollisionCos )
		{
			// A hit clip that is already playing is not restarted by repeated collisions.
			if ( !IsAnimPlaying( ANIMS.HIT_FROM_FRONT ) )
			{
				PlayOneShotAnim( ANIMS.HIT_FROM_FRONT, _cTweenMedium );		
			}

			return;
		}

		Vector3 right = transform.right;
		right.y = 0;
		right.Normalize();

		// Side is taken from the sign along the flattened right axis; exactly sideways-zero counts
		// as right.
		if (  Vector3.Dot( vectorToColl,  right ) >= 0f )
		{
			if ( !IsAnimPlaying( ANIMS.HIT_FROM_RIGHT ) )
			{
				PlayOneShotAnim( ANIMS.HIT_FROM_RIGHT, _cTweenMedium );		
			}
		}
		else
		{
			if ( !IsAnimPlaying( ANIMS.HIT_FROM_LEFT ) )
			{
				PlayOneShotAnim( ANIMS.HIT_FROM_LEFT, _cTweenMedium );		
			}
			
		}
	}

	private void OnDrawGizmos()
	{
		if ( !_vehiclaAnimationDebugRendering )
		{
			return;
		}

		if ( !_pShouldUpdate )
		{
			return;
		}
	}

	/// <summary>
	/// Bounds-checked table lookup; an out-of-range id logs an error and returns a placeholder
	/// name.
	/// </summary>
	public string Name( ANIMS anim ) { return Name((int)anim); }
	private string Name( int anim )
	{
		if ( anim >= 0 && anim < (int)ANIMS.NUM_ANIMS )
		{
			return _animData[ anim ]._name;	
		}
		
		Debug.LogError( "VehicleAnimationHandler::Name - invalid name id passed into function. " );
		return "Invalid Name";
	}

	public int Layer( ANIMS anim ) { return Layer((int)anim); }
	private int Layer( int anim )
	{
		if ( anim >= 0 && anim < (int)ANIMS.NUM_ANIMS )
		{
			return _animData[ anim ]._layer;	
		}
		
		Debug.LogError( "VehicleAnimationHandler::Layer - invalid name id passed into function. " );
		return -999; // every class uses a positive layer stack bt def, only classes like menus uses negative layers so the system errors
	}

	public AnimationBlendMode Blend( ANIMS anim ) { return Blend((int)anim); }
	private AnimationBlendMode Blend( int anim )
	{
		if ( anim >= 0 && anim < (int)ANIMS.NUM_ANIMS )
		{
			return _animData[ anim ]._blendMode;	
		}
		
		Debug.LogError( "VehicleAnimationHandler::Blend - invalid name id passed into function. " );
		return AnimationBlendMode.Additive;
	}

	public WrapMode Wrap( ANIMS anim ) { return Wrap((int)anim); }
	private WrapMode Wrap( int anim )
	{
		if ( anim >= 0 && anim < (int)ANIMS.NUM_ANIMS )
		{
			return _animData[ anim ]._wrapMode;	
		}
		
		Debug.LogError( "VehicleAnimationHandler::Wrap - invalid name id passed into function. " );
		return WrapMode.Once;
	}
}

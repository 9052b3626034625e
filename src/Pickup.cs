/*
 * A chi or stud pickup placed on the track, or one of the stud clones of "Pickups/StudGold" that
 * VehicleChiHandler keeps hidden and throws out when the vehicle crashes. The player's vehicle
 * collects a placed pickup by driving through its trigger: VehicleChiHandler rewards it, and it
 * flies to its HUD counter (GlobalInGameData.GetPickUpGoToPos) and hides. A dropped pickup
 * (isDroppedPickup) cannot be collected: dropIt shows it, throws it up and away, and hides it
 * again when it has landed.
 */
using UnityEngine;

public class Pickup : MonoBehaviour
{
	private const float _cSuckTime = 0.3f;
	private const float _cDropTime = 1f;
	private const float _cDropSpeed = 6f;
	private const float _cGravity = 12f;

	[SerializeField]
	private GlobalDefines.PICKUP_TYPE _type = GlobalDefines.PICKUP_TYPE.STUD;

	public int _numUnitsToGive = 1;
	public bool isDroppedPickup;

	private bool _collected;
	/// <summary>
	/// Seconds left of the flight to the HUD or of the drop.
	/// </summary>
	private float _flightTime;
	private Vector3 _dropVelocity;

	public GlobalDefines.PICKUP_TYPE _pType
	{
		get { return _type; }
		set { _type = value; }
	}

	private void Awake()
	{
		if ( BespokeDebugHelper._pInstance != null && BespokeDebugHelper._pInstance.removePickups )
		{
			Destroy( gameObject );
		}
	}

	private void OnTriggerEnter( Collider other )
	{
		if ( _collected || isDroppedPickup || other.gameObject.layer != LayerMask.NameToLayer( "Player" ) )
		{
			return;
		}

		_collected = true;
		_flightTime = _cSuckTime;
		VehicleChiHandler._pInstance.PickupCollected( this );
	}

	private void Update()
	{
		if ( _flightTime <= 0f )
		{
			return;
		}

		if ( _collected )
		{
			Vector3 target = GlobalInGameData.GetPickUpGoToPos( _type );
			transform.position += ( target - transform.position ) * Mathf.Clamp01( Time.deltaTime / _flightTime );
		}
		else
		{
			_dropVelocity.y -= _cGravity * Time.deltaTime;
			transform.position += _dropVelocity * Time.deltaTime;
		}

		_flightTime -= Time.deltaTime;
		if ( _flightTime <= 0f )
		{
			ShowPickup( false );
		}
	}

	public void ShowPickup( bool show )
	{
		foreach ( Renderer r in GetComponentsInChildren<Renderer>() )
		{
			r.enabled = show;
		}
		foreach ( Collider c in GetComponentsInChildren<Collider>() )
		{
			c.enabled = show;
		}
	}

	public void dropIt()
	{
		ShowPickup( true );
		_dropVelocity = Quaternion.Euler( 0f, Random.Range( -60f, 60f ), 0f ) * -transform.forward * _cDropSpeed + Vector3.up * _cDropSpeed;
		_flightTime = _cDropTime;
	}
}

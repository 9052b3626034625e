/*
 * A lazily created singleton, not a component, that keeps the chi and stud totals in
 * GlobalInGameData and scatters stud pickups on impacts. Pickups and challenge rewards add to the
 * totals, each boost spends one chi, and OnDropStuds throws a pool of five pre-spawned stud
 * objects and deducts studs. The pool needs VehicleEngine.Instance to exist. If it did not exist
 * when the singleton was first built, or the pool went with the last level, the pool is built on
 * the first drop that has studs to lose.
 */
using UnityEngine;

public class VehicleChiHandler 
{
	private const int _cStudsPerDrop = 1000;
	private const int _cStudsPerDropiOS = 1000;
	private const int _cAdditionalStudsIfBoosting = 1000;
	/// <summary>
	/// Pool size; every drop throws all of these objects, whatever amount is deducted.
	/// </summary>
	private const int _cStudsToSpawnOnDrop = 5;

	private const float _cSpeedFractionCutOff = 0.5f;

	private const string _cStudResourceName = "Pickups/StudGold";

	private GameObject[] _studDropPool;

	private VehicleChiHandler()
	{
		InitDropPool();
	}

	private static VehicleChiHandler _instance = null;
	/// <summary>
	/// The first access constructs the instance, which also tries to build the pool.
	/// </summary>
	public static VehicleChiHandler _pInstance 
	{ 
		get
		{
			if ( _instance == null )
			{
				_instance = new VehicleChiHandler(); 
			}

			return _instance; 
		} 
	}

	private void InitDropPool()
	{
		VehicleEngine vehicleEngine = VehicleEngine.Instance;

		if ( vehicleEngine == null )
		{
			return;
		}

		_studDropPool = new GameObject[ _cStudsToSpawnOnDrop ];
		
		Object studPrefab = Resources.Load( _cStudResourceName );
		for ( int i = 0; i < _cStudsToSpawnOnDrop; i++ )
		{
			// Spawned one unit up and one unit forward of the engine in its local axes, then
			// hidden and tagged as a dropped pickup.
			GameObject go = Object.Instantiate( studPrefab, vehicleEngine.transform.position + vehicleEngine.transform.up + vehicleEngine.transform.forward, vehicleEngine.transform.rotation ) as GameObject;
			
			_studDropPool[i] = go;
			Pickup pickup = go.GetComponent<Pickup>();
			pickup.ShowPickup(false);
			pickup.isDroppedPickup = true;
			pickup._pType = GlobalDefines.PICKUP_TYPE.DROPPED;
		}
	}

	public void PickupCollected( Pickup pickup )
	{
		if ( pickup._pType == GlobalDefines.PICKUP_TYPE.CHI )
		{
			GlobalInGameData._pChiCurrent += pickup._numUnitsToGive;
		}
		else if ( pickup._pType == GlobalDefines.PICKUP_TYPE.STUD )
		{
			GlobalInGameData._pStudsCurrent += pickup._numUnitsToGive;
		}
		else 
		{
			Debug.LogWarning( "VehicleChiHandler::PickupCollected - pick up type is unknown, nothing will be rewarded. TYPE = " + pickup._pType.ToString() );
		}
	}

	public void AwardChallengeChi( int numChis )
	{
		GlobalInGameData._pChiCurrent += numChis;
	}

	public void OnBoost()
	{
		// Chi never goes below zero here; boosting with none only logs a warning.
		if ( GlobalInGameData._pChiCurrent > 0 )
		{
			GlobalInGameData._pChiCurrent--;		
		}
		else
		{
			Debug.LogWarning( "VehicleChiHandler::OnBoost - we have been allowed to boost but have no CHI!" );
		}
	}

	public void OnDropStuds()
	{
		VehicleEngine ve = VehicleEngine.Instance;

		if ( ve == null )
		{
			return;
		}
		
		int studsToDrop = 0;
		
		if( ve._pSpeedFraction > _cSpeedFractionCutOff )
		{
			// Example: a speed fraction of 0.75 gives mul 0.5, so up to 500 studs, capped by the
			// current total; at full speed mul is 1. Both platform branches use 1000.
			float mul = (ve._pSpeedFraction - 0.5f) * 2; // to get from 0.5 - 1 to 0 - 1
			
			int cutOff = Application.isWebPlayer ? _cStudsPerDrop : _cStudsPerDropiOS;
			studsToDrop = Mathf.Min ( GlobalInGameData._pStudsCurrent, (int) (cutOff * mul ) ); 
		}
		
		if( ve._pIsBoosting )
		{
			// Boosting adds 1000 on top of the speed-based amount.
			studsToDrop += _cAdditionalStudsIfBoosting;
		}
		
		if( studsToDrop == 0 )
		{
			return;
		}

		if ( _studDropPool == null || _studDropPool[0] == null )
		{
			InitDropPool();
		}


		int maxIterations = _studDropPool.Length;
		
		for( int i = 0; i < maxIterations; i++)
		{
			// Entries whose objects were destroyed compare equal to null in Unity and are skipped.
			if( _studDropPool[i] == null )
			{
				continue;
			}
			
			_studDropPool[i].transform.position = ve.transform.position + ve.transform.up + ve.transform.forward;
			_studDropPool[i].transform.rotation = ve.transform.rotation;
			
			_studDropPool[i].GetComponent<Pickup>().dropIt();
		}
		
		// limit number of units dropped to the chi cut off
		if ( studsToDrop > _cStudsPerDrop )
		{
			// Caps the deduction at 1000.
			studsToDrop = _cStudsPerDrop;
		}
		
		GlobalInGameData._pStudsCurrent -= studsToDrop;
	}

	public void Initialise()
	{
		// Starts a run with no studs and one chi.
		GlobalInGameData._pStudsCurrent = 0;
		GlobalInGameData._pChiCurrent = GlobalDefines._cStartChiValue;
		Facades<GameDataFacade>.Instance.ResetRaceAchievments();
	}
}

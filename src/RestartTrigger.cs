using UnityEngine;

/// <summary>
/// This class monitors the player as they enter the restart arena trigger volume and messages the player
/// to reset themselves to the set point. This is controlled from the editor by moving an object into position
/// </summary>
public class RestartTrigger : MonoBehaviour {
	
	/// <summary>
	/// The point the player vehicle is moved to (position and rotation) when it enters this trigger
	/// </summary>
	public Transform _restartPoint = null;
	void OnTriggerEnter (Collider other) 
	{
		if(other.gameObject.layer != LayerMask.NameToLayer("Player"))
		{
			return;
		}
		if(_restartPoint == null)
		{
			return;
		}
		VehicleEngine vehicle = FindObjectOfType(typeof(VehicleEngine)) as VehicleEngine;
		if(vehicle != null)
		{
			vehicle.transform.position = _restartPoint.position;
			vehicle.transform.rotation = _restartPoint.rotation;
		}
	}
}

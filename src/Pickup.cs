// SKELETON: to be written for real by the race owner.
using UnityEngine;

public class Pickup : MonoBehaviour
{
	public GlobalDefines.PICKUP_TYPE _pType { get; set; }
	public int _numUnitsToGive;
	public bool isDroppedPickup;
	public void ShowPickup(bool show) { throw new System.NotImplementedException(); }
	public void dropIt() { throw new System.NotImplementedException(); }
}

// SKELETON: to be written for real by the race owner.
using UnityEngine;

public class VehicleEngine : MonoBehaviour
{
	public static VehicleEngine Instance { get { throw new System.NotImplementedException(); } }
	public float _pCurrentSpeed { get { throw new System.NotImplementedException(); } }
	public float _pSpeedFraction { get { throw new System.NotImplementedException(); } }
	public float _pBoostFraction { get { throw new System.NotImplementedException(); } }
	public bool _pIsBoosting { get { throw new System.NotImplementedException(); } }
	public bool _pVehicleIsGrounded { get { throw new System.NotImplementedException(); } }
	public Vector3 _pMoveVector { get { throw new System.NotImplementedException(); } }
	public Vector3 _pSteeringVector { get { throw new System.NotImplementedException(); } }
	public Vector3 _pInputVector { get { throw new System.NotImplementedException(); } }
	public VehicleRipController _pRip { get { throw new System.NotImplementedException(); } }
	public BoostController boostController;
	public SteerController steerController;
	public void AddBoost_Rip(float amount) { throw new System.NotImplementedException(); }
}

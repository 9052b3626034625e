using UnityEngine;
using System.Collections;

/// <summary>
/// Collateral.cs
/// 
/// This class handles the destruction and explosion of collateral place around the scene controlled by the
/// collider's message (placed on its own layer)
///</summary>
public class Collateral : MonoBehaviour
{
	/* Statics */

		/// <summary>
		/// Render distance for the collateral
		/// </summary>
		private const float _cRenderDistance = 75.0f;
		
	/* Structs */
	
		/// <summary>
		/// Stores information about a piece of collateral for an explosion
		/// </summary>
		internal struct ExplodeData
		{
			internal bool _active;
			internal float _time;
			internal float _duration;
			internal float _speed;
			internal float _yOrig;
			internal float _speedDecrease;
			internal Vector3 _linearDir;
			internal Vector3 _rotation;
		}
		
	/* Public variables */
	
		/// <summary>
		/// The parts of this collateral that can be blown away by an explosion
		/// </summary>
		public GameObject[] explodableBits;

		/// <summary>
		/// Whether or not this collateral should disable itself randomly
		/// </summary>
		public bool disableRandomly;
		
		/// <summary>
		/// Seconds to wait after an exloison before destroying the component parts
		/// </summary>
		public float destroyDelay = 1.0f;
		
		/// <summary>
		/// The normal of the direction in which the parts should explode from (default forward)
		/// </summary>
		public Vector3 explodeDirection = Vector3.forward;
		
		/// <summary>
		/// The force to apply in the explode direction, when exploding
		/// </summary>
		public float force = 30.0f;
	
	/* Private variables */
	
		/// <summary>
		/// Whether this piece of collateral is done and no longer needs updating
		/// </summary>
		private bool bDone = false;
		
		/// <summary>
		/// Whether we're rendering all the mesh renderers
		/// </summary>
		private bool _rendering = true;
	
		/// <summary>
		/// Whether this collateral has been exploded
		/// </summary>
		private bool _exploded = false;
		
		/// <summary>
		/// List of renderers for this collateral
		/// </summary>
		private MeshRenderer[] _Renderers = null;
		
		/// <summary>
		/// List of movement direction data
		/// </summary>
		private ExplodeData[] _explodeData = null;

		/// <summary>
		/// Whether we are randomly inactive
		/// </summary>
		private bool _isRandomInactive = false;
	
	/// <summary>
	/// Chance (in percent) this piece of collateral will be disabled when disabling randomly
	/// </summary>
	private const int _cRandomDisableChance = 75;
	
	/* MonoBehaviour functions */

		void Awake()
		{
			bool shouldIBeRemoved = false;
			if(disableRandomly)
			{
				if(Random.Range(0, 100) < _cRandomDisableChance)
				{
					MakeInactive();
					shouldIBeRemoved = true;
				}
			}
		
			//	Make space for explode data
			if(explodableBits != null && explodableBits.Length > 0)
			{
				_explodeData = new ExplodeData[explodableBits.Length];		
			}
			
			if(!shouldIBeRemoved)
			{
				//	Get renderers
				_Renderers = GetComponentsInChildren<MeshRenderer>();			
				//	Render
				MassEnable(false);
			}
		}
		
		void MakeInactive()
		{
			_isRandomInactive = true;
			//	Turn off my renderers
			if(_Renderers == null)
			{
				//	Get renderers
				_Renderers = GetComponentsInChildren<MeshRenderer>();
				if(_Renderers == null)
				{
					//	Can't get a list of renderers? Bail...
					return;
				}
			}
			
			int len = _Renderers.Length;
			for(int i = 0; i < len; ++i)
			{
				if(_Renderers[i] != null)
				{
					_Renderers[i].enabled = false;
				}
			}
		}
		
		void MassEnable(bool state)
		{
			if(state == _rendering)
			{
				return;	
			}
			
			_rendering = state;
			if(_Renderers == null)
			{
				//	Get renderers
				_Renderers = GetComponentsInChildren<MeshRenderer>();
				if(_Renderers == null)
				{
					//	Can't get a list of renderers? Bail...
					return;
				}
			}
			
			int len = _Renderers.Length;
			for(int i = 0; i < len; ++i)
			{
				if(_Renderers[i] != null)
				{
					_Renderers[i].enabled = state;
				}
			}
		}
	
		// Update is called once per frame
		void Update () 
		{
			//	I've been randomly deactivated, bail
			if(_isRandomInactive)
			{
				return;
			}

			//	If we've been exploded update the un-exploded bits
			if(_exploded)
			{
				UpdateExplode();
			}
		
		
			if(bDone)
			{
				return;
			}
			
			if(VehicleEngine.Instance != null && VehicleEngine.Instance.transform != null)
			{
				float dist = Vector3.Distance(VehicleEngine.Instance.transform.position, transform.position);
				if(dist > _cRenderDistance) 
				{
					MassEnable(false);
				}
				else
				{
					MassEnable(true);
				}
			}
		}
		
		void OnTriggerEnter(Collider other)
		{
			if(_isRandomInactive)
			{
				return;
			}
			
			//	Is this the Player layer
			if(other.gameObject.layer != LayerMask.NameToLayer("Player"))
			{
				return;
			}
			
			//	If I'm entering a non-collision collider just ignore me
			if(!other.gameObject.name.Contains(GlobalDefines._cCollisionCollider))
			{
				return;
			}
			
			//	Is this the player hitting the Sweeper
			if(other.gameObject.tag == "Sweeper")
			{
				Destroy(gameObject);
				return;
			}
			if(bDone)
			{
				return;
			}
			bDone = true;
			Explode();
			
			if(VehicleEngine.Instance != null)
			{
				VehicleEngine.Instance.gameObject.SendMessage("OnCollateralCollide", transform.position, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		/// <summary>
		/// Just some gizmos stuiff
		/// </summary>
		private void OnDrawGizmosSelected()
		{
			Gizmos.DrawLine(transform.position, transform.position + explodeDirection * 5.0f);
		}
	
	/* Internal functions */

		/// <summary>
		/// This method will move the unexploded bits of collateral
		/// </summary>
		private void UpdateExplode()
		{
			//	Are we stopped
			if(Time.timeScale == 0.0f)
			{
				return;
			}
		
			int len = explodableBits.Length;
			for(int i = 0; i < len; ++i)
			{
				//	Increment time
				_explodeData[i]._time += Time.deltaTime;
				//	Resolve direction + speed
				Vector3 moveDir = _explodeData[i]._linearDir * (_explodeData[i]._speed * Time.deltaTime);
				Vector3 newPos = explodableBits[i].transform.position + moveDir;
				//	Add bounce
				newPos.y = _explodeData[i]._yOrig + (5.0f * Mathf.Sin(_explodeData[i]._time/_explodeData[i]._duration));				
				//	Set
				explodableBits[i].transform.position = newPos;
				//	Resolve Rotation
				explodableBits[i].transform.Rotate(_explodeData[i]._rotation.x, 
														_explodeData[i]._rotation.y, 
														_explodeData[i]._rotation.z);
				
				//	decrease speed by the amount of speed decrease
				_explodeData[i]._speed *= _explodeData[i]._speedDecrease;
			}
		}
		
		/// <summary>
		/// This method explodes the collateral, rotating and sending it flying in various directions
		/// </summary>
		private void Explode()
		{
			if(SoundManager.Instance != null)
			{
				int imp = Random.Range(1, 3);
				
				if(name.Contains("Tree"))
				{
					SoundManager.Instance.PlayOneShot3DSound("Obj_Tree_0" + imp, transform.position);
				}
				else if(name.Contains("Crate"))
				{
					SoundManager.Instance.PlayOneShot3DSound("Obj_Crate_0" + imp, transform.position);
				}
				else
				{	//	Assume rock
					SoundManager.Instance.PlayOneShot3DSound("Obj_Rocks_0" + imp, transform.position);
				}	
			}
			
			Vector3 forceDir = Vector3.forward;
			
			if(VehicleEngine.Instance != null)
			{
				forceDir = VehicleEngine.Instance._pMoveVector;
			}
		
			const float rotAmt = 1.0f;
			const float dirVar = 2.5f;
			const float speedVar = 10.0f;
			
			_exploded = true;
			int len = explodableBits.Length;
			for(int i = 0; i < len; ++i)
			{
				_explodeData[i]._linearDir = forceDir;
				_explodeData[i]._rotation.Set(Random.Range(-dirVar, dirVar), Random.Range(-dirVar, dirVar), Random.Range(-dirVar, dirVar));
				_explodeData[i]._time = 0.0f;
				_explodeData[i]._speed = VehicleEngine.Instance._pCurrentSpeed + Random.RandomRange(-speedVar, speedVar);
				_explodeData[i]._duration = 2.0f;
				_explodeData[i]._yOrig = explodableBits[i].transform.position.y;
				_explodeData[i]._speedDecrease = Random.RandomRange(0.50f, 0.99f);
			}
			
			//	destroy
			StartCoroutine(SelfDestroy());
		}
		
		/// <summary>
		/// Causes the collateral to self destruct
		/// </summary>
		/// <returns></returns>
		private IEnumerator SelfDestroy()
		{
			yield return new WaitForSeconds(destroyDelay);
			Destroy(gameObject);
		}
}

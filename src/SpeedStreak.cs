using UnityEngine;

public class SpeedStreak : MonoBehaviour 
{
	/// <summary>
	/// The distance away from the viewer points should spawn at, in z
	/// </summary>
	public float spawnDist = 10.0f;
	
	/// <summary>
	/// The list of streaks that should be rendered
	/// </summary>
	public Transform[] streaks = null;
	
	/// <summary>
	/// Speed at which the steaks should travel
	/// </summary>
	public float travelSpeed = 5.0f;
	
	/// <summary>
	/// variance applied to each point for speed
	/// </summary>
	public float variance = 0.0f;
	
	/// <summary>
	/// List of renderers of the streaks
	/// </summary>
	private MeshRenderer[] _renderers = null;
	
	/// <summary>
	/// Variance between streaks
	/// </summary>
	private float[] _variances = null;
	
	/// <summary>
	/// Whether we've managed to attach to the camera yet
	/// </summary>
	private bool _attached = false;
	
	/// <summary>
	/// Whether we are playing the speed streak effect
	/// </summary>
	public bool _playEffect = true;
	
	// Use this for initialization
	void Awake () 
	{
		//	Store the renderers for later
		System.Collections.Generic.List<MeshRenderer> rendList = new System.Collections.Generic.List<MeshRenderer>();
		//	Create the variance list
		System.Collections.Generic.List<float> varList = new System.Collections.Generic.List<float>();
	
		
		int len = streaks.Length;
		for(int i = 0; i < len; ++i)
		{
			varList.Add(Random.Range(-variance, variance));
			rendList.Add(streaks[i].GetComponent<MeshRenderer>());
		}
		
		//	Store lists of values
		_variances = varList.ToArray();
		_renderers = rendList.ToArray();
		//	Try and latch onto the camera
		TryAttach();
	}
	
	/// <summary>
	/// This method latches onto the camera as a child.
	/// </summary>
	private void TryAttach()
	{
		if(Camera.main != null)
		{
			transform.parent = Camera.main.transform;
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			_attached = true;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		//	Has the streak attached itself to the camera?
		if(!_attached)
		{
			//	Keep trying to attach
			TryAttach();
		}
	
		//	this is the plane on which the effect is ended.
		Plane endPlane = new Plane(transform.forward, transform.position);
		
		//	Spawn position is a distance along transform.forward from start in z
		int len = streaks.Length;
		for(int i = 0; i < len; ++i)
		{
		
			Vector3 pos = streaks[i].position;
			pos -= transform.forward * Time.deltaTime * (travelSpeed+_variances[i]); 
	
			//	If it goes beyond the camerea's reach, reset it to the spawn point
			if(!endPlane.GetSide(pos))
			{
				//	render off
				if(!_playEffect && _renderers[i].enabled)
				{
					_renderers[i].enabled = false;
				}
				else
				{
					if(_playEffect && !_renderers[i].enabled)
					{
						_renderers[i].enabled = true;
					}
					//	position
					pos = streaks[i].position + transform.forward * spawnDist;
				}
			}
			
			//	set position
			streaks[i].position = pos;
		}
	
	}
}

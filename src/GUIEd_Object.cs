/*
 * The editor-side twin of a GUIObject: the component on the object's GameObject that screen
 * controllers hold in their inspector fields. Its properties read and write the object's nodes
 * (active, text id, bounds, image rotation); the vertex colours are inspector values. The
 * animation calls drive the GameObject's Animation, when the object's data names a clip.
 */
using UnityEngine;

using DeepThought;

public class GUIEd_Object : MonoBehaviour
{
	public GUIObject _object;

	public bool isActive
	{
		get { return _object != null && _object.active; }
		set { _object.active = value; }
	}

	public string textid
	{
		get { return _object.guiText; }
		set { _object.guiText = value; }
	}

	public float xoffset	{ get { return _object.GetBound("xoffset"); }	set { _object.SetBound("xoffset", value); } }
	public float yoffset	{ get { return _object.GetBound("yoffset"); }	set { _object.SetBound("yoffset", value); } }
	public float width		{ get { return _object.GetBound("width"); }		set { _object.SetBound("width", value); } }
	public float height		{ get { return _object.GetBound("height"); }	set { _object.SetBound("height", value); } }

	public float imagerot
	{
		get { return _object.getNumber("imagerot"); }
		set { _object.setValue("imagerot", value); }
	}

	public Color topLeft = Color.white;
	public Color topRight = Color.white;
	public Color bottomLeft = Color.white;
	public Color bottomRight = Color.white;

	/// <summary>
	/// Pushes the values set through this component onto what is drawn.
	/// </summary>
	public void UpdateNodeValues()
	{
		_object.Refresh(true);
	}

	/// <summary>
	/// Takes up the image properties (rotation) set through this component.
	/// </summary>
	public void PollImageProperties()
	{
		_object.Refresh(true);
	}

	public void OnPlayAnimation(float speed)
	{
		if (animation != null && animation.Play())
		{
			foreach (AnimationState state in States())
			{
				state.speed = speed;
			}
		}
	}

	/// <summary>
	/// How far the playing clip has got, 0 to 1; 0 when nothing plays.
	/// </summary>
	public float OnGetAnimParametric()
	{
		foreach (AnimationState state in States())
		{
			if (state.enabled)
			{
				return state.normalizedTime;
			}
		}
		return 0;
	}

	public bool OnGetAnimPlaying()
	{
		return animation != null && animation.isPlaying;
	}

	public void OnRewindAnimation()
	{
		animation.Rewind();
	}

	public void OnStopAnimation()
	{
		animation.Stop();
	}

	private AnimationState[] States()
	{
		Neuron clip = _object == null ? null : _object.tryGetChild("animation");
		return animation == null || clip == null ? new AnimationState[0] : new AnimationState[] { animation[clip.Text] };
	}
}

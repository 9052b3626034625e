// SKELETON: to be written for real by the GUI owner.
using UnityEngine;

public class GUIEd_Object : MonoBehaviour
{
	public GUIObject _object;
	public bool isActive { get; set; }
	public string textid { get; set; }
	public float xoffset { get; set; }
	public float yoffset { get; set; }
	public float width { get; set; }
	public float height { get; set; }
	public float imagerot { get; set; }
	public Color topLeft { get; set; }
	public Color topRight { get; set; }
	public Color bottomLeft { get; set; }
	public Color bottomRight { get; set; }
	public void UpdateNodeValues() { throw new System.NotImplementedException(); }
	public void PollImageProperties() { throw new System.NotImplementedException(); }
	public void OnPlayAnimation(float speed) { throw new System.NotImplementedException(); }
	public float OnGetAnimParametric() { throw new System.NotImplementedException(); }
	public bool OnGetAnimPlaying() { throw new System.NotImplementedException(); }
	public void OnRewindAnimation() { throw new System.NotImplementedException(); }
	public void OnStopAnimation() { throw new System.NotImplementedException(); }
}

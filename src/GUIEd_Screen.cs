// SKELETON: to be written for real by the GUI owner.
using UnityEngine;

public class GUIEd_Screen : MonoBehaviour
{
	public string localisationRoot;
	public bool overlay;
	public bool modal;
	public bool solo;
	public bool isActive { get; set; }
	public bool interactive { get; set; }
	public GUIEd_Object GetGUIObject(string path) { throw new System.NotImplementedException(); }
}

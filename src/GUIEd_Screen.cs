/*
 * The screen component: sits on a screen's GameObject with the screen's ScreenController and
 * stands for the screen's dock (GUIScreenDock) in the scene. Its GUI objects are found by their
 * path in the screen's data.
 */
using UnityEngine;

public class GUIEd_Screen : MonoBehaviour
{
	public string localisationRoot;
	public bool overlay;
	public bool modal;
	public bool solo;

	internal GUIScreenDock _dock;

	private bool _isActive;
	private bool _interactive = true;

	/// <summary>
	/// The screen's script activity follows it.
	/// </summary>
	public bool isActive
	{
		get { return _isActive; }
		set { _isActive = value; enabled = value; }
	}

	public bool interactive
	{
		get { return _interactive; }
		set { _interactive = value; }
	}

	/// <summary>
	/// The editor twin of the object at the path ("a/b") in this screen, or null.
	/// </summary>
	public GUIEd_Object GetGUIObject(string path)
	{
		GUIObject found = _dock == null ? null : _dock.tryGetNeuron(path) as GUIObject;
		return found == null ? null : found.editor;
	}
}

/*
 * The GUI layout: on initialise it loads the screens listed in its "screens" child (each a
 * Resources XML, see GUIScreenBuilder) and builds each as a GameObject with GUIEd_Screen and the
 * screen's ScreenController, docked here as a GUIScreenDock holding the screen's GUI objects.
 * As the flow's location change target it shows the screens of the new location: the old
 * screens' docks are deactivated, the new ones activated (OnScreenActivated), then they get
 * OnLocationChange(string[] { previous location, link, current location }). Its tick watches
 * the screen size: when that changes, the cameras are refreshed and the active screens get
 * OnRefresh.
 */
using System.Collections.Generic;

using UnityEngine;

using DeepThought;

public class GUILayoutFacade : NeuronEx
{
	public enum Message { Activate, Deactivate, Interactive, NonInteractive }

	public static bool IS_LOW_MEMORY_MODE;

	private List<GUIScreenDock> _screens = new List<GUIScreenDock>();
	private Dictionary<string, GUIScreenDock> _docks = new Dictionary<string, GUIScreenDock>();
	private GameObject _guiRoot;
	private int _screenWidth = Screen.width;
	private int _screenHeight = Screen.height;
	private int _locationChanges;

	public GUILayoutFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<GUILayoutFacade>.Register(this);
	}

	public static void StaticInitialise()
	{
		NeuronFactoryStore.add<GUIObject>("uiobj");
		NeuronFactoryStore.add<GUIInputButton>("button");
		NeuronFactoryStore.add<GUIInputButton>("textfield");
		NeuronFactoryStore.add<GUIAnchor>("anchor");
		NeuronFactoryStore.add<Neuron>("rect");
		NeuronFactoryStore.add<GUIVector2>("vector2");
		NeuronFactoryStore.add<GUIScreenDock>("GUIScreenDock");
		NeuronFactoryStore.add<GUILoader>("GUILoader");
	}

	public float ScreenWidth { get { return Screen.width; } }
	public float ScreenHeight { get { return Screen.height; } }

	/// <summary>
	/// The dock of the named screen, or null.
	/// </summary>
	public GUIScreenDock GetDock(string screenName)
	{
		GUIScreenDock dock;
		return screenName != null && _docks.TryGetValue(screenName, out dock) ? dock : null;
	}

	/// <summary>
	/// Hands a screen's change of state on to its GUI objects.
	/// </summary>
	public void SendMessage(IGUIObject guiObject, Message message)
	{
		List<GUIObject> objects = new List<GUIObject>();
		if (guiObject is GUIObject)
		{
			objects.Add((GUIObject)guiObject);
		}
		if (guiObject is Neuron)
		{
			GUIObject.Collect((Neuron)guiObject, objects);
		}
		foreach (GUIObject o in objects)
		{
			if (o is GUIInputButton)
			{
				((GUIInputButton)o).OnLayoutMessage(message);
			}
		}
	}

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		switch (messageItem.getName())
		{
			case INITIALISE_STRING:
				LoadScreens();
				break;
			case TICK_STRING:
				CheckScreenSize();
				break;
			case "onLocationChange":
				OnLocationChange(messageItem.getText("previousLocation"), messageItem.getText("currentLocation"), messageItem.getText("link"));
				break;
		}
		base.onMessage(messageItem, resultItem);
	}

	private void LoadScreens()
	{
		Neuron list = tryGetChild("screens");
		if (list == null || _guiRoot != null)
		{
			return;
		}
		_guiRoot = new GameObject("GUI");
		Object.DontDestroyOnLoad(_guiRoot);
		foreach (Neuron entry in list)
		{
			TextAsset asset = Resources.Load(entry.Text, typeof(TextAsset)) as TextAsset;
			if (asset == null)
			{
				Debug.LogError("Could not find GUI screen " + entry.Text);
				continue;
			}
			GUIScreenDock dock = GUIScreenBuilder.Build(this, DeepThought.Xml.Parse(asset.text), _guiRoot.transform);
			_screens.Add(dock);
			_docks[dock.getName()] = dock;
		}
		Debug.Log("Loaded " + _screens.Count + " GUI screens");
	}

	private static bool ShowsAt(GUIScreenDock dock, string location)
	{
		string locations = dock.tryGetChild("location") == null ? dock.getName() : dock.getText("location");
		foreach (string shown in locations.Split(','))
		{
			if (shown.Trim() == location)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A location change made while this one is handed out (by a screen's handler) takes over.
	/// </summary>
	private void OnLocationChange(string previous, string current, string link)
	{
		int change = ++_locationChanges;
		List<GUIScreenDock> shown = _screens.FindAll(dock => ShowsAt(dock, current));
		foreach (GUIScreenDock dock in _screens)
		{
			if (!shown.Contains(dock) && dock.active && change == _locationChanges)
			{
				dock.active = false;
			}
		}
		foreach (GUIScreenDock dock in shown)
		{
			if (!dock.active && change == _locationChanges)
			{
				dock.active = true;
			}
		}
		string[] info = { previous, link, current };
		foreach (GUIScreenDock dock in shown)
		{
			if (dock.active && change == _locationChanges)
			{
				dock.MonoScreen.SendMessage("OnLocationChange", info, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	private void CheckScreenSize()
	{
		if (Screen.width == _screenWidth && Screen.height == _screenHeight)
		{
			return;
		}
		_screenWidth = Screen.width;
		_screenHeight = Screen.height;
		if (Facades<GUIRenderFacade>.Instance != null)
		{
			Facades<GUIRenderFacade>.Instance.Refresh();
		}
		foreach (GUIScreenDock dock in _screens)
		{
			if (dock.active)
			{
				dock.MonoScreen.SendMessage("OnRefresh", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}

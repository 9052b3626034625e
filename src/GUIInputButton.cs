/*
 * A button of a screen's data ("button" in XML; a GUIObject). Each frame it hit-tests the pointer
 * (Input.mousePosition, mouse button 0) against its screen rectangle while it is shown and
 * interactive in an interactive screen, and on the pointer's events it sends the messages its
 * data names (comma-separated method names in its hover, leave, press, held and release
 * children) to the screen's GameObject, or to the GameObject of the object its "target" child
 * names, with its GUIEd_Object as the parameter. After the release messages it follows the flow
 * link its "link" child names. Its tick comes from the root's tick list, and from the
 * DeepThoughtTickRelayHandler while root updates are frozen (it registers there while its
 * screen is active); it runs once a frame whichever calls.
 */
using UnityEngine;

using DeepThought;

public class GUIInputButton : GUIObject
{
	private bool _over;
	private bool _pressed;
	private int _lastFrame = -1;

	public GUIInputButton(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		DeepThoughtRoot root = Facades<DeepThoughtRoot>.Instance;
		if (root != null && root.GetTickRelayList() != null)
		{
			Relay relay = getName().CreateNode(Relay.RELAY_STRING, root.GetTickRelayList(), null) as Relay;
			relay.SetTarget(this);
		}
	}

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		if (messageItem.getName() == TICK_STRING)
		{
			Update();
		}
	}

	public void Update()
	{
		if (_lastFrame == Time.frameCount)
		{
			return;
		}
		_lastFrame = Time.frameCount;

		bool over = false;
		if (IsShown && interactive && Dock.interactive)
		{
			Vector3 pointer = Input.mousePosition;
			over = screenBounds.Contains(new Vector2(pointer.x, Facades<GUILayoutFacade>.Instance.ScreenHeight - pointer.y));
		}
		else
		{
			_pressed = false;
		}

		if (over != _over)
		{
			_over = over;
			Send(over ? "hover" : "leave");
		}

		if (over && Input.GetMouseButtonDown(0))
		{
			_pressed = true;
			Send("press");
		}
		else if (_pressed && Input.GetMouseButtonUp(0))
		{
			_pressed = false;
			if (over)
			{
				Send("release");
				string link = getText("link");
				if (link.Length > 0)
				{
					Facades<FlowFacade>.Instance.FollowLink(link);
				}
			}
		}
		else if (_pressed && over)
		{
			Send("held");
		}
	}

	/// <summary>
	/// The screen's state, handed on by the layout facade: active buttons tick through the relay
	/// handler too; a button of a screen gone or no longer interactive drops its pointer state.
	/// </summary>
	public void OnLayoutMessage(GUILayoutFacade.Message message)
	{
		DeepThoughtTickRelayHandler handler = DeepThoughtTickRelayHandler._pInstance;
		if (message == GUILayoutFacade.Message.Activate && handler != null)
		{
			handler.RegisterGUIInputButton(this);
		}
		if (message == GUILayoutFacade.Message.Deactivate && handler != null)
		{
			handler.UnregisterGUIInputButton(this);
		}
		if (message == GUILayoutFacade.Message.Deactivate || message == GUILayoutFacade.Message.NonInteractive)
		{
			_over = false;
			_pressed = false;
		}
	}

	private void Send(string pointerEvent)
	{
		string names = getText(pointerEvent);
		if (names.Length == 0)
		{
			return;
		}
		string target = getText("target");
		GUIObject targetObject = target.Length > 0 ? Dock.tryGetNeuron(target) as GUIObject : null;
		GameObject receiver = targetObject != null ? targetObject.gameObject : Dock.gameObject;
		foreach (string name in names.Split(','))
		{
			if (name.Trim().Length > 0)
			{
				receiver.SendMessage(name.Trim(), editor, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}

/*
 * A button of a screen's data ("button" in XML; a GUIObject). Each frame it hit-tests the pointer
 * (Input.mousePosition, mouse button 0) against its screen rectangle while it is shown and
 * interactive in an interactive screen, and on the pointer's events it sends the messages its
 * data names (comma-separated method names in its hover, leave, press, held and release
 * children) to the screen's GameObject, or to the GameObject of the object its "target" child
 * names, with its GUIEd_Object as the parameter. After the release messages it follows the flow
 * link its "link" child names. Its tick comes from the root's tick list, and from the
 * DeepThoughtTickRelayHandler while root updates are frozen (it registers there while its
 * screen is active); it runs once a frame whichever calls. A text field ("textfield") takes the
 * keyboard once released over, until the pointer is pressed elsewhere or its screen goes: the
 * characters typed (Input.inputString) go onto its text id, a backspace takes the last one off,
 * and Return sends the messages its "enter" child names.
 */
using UnityEngine;

using DeepThought;

public class GUIInputButton : GUIObject
{
	private bool _over;
	private bool _pressed;
	private bool _typing;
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
			_typing = false;
		}
		if (!over && Input.GetMouseButtonDown(0))
		{
			_typing = false;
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
				_typing = getType() == "textfield";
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

		if (_typing)
		{
			Type();
		}
	}

	private void Type()
	{
		foreach (char c in Input.inputString)
		{
			if (c == '\b')
			{
				guiText = guiText.Substring(0, System.Math.Max(0, guiText.Length - 1));
			}
			else if (!char.IsControl(c))
			{
				guiText += c;
			}
		}
		if (Input.GetKeyDown(KeyCode.Return))
		{
			Send("enter");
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
			_typing = false;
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

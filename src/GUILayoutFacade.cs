// SKELETON: to be written for real by the GUI owner.
using DeepThought;

public class GUILayoutFacade : Neuron
{
	public enum Message { Activate, Deactivate, Interactive, NonInteractive }
	public static bool IS_LOW_MEMORY_MODE;
	public GUILayoutFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) { Facades<GUILayoutFacade>.Register(this); }
	public static void StaticInitialise() { }
	public float ScreenWidth { get { return UnityEngine.Screen.width; } }
	public float ScreenHeight { get { return UnityEngine.Screen.height; } }
	public void SendMessage(IGUIObject guiObject, Message message) { throw new System.NotImplementedException(); }
	public GUIScreenDock GetDock(string screenName) { throw new System.NotImplementedException(); }
}

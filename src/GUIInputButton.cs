// SKELETON: to be written for real by the GUI owner.
using DeepThought;

public class GUIInputButton : GUIObject
{
	public GUIInputButton(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }
	public void Update() { throw new System.NotImplementedException(); }
}

// SKELETON: to be written for real by the GUI owner.
using DeepThought;

public class GUILoader : XMLLoader
{
	public GUILoader(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }
	public Neuron Root { get { throw new System.NotImplementedException(); } }
}

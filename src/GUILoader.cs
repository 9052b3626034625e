/*
 * Loads a GUI template (a Resources XML of GUI objects) under a node, as XMLLoader does, and keeps
 * the node it made last as Root, e.g. one row of a list built from a template.
 */
using DeepThought;

public class GUILoader : XMLLoader
{
	private Neuron _root;

	public GUILoader(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }

	public Neuron Root { get { return _root; } }

	protected override void HandleLoadComplete(Neuron parent, Neuron child)
	{
		_root = child;
		base.HandleLoadComplete(parent, child);
	}
}

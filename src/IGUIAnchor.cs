/*
 * How a GUI object is anchored to its parent: the sides it keeps to, whether it stretches, its
 * aspect lock and its alignment; an object answers with its screen's anchor. GUIAnchor is the
 * "anchor" node of an object's data, e.g.
 * <anchor name="anchor" left="true" top="true" right="false" bottom="false" anchorModeH="center"/>.
 */
using DeepThought;

public interface IGUIAnchor
{
	bool left { get; set; }
	bool top { get; set; }
	bool bottom { get; set; }
	bool right { get; set; }
	bool horizontal { get; set; }
	bool vertical { get; set; }
	float lockratio { get; set; }
	GUIAnchor.LockAspect lockaspect { get; set; }
	AnchorMode anchorModeH { get; set; }
	AnchorMode anchorModeV { get; set; }
}

public enum AnchorMode { Center }

public enum ScreenSpace { BLOrigin }

public class GUIAnchor : Neuron
{
	public enum LockAspect { None }

	public GUIAnchor(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
	}
}

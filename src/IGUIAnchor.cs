/*
 * How a GUI object is anchored to its parent: the sides it keeps to, whether it stretches, its
 * aspect lock and its alignment. GUIAnchor is the "anchor" node of an object's data, e.g.
 * <anchor name="anchor" left="true" top="true" right="false" bottom="false" anchorModeH="center"/>.
 */
using System;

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

public class GUIAnchor : Neuron, IGUIAnchor
{
	public enum LockAspect { None }

	public GUIAnchor(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
	}

	public bool left			{ get { return Flag("left"); }		set { getChild("left", true).Boolean = value; } }
	public bool top				{ get { return Flag("top"); }			set { getChild("top", true).Boolean = value; } }
	public bool bottom			{ get { return Flag("bottom"); }		set { getChild("bottom", true).Boolean = value; } }
	public bool right			{ get { return Flag("right"); }		set { getChild("right", true).Boolean = value; } }
	public bool horizontal		{ get { return Flag("horizontal"); }	set { getChild("horizontal", true).Boolean = value; } }
	public bool vertical		{ get { return Flag("vertical"); }	set { getChild("vertical", true).Boolean = value; } }
	public float lockratio		{ get { return getNumber("lockratio"); }	set { getChild("lockratio", true).Number = value; } }

	public LockAspect lockaspect
	{
		get { return Parse<LockAspect>("lockaspect"); }
		set { getChild("lockaspect", true).Text = value.ToString(); }
	}

	public AnchorMode anchorModeH
	{
		get { return Parse<AnchorMode>("anchorModeH"); }
		set { getChild("anchorModeH", true).Text = value.ToString(); }
	}

	public AnchorMode anchorModeV
	{
		get { return Parse<AnchorMode>("anchorModeV"); }
		set { getChild("anchorModeV", true).Text = value.ToString(); }
	}

	private bool Flag(string name)
	{
		Neuron flag = tryGetChild(name);
		return flag != null && flag.Boolean;
	}

	private T Parse<T>(string name) where T : struct
	{
		T result;
		return Enum.TryParse<T>(getText(name), true, out result) ? result : default(T);
	}
}

// SKELETON: to be written for real by the GUI owner.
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

public class GUIAnchor
{
	public enum LockAspect { None }
}

public enum AnchorMode { Center }

public enum ScreenSpace { BLOrigin }

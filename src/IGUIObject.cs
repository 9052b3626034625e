/*
 * What the GUI system asks of a GUI object or a screen dock: its group (parent), GameObject,
 * anchor, bounds, screen rectangle, depth, screen settings and its active and interactive state.
 */
using UnityEngine;

public interface IGUIObject
{
	IGUIObject uiGroup { get; }
	GameObject gameObject { get; }
	IGUIAnchor anchor { get; }
	GUIRect bounds { get; }
	Rect screenBounds { get; }
	float depth { get; }
	string localisationRoot { get; }
	bool overlay { get; }
	bool modal { get; }
	bool solo { get; }
	bool active { get; set; }
	bool interactive { get; set; }
}

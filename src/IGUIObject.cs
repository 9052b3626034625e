// SKELETON: to be written for real by the GUI owner.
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

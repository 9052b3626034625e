/*
 * The editor twin of a text field ("textfield" in a screen's data): a GUI object whose text is
 * what was entered, handed with its messages to the screen's handlers.
 */
using UnityEngine;

public class GUIEd_Textfield : GUIEd_Object
{
	public string Text { get { return _object == null ? string.Empty : _object.guiText; } }
}

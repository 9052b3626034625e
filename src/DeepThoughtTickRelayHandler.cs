/*
 * Keeps one object alive across scene loads that calls Update on every registered GUIInputButton
 * each frame, so buttons get their ticks from a single place. Buttons add and remove themselves
 * through the register methods. A list keeps the call order, and a dictionary keyed by button
 * blocks duplicates and stores each button's name.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeepThoughtTickRelayHandler : MonoBehaviour {
    // Instance variable
    private static DeepThoughtTickRelayHandler _instance;
    public static DeepThoughtTickRelayHandler _pInstance { get { return _instance; } }

	// Enables tick relays to GUIInputButtons
	public bool _noRootUpdates = false;
	public bool _pNoRootUpdates { get { return _noRootUpdates; } set { _noRootUpdates = value; } }
	
	
    // Gui Input Buttons
 	private BetterList<GUIInputButton> _inputButtons = new BetterList<GUIInputButton>();
	private Dictionary<GUIInputButton, string> _inputButtonNames = new Dictionary<GUIInputButton, string>();
	
	
	void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // The last instance to run Awake becomes the one returned by _pInstance.
        _instance = this;
    }

    // Runs once per frame
    public void Update() {
		// Ticks are relayed only while this flag is true; when it is false the whole frame is
		// skipped.
		if (!_noRootUpdates) return;

		int count = _inputButtons.Count;
        for (int i = 0; i < count; i++)
        {
            if (_inputButtons[i] == null)
            {
                // Entries that compare equal to null are dropped during the pass. Decrementing
                // both count and i makes the next pass look at the element that moved into slot i.
                _inputButtons.RemoveAt(i);
                count--;
                i--;
            }
            else  _inputButtons[i].Update();
        }
    }

    // Buttons register with the tick relay
    public void RegisterGUIInputButton(GUIInputButton button)
    {
		if (_inputButtonNames == null) return;  // App is quiting
		
        // A button registered twice is added only once, so it is never ticked twice in one frame.
        if (!_inputButtonNames.ContainsKey(button))
        {
            _inputButtons.Add(button);
            _inputButtonNames[button] = button.getName();
        }
    }

    public void UnregisterGUIInputButton(GUIInputButton button)
    {
		if (_inputButtonNames == null) return;  // App is quiting

		if (_inputButtonNames.Count == 0) return;

        if (_inputButtonNames.ContainsKey(button))
        {
            _inputButtons.Remove(button);
            _inputButtonNames.Remove(button);
        }
    }
}

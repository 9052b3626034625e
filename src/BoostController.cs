/*
 * Links the on-screen boost button to the race state. Update waits until the button's object is
 * loaded and active. On that first active frame it finds the VehicleEngine and caches the GUI
 * object, and from then on it writes each frame whether boosting is allowed into GlobalInGameData.
 * Pressing and releasing the button set shared flags there.
 */
using UnityEngine;

public class BoostController : MonoBehaviour {
    
    public GUIEd_Object button;
    public GUIObject _button;
    
    private VehicleEngine _vehicle;
    private bool _active;
    
    /// <summary>
    /// Ready only when there is a vehicle, chi is above zero and the vehicle's rip is not waiting.
    /// </summary>
    private bool buttonReady
    {
        get {
            if (_vehicle == null)
                return false;
            return GlobalInGameData._pChiCurrent > 0 && !_vehicle._pRip._waitingForRip;
        }
    }
    
    void Start()
    {
        if (button == null)
        {
            Debug.LogError("No button set on boost controller");
        }
        _active = false;
        GlobalInGameData._pBoostPressed = false;
    }
    
    void OnActive()
    {
        FindVehicle();
        FindGUIObjects();
    }

    void Update()
    {
        if (// No button specified
            button == null ||
            // The button hasn't loaded yet
            button._object == null ||
            // The button is inactive
            !button._object.active)
        {
            _active = false;
            return;
        }
        else if (!_active) {
            // Just activated
            _active = true;
            // Runs once per change from inactive to active, because _active is cleared whenever
            // the button is missing or inactive.
            OnActive();
        }
        
        // Try looking again for the vehicle
        if (_vehicle == null && !FindVehicle())
            return;
            
        GlobalInGameData._pBoostReady = buttonReady;
    }
    
    void OnButtonPress()
    {
        // This class sets _pBoostPressed back to false only in Start; releasing the button leaves
        // it set.
        GlobalInGameData._pBoostPressed = true;
        GlobalInGameData._pRipPossible = true;
    }
    
    void OnButtonRelease()
    {
        GlobalInGameData._pRipPossible = false;
    }
    
    bool FindVehicle()
    {
        _vehicle = FindObjectOfType(typeof(VehicleEngine)) as VehicleEngine;
        
        if (_vehicle == null)
        {
            Debug.LogError("Steer Controller could not find a vehicle engine");
            return false;
        }
        // Registers this controller on the vehicle it found.
        _vehicle.boostController = this;
        
        return true;
    }
    
    void FindGUIObjects()
    {
        if (button._object != null)
        {
            _button = button._object;
        }
        else
        {
            Debug.LogWarning("Button has no object");
            return;
        }
    }
}

/*
 * Pauses the game while this screen is shown: it pauses sound on activation, zeroes Time.timeScale
 * on arrival, and shows a help toggle and a version text. Each way out goes through OnScreenLeave,
 * which resumes sound and restores the saved time scale. Restart and main menu also turn off rip
 * cords; main menu destroys any live vehicle and stops the music.
 */
using UnityEngine;

/// <gui_class>
//	gui_menu: [ gui_link: [ to_screeen : "Game" ] ]
//	gui_menu: [ gui_link: [ to_screeen : "MainMenu" ] ]
/// </gui_class>
public class ScreenControllerPause : ScreenController
{
    public GUIEd_Object _helpOn_Ed;
    public GUIEd_Object _helpOff_Ed;
    public GUIEd_Object _versText_Ed;
    GUIObject _helpOn;
    GUIObject _helpOff;
    /// <summary>
    /// Saved on arrival so that leaving can restore it.
    /// </summary>
    private float _originalTimeScale = 1.0f;
    #region Core Methods
    protected override void OnScreenActivatedInherited()
    {
		if(SoundManager.Instance)
		{
			SoundManager.Instance.OnPause(true);
		}
		FindGuiObjects();
    }
    protected override void OnScreenDeactivatedInherited()
    {
    }
    protected override void OnInitialiseInherited()
    {
    }
    protected override void OnUpdateInherited()
    {
    }
    protected override void OnLateUpdateInherited()
    {
    }
    protected override void OnRefreshInherited()
    {
		SetGuiObjects();
    }
    protected override void OnLocationChangeInherited(string[] info)
    {
        _originalTimeScale = Time.timeScale;
        Time.timeScale = 0.0f;
        SetGuiObjects();
    }
    #endregion

    #region Gui Event Callbacks
    // IF YOU RENAME THIS METHOD, NOW OK, AS THIS IS USED IN LINKS IN THE GUI SCENE FILE
    private void OnHelp()
    {
        // A global flag, so the choice carries over to later visits to this screen.
        GlobalInGameData._pHelpOn = !GlobalInGameData._pHelpOn;
        SetGuiObjects();
    }
    private void OnScreenLeave()
    {
		if(SoundManager.Instance)
		{
		   	 SoundManager.Instance.OnPause(false);
		}
        // Restores only while still paused, leaving a time scale set elsewhere in the meantime
        // alone.
        if (Time.timeScale == 0.0f)
        {
            Time.timeScale = _originalTimeScale;
        }
    }
    private void OnMainMenuPressed()
    {
		if(VehicleEngine.Instance != null)
		{
			VehicleRipCordController.Instance.turnOffRips();
			Object.Destroy(VehicleEngine.Instance.gameObject);
		}
		
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.StopMusic();
            SoundManager.Instance.UseManagedAudioListener(true);
        }
        OnScreenLeave();
    }
    private void OnButtonReleaseRestart()
    {
        OnScreenLeave();
		VehicleRipCordController.Instance.turnOffRips();
        Facades<FlowFacade>.Instance.FollowLink("Loading");
    }
    private void OnButtonReleaseReturn()
    {
        OnScreenLeave();
        Facades<FlowFacade>.Instance.FollowLink("Game");
    }
    #endregion
    #region Other Methods
    private void SetGuiObjects()
    {
        if(_helpOn != null)
        {
            _helpOn.active = GlobalInGameData._pHelpOn;
        }
        if (_helpOff != null)
        {
            _helpOff.active = !GlobalInGameData._pHelpOn;
        }
		
		// Fixed version label, written again on every redraw.
		_versText_Ed.textid = "20 DORRELIA Android Submission 2013-09-12T12:18:13.835+01:00";

        _versText_Ed.UpdateNodeValues();
    }
    private void FindGuiObjects()
    {
        if(_helpOn == null)
        {
            FindSingleGuiObject(ref _helpOn_Ed, ref _helpOn);
        }
        if (_helpOff == null)
        {
            FindSingleGuiObject(ref _helpOff_Ed, ref _helpOff);
        }
    }
    #endregion
}

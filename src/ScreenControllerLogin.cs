/*
 * Shows a native spinner while this screen is active. Three updates after activation, it asks the
 * sign-in facade to check whether the user is signed in, passing the user-account facade.
 */
using UnityEngine;

public class ScreenControllerLogin : ScreenController
{
	/// <summary>
	/// Update countdown: -1 idle, positive counting down, and the check fires when it reaches 0.
	/// </summary>
	int _checkSignIn = -1;
    protected override void OnScreenActivatedInherited()
    {
		UnityIOS.ShowSpinner();
		_checkSignIn = 3;
    }
    protected override void OnScreenDeactivatedInherited()
    {
		_checkSignIn = -1;
		UnityIOS.HideSpinner();
    }
    
    protected override void OnInitialiseInherited()
    {}
    protected override void OnUpdateInherited()
    {
		if (_checkSignIn > 0)
		{
			_checkSignIn--;
			if (_checkSignIn == 0)
			{
				Facades<LEGOIDFacade>.Instance.CheckSignedIn(Facades<ChimaUserAccountFacade>.Instance);
			}
		}
	}
	
    protected override void OnLateUpdateInherited()
    {}
    protected override void OnRefreshInherited()
    {}
    protected override void OnLocationChangeInherited(string[] info)
    {}
}

/*
 * Shows named popups picked by the flow link that opened the dialog screen, each with a title, a
 * message and a confirm action. ShowPopup looks up the PopupConfig and stores its action in
 * _confirmAction. It then confirms at once when CheckAutoConfirm finds the condition already met,
 * or otherwise fills the text widgets. OnConfirm acts on the stored action: checkConnection opens
 * the SAFE_SIGN_IN popup and every other action goes back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PopupConfig
{
    /// <summary>
    /// Matched against the flow link in ShowPopup; with duplicate names the first entry in the list
    /// wins.
    /// </summary>
    public string name;
    public string message;
    public string title;
    public string confirmAction;
}

public class ScreenControllerDialog : ScreenController
{
    public GUIEd_Object    message;
    public GUIEd_Object    title;
    public List<PopupConfig> popups;

    private string _confirmAction = string.Empty;

    protected override void OnScreenActivatedInherited()
    {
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
    }


    private void OnConfirm()
    {
        switch (_confirmAction)
        {
            case "signIn":
                Facades<FlowFacade>.Instance.GoBack(string.Empty);
                break;
            case "checkConnection":
                ShowPopup("SAFE_SIGN_IN");
                break;
            default:
                Facades<FlowFacade>.Instance.GoBack(string.Empty);
                break;
        }
    }

    private bool CheckAutoConfirm()
    {
        switch (_confirmAction)
        {
            // A signIn popup is closed without showing when the user is not signed in; a
            // checkConnection popup confirms at once when online, which opens SAFE_SIGN_IN.
            case "signIn":
                if (!Facades<UserAccountFacade>.Instance.isSignedIn)
                // auto sign in won't automatically open the dialog and there shouldn't be an issue since this will only work in rare cases
                {
                    return true;
                }
                break;
            case "checkConnection":
                if (Facades<UserAccountFacade>.Instance.isOnline)
                {
                    return true;
                }
                break;
            default:
                return false;
        }

        return false;
    }

    protected override void OnLocationChangeInherited(string[] info)
    {
        string from = info[0];
        // The second entry of info is the popup name, so info needs at least two entries.
        string link = info[1];

        ShowPopup(link);
    }

    private void ShowPopup(string link)
    {
        PopupConfig found = popups.Find(child => child.name == link);
        if (found == null)
        {
            Debug.LogError("Unknown dialog '" + link + "'");
            message.textid = string.Empty;
            title.textid = string.Empty;
            _confirmAction = string.Empty;

            // Step back only while the dialog screen is current, so an unknown name does not leave
            // another screen.
            if (Facades<FlowFacade>.Instance.CurrentLocation == "Dialog")
            {
                Facades<FlowFacade>.Instance.GoBack(string.Empty);
            }
            return;
        }

        _confirmAction = found.confirmAction;

        if (CheckAutoConfirm())
        {
            OnConfirm();
            return;
        }

        message.textid = found.message;
        // Because the action is cleared below, confirming a shown checkConnection popup takes the
        // default branch and goes back.
        title.textid = found.title;

        // clear confirm action after conection check is done so that the popup doesn't show again when the connectio is back
        if (_confirmAction == "checkConnection")
            _confirmAction = string.Empty;
    }
}

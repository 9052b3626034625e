/*
 * Tracks which of this neuron's child neurons is the current location, with a stack of earlier
 * locations for going back. Locations change through the CurrentLocation setter, FollowLink, or
 * the followLink, back and clearHistory messages. A forward move pushes the old location and sets
 * the new one. It logs a metric when the new location has a trackerManager child, then notifies
 * listeners with one reused message neuron. Going back pops without pushing, so there is no
 * forward history.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FlowFacade : DeepThought.Neuron
{
    public bool ShowFlowDebug = true;
	
    private List<DeepThought.Neuron> _locationChangeTargets;
    private Stack<DeepThought.Neuron> _previousLocations = new Stack<DeepThought.Neuron>();
    private DeepThought.Neuron _currentLocation;
    private DeepThought.Neuron _locationChangeMessage;
	
	
    // Initialization
    public FlowFacade(DeepThought.Neuron parent, DeepThought.CreationParameters parameters)
        : base(parent, parameters)
    {
		// The message is created once and reused for every notification, so its values are
		// overwritten on each change.
		_locationChangeMessage = Extensions.CreateMessage("onLocationChange", DOWN_STRING);
	}
	
   
    // Location change listeners
    public void AddLocationChangeTarget(DeepThought.Neuron target)
    {
        // The list is created lazily and allows duplicates; a target added twice is notified
        // twice.
        if (_locationChangeTargets == null)
        {
            _locationChangeTargets = new List<DeepThought.Neuron>();
        }
        _locationChangeTargets.Add(target);
    }

    public void RemoveLocationChangeTarget(DeepThought.Neuron target)
    {
        if (_locationChangeTargets == null)
        {
            return;
        }

        _locationChangeTargets.Remove(target);
    }

    private void NotifyLocationChangeTargets(string previous, string current, string link)
    {
        if (_locationChangeTargets == null) return;

        // Update the cached message values
		_locationChangeMessage.setValue("previousLocation", previous);
		_locationChangeMessage.setValue("currentLocation", current);
		_locationChangeMessage.setValue("link", link);

		foreach (DeepThought.Neuron target in _locationChangeTargets)
        {
            target.message(_locationChangeMessage);
        }
    }

    // Properties
    public string CurrentLocation
    {
        // Returns an empty string before any location is set, whereas PreviousLocation returns
        // null when the history is empty.
        get { return (_currentLocation == null) ? string.Empty : _currentLocation.getName(); }
        set
        {
            // Setting the current name again does nothing: there is no history push and no
            // notification.
            if (_currentLocation != null && _currentLocation.getName() == value)
            {
                return;
            }

            // Only direct children of this facade can become locations.
            var location = this.tryGetChild(value);
            if (location == null)
            {
                // Locations must be in the hierarchy, but do not necessarily have a view associated with them.
                Debug.Log("Flow: cannot change to unknown location: " + value);
                return;
            }

            AddLocation(location, "FlowFacade.CurrentLocation");
        }
    }

    public string PreviousLocation
    {
        get { return (_previousLocations.Count == 0) ? null : _previousLocations.Peek().getName(); }
    }

    // Internal functions

    /**
	 * Adds a new location, pushing the previous one to the history stack and notifying
	 * the location change listeners.
	 */
    private void AddLocation(DeepThought.Neuron location, string link)
    {
        // The first location is not pushed, so the history starts empty.
        if (_currentLocation != null)
        {
            _previousLocations.Push(_currentLocation);
        }

        SetCurrentLocation(location, link);
    }

    // Sets the current location to the new location.
    private void SetCurrentLocation(DeepThought.Neuron location, string link)
    {
        _currentLocation = location;
        if (location.tryGetChild("trackerManager") != null)
        {
            Facades<TrackingFacade>.Instance.LogMetric(location.getText("trackerManager"));
        }
        // PreviousLocation is the stack top, which is the location just left. Example: at "home",
        // following to "shop" pushes home, and listeners get previous "home" and current "shop".
        NotifyLocationChangeTargets(PreviousLocation, CurrentLocation, link);
    }

    /**
	 * Undo the location change by one.
	 */
    public void GoBack(string link = "")
    {
        if (PreviousLocation == null)
        {
            return;
        }

        var previousLocation = CurrentLocation;
        // The current location is discarded rather than pushed, and no metric is logged. Example:
        // history [home] with current "shop" becomes current "home"; listeners get previous
        // "shop".
        _currentLocation = _previousLocations.Pop();

        NotifyLocationChangeTargets(previousLocation, CurrentLocation, link);
    }

    /**
	 * Clear the history, so the next location change will be "clean" - no back option.
	 */
    public void ClearHistory()
    {
		Debug.Log("Clearing flow history");
        // Only the back entries are dropped; the current location stays.
        _previousLocations.Clear();
    }

    public bool FollowLink(string name)
    {
		Debug.Log("FlowFacade::FollowLink() - " + name);
		// Links are children of the current location, so a location must already be set before
		// FollowLink is called.
		var link = _currentLocation.tryGetChild(name);

        if (link == null)
        {
            Debug.LogWarning("Cannot follow unknown link: " + name);
            return false;
        }
        DeepThought.Neuron mobileLocation = null;
        // Follow the link to its new destination
        // If there's a mobile link, follow that instead of the main link
        mobileLocation = link.tryGetChild("mobile");

        string destination;
        if(mobileLocation != null) {
            destination = mobileLocation.Text;
        }
        else {
            destination = link.Text;
        }

        var location = this.tryGetChild(destination);
        if (location == null)
        {
            Debug.LogWarning("Unknown location: " + link.Text);
            return false;
        }

        // The link name, not the destination, is passed on to listeners.
        AddLocation(location, name);
        return true;
    }

    // Messages
    public override void onMessage(DeepThought.Neuron messageItem, DeepThought.Neuron resultItem)
    {
        base.onMessage(messageItem, resultItem);

        // After base handling, message names not listed here are ignored.
        switch (messageItem.getName())
        {
            case "followLink":
                OnFollowLink(messageItem);
                break;

            case "back":
                OnGoBack(messageItem);
                break;

            case "clearHistory":
                OnClearHistory(messageItem);
                break;

			default:
				break;
        }
    }

    private void OnFollowLink(DeepThought.Neuron messageItem)
    {
		Debug.Log("FOLLOW LINK " + messageItem.getText("link"));

		// The success result of FollowLink is discarded.
		FollowLink(messageItem.getText("link"));
    }

    private void OnGoBack(DeepThought.Neuron messageItem)
    {
        string link = string.Empty;
        // The link parameter is optional for back; it defaults to an empty string.
        var linkParameter = messageItem.tryGetChild("link");
        if (linkParameter != null)
        {
            link = linkParameter.Text;
        }

        GoBack(link);
    }

    private void OnClearHistory(DeepThought.Neuron messageItem)
    {
        ClearHistory();
    }

    public override bool onChange(string changePath)
    {
        // Returns true for every change path without inspecting it.
        return true;
    }
}

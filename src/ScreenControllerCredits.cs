/*
 * Shows a credits screen whose lifecycle hooks are all empty, so whatever it displays comes from
 * its ScreenController base and the scene setup.
 */
using UnityEngine;

public class ScreenControllerCredits : ScreenController
{
	public ScreenControllerCredits()
	{
	}
	
	protected override void OnInitialiseInherited()
	{
	}

	protected override void OnScreenActivatedInherited()
	{
		// Activation is the only hook with a call, and FindGuiObjects has no body, so opening the
		// screen changes nothing.
		FindGuiObjects();
	}

	protected override void OnScreenDeactivatedInherited()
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

	// =============================================================================
	// Button Callbacks
	// =============================================================================
	
	// =============================================================================
	// Internal Functions
	// =============================================================================

	//------------------------------------------------------------------------------
	protected override void OnLocationChangeInherited(string[] info)
	{
	}
	
	//------------------------------------------------------------------------------
	void FindGuiObjects()
	{
	}

}

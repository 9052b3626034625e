/*
 * Shows which cup was just won, pays its stud reward and highlights the next unlock. On location
 * change SetGuiElements picks the widgets and reward from GlobalInGameData._pCompletedStage, and
 * the reward goes to game data. A refresh only re-runs the widget setup without paying. After a
 * payout the update loop swaps the unlock label and the reward label every few seconds, and the
 * Done button sends the flow to the race end.
 */
using UnityEngine;
using System;

public class ScreenControllerCupWin : ScreenController
{
	public GUIEd_Object	royalCupImg			;
	public GUIEd_Object	cupWon_RoyalLbl		;
	public GUIEd_Object	royalCupUnlock		;
	
	public GUIEd_Object	tribalCupImg			;
	public GUIEd_Object	cupWon_TribalLbl		;
	public GUIEd_Object	tribalCupUnlock		;
	
	public GUIEd_Object	superCupImg			;
	public GUIEd_Object	cupWon_SuperLbl		;
	public GUIEd_Object	superCupUnlock		;
	
	public GUIEd_Object studRewardLbl		;
		  /// <summary>
		  /// Set on location change; enables the label swapping in OnUpdateInherited.
		  /// </summary>
		  bool 			_awardStuds = false	;

	private float 		timeToEnd 			= 0f;
	private float 		timeToEndMax 		= 10f;
	private float 		cycleTimer 			= 0f;
	/// <summary>
	/// Seconds each of the two alternating labels stays shown.
	/// </summary>
	private float 		cycleTimeMax 		= 3f;
	
	/// <summary>
	/// Unlock label that alternates with the reward label; null for the final cup, which leaves the
	/// reward label steady.
	/// </summary>
	private GUIEd_Object cupLblRef;
	
	[Serializable]
	public class CupWinData
	{
		

	}
	
	public ScreenControllerCupWin()
	{
	}
	
	protected override void OnInitialiseInherited()
	{
	}

	protected override void OnScreenActivatedInherited()
	{
		Debug.Log("CUPWIN");
		// Reset so the swap timer starts from zero each time the screen opens.
		cycleTimer = 0f;
		timeToEnd =  0f;
	}

	protected override void OnScreenDeactivatedInherited()
	{
	}
	
	protected override void OnUpdateInherited()
	{		
		if(_awardStuds == true && cupLblRef != null)
		{
			cycleTimer += Time.deltaTime;
			if(cycleTimer > cycleTimeMax)
			{
				// With stage 1 the unlock label starts shown and the reward label hidden, so after
				// just over three seconds they swap and keep alternating.
				cycleTimer = 0;
				cupLblRef.isActive = !cupLblRef.isActive;
				studRewardLbl.isActive = !studRewardLbl.isActive;
			}
		}
	}

	protected override void OnLateUpdateInherited()
	{
	}

	protected override void OnRefreshInherited()
	{
		SetGuiElements();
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
		// update current studs, once per cup won (a refresh only shows the elements again)
		_gameData.ModifyStuds(SetGuiElements());
		_awardStuds = true;
	}
	
	int SetGuiElements()
	{
		
		tribalCupImg.isActive = false;
		cupWon_TribalLbl.isActive = false;
		tribalCupUnlock.isActive = false;
		
		royalCupImg.isActive = false;
		cupWon_RoyalLbl.isActive = false;
		royalCupUnlock.isActive = false;
		
		superCupImg.isActive = false;
		cupWon_SuperLbl.isActive = false;
		superCupUnlock.isActive = false;

		// Hide every cup widget first so only the current stage's set is visible; any stage
		// outside 1 to 3 shows nothing and pays 0.
		cupLblRef = null;
		studRewardLbl.isActive = false;
		
		int currentCashTotal = 0;

		switch (GlobalInGameData._pCompletedStage)
		{
		case 1:
			tribalCupImg.isActive = true;
			cupWon_TribalLbl.isActive = true;
			royalCupUnlock.isActive = true;
			currentCashTotal = 250000;
			cupLblRef = royalCupUnlock;
			break;
		case 2:
			royalCupImg.isActive = true;
			cupWon_RoyalLbl.isActive = true;
			currentCashTotal = 500000;
			superCupUnlock.isActive = true;
			cupLblRef = superCupUnlock;
			break;
		case 3:
			superCupImg.isActive = true;
			cupWon_SuperLbl.isActive = true;
			currentCashTotal = 1000000;	
			studRewardLbl.isActive = true;
			break;
		default:
			break;
		}
		
		// Invariant grouping formats the reward, so stage 2 shows "500,000".
		studRewardLbl._object.guiText = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:N0}",
									currentCashTotal);
		return currentCashTotal;
	}
	
	//------------------------------------------------------------------------------
	void FindGuiObjects()
	{
	}

	// =============================================================================
	// OBJECT INTERACTIONS
	// =============================================================================

	//------------------------------------------------------------------------------
	void OnButtonReleaseDone()
	{
		SoundManager.Instance.PlayOneShot3DSound( "Menu_Select_02" , Vector3.zero );		
		Facades<FlowFacade>.Instance.FollowLink("EndOfRace");
	}
}

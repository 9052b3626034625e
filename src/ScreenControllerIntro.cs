using UnityEngine;

//-----------------------------------------------------------------------------}
// Class        : ScreenControllerIntro
// Description  : GUI screen behaviour for the intro menu.
//-----------------------------------------------------------------------------{
public class ScreenControllerIntro : ScreenController
{
	public GUIEd_Object _username_Ed; //username text in menu
	public GUIEd_Object _loginButton_Ed; //login button in menu

	private static bool _thirdUpdateChecked = false;

	/*
	 * Function: OnInitialiseInherited
	 */
	protected override void OnInitialiseInherited()
	{
	}

	/*
	 * Function: OnScreenActivatedInherited
	 */
	protected override void OnScreenActivatedInherited()
	{
	}

	/*
	 * Function: OnScreenDeactivatedInherited
	 */
	protected override void OnScreenDeactivatedInherited()
	{
	}

	/*
	 * Function: OnUpdateInherited
	 */
	protected override void OnUpdateInherited()
	{
	}

	/*
	 * Function: OnLateUpdateInherited
	 */
	protected override void OnLateUpdateInherited()
	{
	}

	/*
	 * Function: OnRefreshInherited
	 */
	protected override void OnRefreshInherited()
	{
	}

	/*
	 * Function: OnButtonReleaseStart
	 */
	private void OnButtonReleaseStart()
	{
		Debug.Log("ScreenControllerIntro::OnButtonReleaseStart()");
		SoundManager.Instance.PlayOneShot3DSound("Menu_Select_02", Vector3.zero);
		
		if (GlobalInGameData._firstTimePLay)
		{	
			GlobalInGameData._firstTimeEntry = true;
			Facades<FlowFacade>.Instance.FollowLink("CharacterShop");
		}
		else 
		{
			GlobalInGameData._firstTimeEntry = false;
			Facades<FlowFacade>.Instance.FollowLink("TournamentSelect");
		}
		Debug.Log("ScreenControllerIntro::~OnButtonReleaseStart()");
	}

	/*
	 * Function: OnLocationChangeInherited
	 */
	protected override void OnLocationChangeInherited(string[] info)
	{
		Debug.Log("ScreenControllerIntro::OnLocationChangeInherited()"); 
		
		if(SoundManager.Instance != null)
		{
			SoundManager.Instance.PlayMusic("lavalthelion_01_Main menu", false);
		}

		FindGuiObjects();

		if(info[0] == "copyrightInfo")
		{
			Facades<SaveDataFacade>.Instance.LoadAll();
		}
		else
		{
			Facades<FlowFacade>.Instance.ClearHistory();
		}

		// Set the username GUI text to empty space on main menu
		_username_Ed.textid = " ";
		_username_Ed._object.visible = false;
		

		//Disable the login button to stop visibility upon loading into main menu
		_loginButton_Ed._object.active=false;

		Debug.Log("ScreenControllerIntro::~OnLocationChangeInherited()"); 

		if(!_thirdUpdateChecked)
		{
			_thirdUpdateChecked = true;
			_gameData.ManageRouteData(false, GameDataFacade.DATA_PARAM.STARS_EARNED, ref GlobalDefines._globalDummyValue, 12);
			int numDriverStarsOld = (int)GlobalDefines._globalDummyValue.getNumber();

			if(numDriverStarsOld > 0)
			{
				// Set the saved route data to a new, on by default value.
				GlobalDefines._globalDummyValue.setNumber(0.0f);
				_gameData.ManageSavedRouteData(false, GameDataFacade.DATA_PARAM.SAVED_ROUTE_DATA_FIRST, ref GlobalDefines._globalDummyValue, 13);

				if((int)GlobalDefines._globalDummyValue.getNumber() <= 0)
				{
					GlobalDefines._globalDummyValue.setNumber(1.0f);
					_gameData.ManageSavedRouteData(true, GameDataFacade.DATA_PARAM.SAVED_ROUTE_DATA_FIRST, ref GlobalDefines._globalDummyValue, 13);
				}
			}
		}
	}

	/*
	 * Function: FindGuiObjects
	 */
	void FindGuiObjects()
	{

	}

	/*
	 * Function: OnButtonReleaseCoolStuff
	 */
	private void OnButtonReleaseCoolStuff()
	{
		SoundManager.Instance.PlayOneShot3DSound("Menu_Select_02", Vector3.zero);
		Facades<FlowFacade>.Instance.FollowLink("CoolStuff_Home");
	}

	/*
	 * Function: OnUnlockAll
	 */
	private void OnUnlockAll()
	{
		//set game data value to validate data
		GlobalDefines._globalDummyValue.setNumber(1.0f);
		
		int result = 1;
		
		for(int loop = 1; loop <= 23; loop++)
		{
			//body
			_gameData.ManageShopItem(GameDataFacade.SHOP_ITEM.SPEEDOR, (GlobalDefines.CHARACTERS)loop, true, true, ref result);
		
			//Board
			_gameData.ManageShopItem(GameDataFacade.SHOP_ITEM.SPEEDOR, (GlobalDefines.CHARACTERS)loop, false, true, ref result);
			
			//Head
			_gameData.ManageShopItem(GameDataFacade.SHOP_ITEM.HEAD, (GlobalDefines.CHARACTERS)loop, true, true, ref result);
			
			//Torso
			_gameData.ManageShopItem(GameDataFacade.SHOP_ITEM.TORSO, (GlobalDefines.CHARACTERS)loop, true, true, ref result);
			
			//Leg
			_gameData.ManageShopItem(GameDataFacade.SHOP_ITEM.LEG, (GlobalDefines.CHARACTERS)loop, true, true, ref result);
		}
	}
}

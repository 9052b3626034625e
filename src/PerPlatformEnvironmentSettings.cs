using UnityEngine;

/// <summary>
/// Allows us to set various environment settings on a per platform basis
/// GameObject can be placed in the scene before a return to a limited platform that disables features
/// that are turned on by default
/// </summary>
public class PerPlatformEnvironmentSettings : MonoBehaviour 
{
	/// <summary>
	/// Fog settings to apply for various platforms
	/// </summary>
	[System.Serializable]
	public class FogSettings
	{
		public bool iPhone;
		public bool android;
		public bool editor = true;
		public bool webplayer = true;
		public bool others = true;
	}
	public FogSettings fog;
	
	void Awake() 
	{
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                RenderSettings.fog = fog.iPhone;
                break;
            case RuntimePlatform.Android:
                RenderSettings.fog = fog.android;
                break;
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.WindowsEditor:
                RenderSettings.fog = fog.editor;
                break;
            case RuntimePlatform.WindowsWebPlayer:
            case RuntimePlatform.OSXWebPlayer:
                RenderSettings.fog = fog.webplayer;
                break;
            default:
                RenderSettings.fog = fog.others;
                break;

        }
	}
}

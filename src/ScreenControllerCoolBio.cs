/*
 * Pages through a fixed, inspector-configured set of biographies one at a time, showing each one's
 * name and bio text ids, a page counter and only that bio's image. Activation binds the GUI
 * objects and records the bio count, a location change returns to the first bio, and the left and
 * right buttons step with wraparound.
 */
using System;
using UnityEngine;
using DeepThought;

public class ScreenControllerCoolBio : ScreenController 
{
	[Serializable]
	public class BioData
	{		
		public string _nameStringId;
		public string _bioStringId;
		public GUIEd_Object _bioImage_Ed;
		
		internal GUIObject _bioImage;
	}
		
	public GUIEd_Object _nameText_Ed;
	public GUIEd_Object _bioText_Ed;
	public GUIEd_Object _pageText_Ed;
	public BioData[] _bioData;
	
	private int  _currentBio;
	private int  _numBios;
	
	
	private GUIObject _nameText;
	private GUIObject _bioText;
	private GUIObject _pageText;
	
	protected override void OnInitialiseInherited()
	{
		
	}
	
	protected override void OnScreenActivatedInherited()
	{
		FindGuiObjects();
		// The count is read at activation, so the stepping and wrap logic use the array length as
		// it stood then.
		_numBios = _bioData.Length;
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
		SetGuiElements();
	}
	
	protected override void OnLocationChangeInherited(string[] info)
	{
		_currentBio = 0;
		LookUpInitialData();
		SetGuiElements();
	}
	
	/// <summary>
	/// Stepping left from the first of 4 bios wraps to index 3, and stepping right from index 3
	/// wraps to 0.
	/// </summary>
	private void OnLeftPressed()
	{
		_currentBio--;
		if(_currentBio < 0)
		{
			_currentBio = _numBios - 1; 
		}
		SetGuiElements();
	}
	
	private void OnRightPressed()
	{
		_currentBio++;
		if(_currentBio >= _numBios)
		{
			_currentBio = 0;
		}
		SetGuiElements();
	}
	
	private void LookUpInitialData()
	{
	}
	
	private void SetGuiElements()
	{
		// A null entry at the current index leaves the previous text and image showing.
		if(_bioData[_currentBio] == null) 
		{ 
			return; 
		}
		
		if(_nameText != null)
		{
			_nameText.guiText = _bioData[_currentBio]._nameStringId;
		}
		if(_bioText != null)
		{
			_bioText.guiText = _bioData[_currentBio]._bioStringId;
		}
		if(_pageText != null)
		{	
			// The page counter is one-based, so index 1 of 5 reads 2/5.
			_pageText.guiText = (_currentBio + 1).ToString() + "/" + _numBios;
		}
		
		// Every bound image is hidden first, so only the current bio's image ends up visible.
		for(int i = 0; i < _numBios; ++i)
		{
			if(_bioData[i] == null)
			{
				continue;	
			}
			if(_bioData[i]._bioImage == null)
			{	
				continue;	
			}
			
			_bioData[i]._bioImage.visible = false;
		}
		
		if(_bioData[_currentBio] != null && _bioData[_currentBio]._bioImage != null)
		{
			_bioData[_currentBio]._bioImage.visible = true; 
		}
	}
	
	
	private void FindGuiObjects()
	{
		if(_nameText == null)
		{
			FindSingleGuiObject(ref _nameText_Ed, ref _nameText);
		}
		if(_bioText == null)
		{
			FindSingleGuiObject(ref _bioText_Ed, ref _bioText);
		}
		if(_pageText == null)
		{
			FindSingleGuiObject(ref _pageText_Ed, ref _pageText);
		}
		
		foreach(ScreenControllerCoolBio.BioData bio in _bioData)
		{
			if(bio == null)
			{
				continue;
			}
			if(bio._bioImage == null)
			{
				FindSingleGuiObject(ref bio._bioImage_Ed, ref bio._bioImage);
			}
		}
	}
}

/*
 * Shows the achievement list three rows at a time, rebuilding the list from the achievements
 * facade whenever the location changes and scrolling with wraparound. Each change follows the same
 * path: the top index moves, LookUpData copies the completion state, text ids and category image
 * of three achievements into the bars, and SetGuiElements pushes those into the bound GUI objects.
 * The bars' GUI objects are bound from their inspector slots when the screen activates, and a
 * refresh from the base class repaints them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

            
public class ScreenControllerAchievements : ScreenController 
{
	/// <summary>
	/// Serialized in the inspector; bars 0, 1 and 2 show the top, middle and bottom rows.
	/// </summary>
	public ScreenController.AchievementBar[] _bars = new AchievementBar[_cNumBars];
	
	private const int _cNumBars = 3;
	private int  _currentIndex;
	private int  _numAchievementsCompleted;
	
	private int[] _lookUpIndexes = new int[_cNumBars];
	
	private List<Achievement> _allAchievements;
	
	
	/// <summary>
	/// The setter wraps both ways: with 5 achievements, setting -1 gives 4 and setting 5 gives 0.
	/// </summary>
	private int _pIndexTop
	{
		get
		{
			return _currentIndex;
		}
		
		set
		{
			_currentIndex = value;
			if(_currentIndex < 0)
			{
				_currentIndex = _allAchievements.Count - 1;
			}
			if(_currentIndex  > _allAchievements.Count - 1)
			{
				_currentIndex = 0;
			}
		}
	}
	
	/// <summary>
	/// One past the top with the same wrap, so a top of 4 out of 5 puts the middle at 0 and the
	/// bottom at 1.
	/// </summary>
	private int _pIndexMiddle
	{
		get
		{
			int newIndex = _pIndexTop + 1;
			
			if(newIndex < 0)
			{
				newIndex = _allAchievements.Count - 1;
			}
			if(newIndex  > _allAchievements.Count - 1)
			{
				newIndex = 0;
			}
			
			return newIndex;
		}
	}
	
	private int _pIndexBottom
	{
		get
		{
			int newIndex = _pIndexMiddle + 1;
			
			if(newIndex < 0)
			{
				newIndex = _allAchievements.Count - 1;
			}
			if(newIndex  > _allAchievements.Count - 1)
			{
				newIndex = 0;
			}
			
			return newIndex;
		}
	}

	protected override void OnInitialiseInherited()
	{
	}
	
	protected override void OnScreenActivatedInherited()
	{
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
		SetGuiElements();
	}
	
	protected override void OnLocationChangeInherited(string[] info)
	{
		// The global flag makes the loaded stat data transfer happen only once, on the first
		// location change that has game data.
		if (_gameData != null && !GlobalInGameData._hasLoadedAchis)
		{
			GlobalInGameData._hasLoadedAchis = true;
			_gameData.TransferLoadedStatData();
		}
		
		if(AchievementsFacade.GetInstance() == null)
		{
			return;
		}
		_numAchievementsCompleted = 0;
		
		if(_allAchievements == null)
		{
			_allAchievements = new List<Achievement>();
		}
		else
		{
			_allAchievements.Clear();
		}

		// List order follows the lookup dictionary's value enumeration, and the completed count is
		// tallied in the same pass.
		foreach(Achievement achievement in AchievementsFacade.GetInstance().AchievementLookup.Values)
		{
			_allAchievements.Add(achievement);	
			if(achievement.HasCompleted)
			{
				_numAchievementsCompleted++;
			}		
		}

		// Customer requested we lazily place the valid valut achievements up the top
		reOrderValutAchievements();
		
		// Resetting to the first entry puts the reordered vault achievements in view.
		_currentIndex = 0;
		LookUpData();
		SetGuiElements();
	}
	
	private void OnUpPressed()
	{
		_pIndexTop--;			
		LookUpData();
		SetGuiElements();
	}
	
	private void OnDownPressed()
	{
		_pIndexTop++;
		LookUpData();
		SetGuiElements();
	}
	
	private void LookUpData()
	{
		_lookUpIndexes[0] = _pIndexTop;
		_lookUpIndexes[1] = _pIndexMiddle;
		_lookUpIndexes[2] = _pIndexBottom;
		
		for(int i = 0; i < _cNumBars; ++i)
		{
			// Bars left null in the inspector are skipped and receive no data.
			if(_bars[i] != null && _allAchievements[_lookUpIndexes[i]] != null)
			{
				_bars[i]._unlocked = _allAchievements[_lookUpIndexes[i]].HasCompleted;
				_bars[i]._nameId = _allAchievements[_lookUpIndexes[i]].NameId;
				_bars[i]._descId = _allAchievements[_lookUpIndexes[i]].DescId;
				_bars[i]._imageType = GetAchiCatagoryImageType(_allAchievements[_lookUpIndexes[i]].Category);
				// A completed achievement tagged vault swaps its description id for DescId1, while
				// locked ones keep the normal description.
				if (_allAchievements[_lookUpIndexes[i]].Tags.Contains("vault") && _bars[i]._unlocked)
				{
					// display pin number for valut achievements
					_bars[i]._descId = _allAchievements[_lookUpIndexes[i]].DescId1;
				}	

			}
		}
	}
	
	/// <summary>
	/// Only one category image per bar stays active, picked by the image type that
	/// GetAchiCatagoryImageType derived.
	/// </summary>
	private void SetGuiElements()
	{
		foreach(ScreenController.AchievementBar bar in _bars)
		{
			if(bar == null)
			{
				continue;	
			}
			
			if(bar._descText != null)
			{
				bar._descText.guiText = bar._descId;
			}
			if(bar._nameText != null)
			{
				bar._nameText.guiText = bar._nameId;
			}
			
			if(bar._lockedIcon != null)
			{
				bar._lockedIcon.active = !bar._unlocked;
			}
			if(bar._tickedIcon != null)
			{
				bar._tickedIcon.active = bar._unlocked;
			}
			
			if(bar._chi != null)
			{
				bar._chi.active = (bar._imageType == ScreenController.IMAGE_TYPES.CHI);
			}
			if(bar._flag != null)
			{
				bar._flag.active = (bar._imageType == ScreenController.IMAGE_TYPES.FLAG);
			}
			if(bar._head != null)
			{
				bar._head.active = (bar._imageType == ScreenController.IMAGE_TYPES.HEAD);			
			}
			if(bar._parts != null)
			{
				bar._parts.active = (bar._imageType == ScreenController.IMAGE_TYPES.PARTS);			
			}
			if(bar._stud != null)
			{
				bar._stud.active = (bar._imageType == ScreenController.IMAGE_TYPES.STUD);			
			}
			if(bar._timer != null)
			{
				bar._timer.active = (bar._imageType == ScreenController.IMAGE_TYPES.TIMER);			
			}
		}
	}
	
	
	/// <summary>
	/// Binding is done only for slots that are still unbound, so repeated activations leave
	/// existing bindings alone.
	/// </summary>
	private void FindGuiObjects()
	{
		foreach(ScreenController.AchievementBar bar in _bars)
		{
			if(bar == null)
			{
				continue;	
			}
			
			if(bar._nameText == null)
			{
				FindSingleGuiObject(ref bar._nameText_Ed, ref bar._nameText);
			}
			if(bar._descText == null)
			{
				FindSingleGuiObject(ref bar._descText_Ed, ref bar._descText);
			}
			if(bar._lockedIcon == null)
			{
				FindSingleGuiObject(ref bar._lockedIcon_Ed, ref bar._lockedIcon);	
			}
			if(bar._tickedIcon == null)
			{
				FindSingleGuiObject(ref bar._tickedIcon_Ed, ref bar._tickedIcon);
			}
			if(bar._chi == null)
			{
				FindSingleGuiObject(ref bar._chi_Ed, ref bar._chi);
			}
			if(bar._flag == null)
			{
				FindSingleGuiObject(ref bar._flag_Ed, ref bar._flag);
			}
			if(bar._head == null)
			{
				FindSingleGuiObject(ref bar._head_Ed, ref bar._head);
			}
			if(bar._parts == null)
			{
				FindSingleGuiObject(ref bar._parts_Ed, ref bar._parts);
			}
			if(bar._stud == null)
			{
				FindSingleGuiObject(ref bar._stud_Ed, ref bar._stud);
			}
			if(bar._timer == null)
			{
				FindSingleGuiObject(ref bar._timer_Ed, ref bar._timer);
			}
		}
	}

	/// <summary>
	/// Moves each completed vault achievement to the front: Insert shifts the item from i to i+1,
	/// which RemoveAt then drops, and later items keep their indexes. Later matches end up ahead of
	/// earlier ones, so [A, V1, B, V2] becomes [V1, A, B, V2] and then [V2, V1, A, B].
	/// </summary>
	private void reOrderValutAchievements()
	{
		for (int i = 0; i < _allAchievements.Count; i++)
		{
			if (_allAchievements[i].HasCompleted && _allAchievements[i].Tags.Contains("vault"))
			{
				_allAchievements.Insert(0, _allAchievements[i]);
				_allAchievements.RemoveAt(i+1);
			}
		}
	}
}

/*
 * Builds one row per default-category achievement under its parent screen dock and keeps those
 * rows in step with achievement notifications. On the initialise message it clones a loader
 * template under the dock for each achievement, names the row by the achievement key and stacks it
 * vertically. For achievements tagged showSubRequirements it also merges in a hidden group of
 * sub-achievement labels. It then registers for notifications, and the completion and update
 * callbacks find the row by that key and rewrite its progress text, its completed icon and its
 * sub-requirement marks.
 */
using System.Collections.Generic;
using DeepThought;

public class AchievementUI : Neuron, IAchievementNotificationTarget
{
	private GUIScreenDock _dock;
	private GUILoader _template;

	public AchievementUI(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
	}

	// Message Interface
	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		// Call the base message to handle the common messages
		base.onMessage(messageItem, resultItem);

		string type = messageItem.getName();

		switch (type)
		{
		case Neuron.INITIALISE_STRING:
			Initialise();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Completions restored from a save go through the same path as live ones, so the row looks
	/// identical either way.
	/// </summary>
	public void OnAchievementCompleteFromSave(string achievementName)
	{
		OnAchievementComplete(achievementName);
	}
	
	public void OnAchievementUpdateFromSave(string achievementName)
	{
	}

	public void OnAchievementComplete(string achievementName)
	{
		Achievement completedAchi = null;
		if (AchievementsFacade.GetInstance() != null)
		{
			completedAchi = AchievementsFacade.GetInstance().GetAchievementByKey(achievementName);
		}
		if (completedAchi == null)
		{
			return;
		}
		// The row is found by the achievement key that Initialise gave it with setName.
		Neuron entry = _dock.getChild(completedAchi.Key);
		entry.getChild("CompletedIcon").getChild("image").Text = "Textures/Achievements/achiunlocked";

		// Progress is taken as a fraction and shown as a rounded percentage: 0.456 becomes 46 and
		// the label reads 46%.
		float progress = UnityEngine.Mathf.Round(completedAchi.Progress * 100);
		entry.getChild("AchievementProgress").getChild("textid").Text = progress + "%";

		if (completedAchi.HasTag("showSubRequirements"))
		{
			refeshSubRequirement(entry, completedAchi);
		}
	}

	public void OnAchievementUpdate(string achievementName)
	{
		Achievement updatedAchi = null;
		if (AchievementsFacade.GetInstance() != null)
        {
			updatedAchi = AchievementsFacade.GetInstance().GetAchievementByKey(achievementName);
		}
		if (updatedAchi == null)
		{
			return;
		}
		Neuron entry = _dock.getChild(updatedAchi.Key);
		float progress = UnityEngine.Mathf.Round(updatedAchi.Progress * 100);
		entry.getChild("AchievementProgress").getChild("textid").Text = progress + "%";
				
		if (updatedAchi.HasTag("showSubRequirements"))
		{
			refeshSubRequirement(entry, updatedAchi);
		}
	}

	/// <summary>
	/// Only completed requirements that resolve to an achievement node are marked, and each label
	/// created as key[ ] is rewritten to key[X].
	/// </summary>
	private void refeshSubRequirement(Neuron guiObj, Achievement achi)
	{
		foreach (AchievementRequirement requirement in achi.Requirements)
		{
			if (requirement.HasCompleted)
			{
				Neuron component = getRoot().getNeuron(requirement.Location);
				if (component.getType() == "achievement")
				{
					AchievementNode subAchievementNode = (AchievementNode)component;
					string partName = subAchievementNode.AchievementReference.Key;
					guiObj.getChild(partName).getChild("textid").Text = partName + "[X]";
				}
			}
		}
	}

	private void Initialise()
	{
		_dock = getParent() as GUIScreenDock;
		_template = _dock.getChild("AchievementLoader") as GUILoader;
		
		UnityEngine.Debug.Log("Initialising " + _dock.getName());

		List<Achievement> achievements = new List<Achievement>();
		if (AchievementsFacade.GetInstance() != null)
		{
			achievements = AchievementsFacade.GetInstance().GetAchievementsByCategory("default");
		}
		if (achievements.Count == 0)
		{
			return;
		}

		for (int i = 0; i < achievements.Count; i++)
		{
			_template.LoadUnder(_dock);
			// The row is read from the template's Root right after LoadUnder. Each row is offset
			// down by i times its height plus 2, so with a height of 40 the third row (i = 2) sits
			// at 84.
			GUIObject newAchievement = _template.Root as GUIObject;
			newAchievement.setName(achievements[i].Key);
			
			// Refesh label in _template
			newAchievement.getChild("AchievementName").getChild("textid").Text = achievements[i].Key;
			
			// Load up position offset of new row
			newAchievement.getChild("bounds").getChild("yoffset").Number = i * (newAchievement.getChild("bounds").getChild("height").Number + 2);

			// Load up sub App achievememts
			if (achievements[i].HasTag("showSubRequirements"))
			{
				string subUIString = "<uiobj name=\"Subs\" zdepth=\"15.0\" active=\"false\">" +
										"<anchor name=\"anchor\" left=\"true\" top=\"true\" right=\"false\" bottom=\"false\" anchorModeH=\"center\" anchorModeV=\"center\"/>"+
										"<rect name=\"bounds\" xoffset=\"0\" yoffset=\"10\" width=\"502\" height=\"32\"/>";
				// Sub-achievement labels sit side by side at x offsets 10, 210, 410 and so on,
				// growing by 200 for each one.
				float appIconXoffset = 0;
				foreach (AchievementRequirement requirement in achievements[i].Requirements)
				{
					Neuron component = getRoot().getNeuron(requirement.Location);
					if (component.getType() == "achievement")
					{
						AchievementNode subAchievementNode = (AchievementNode)component;
						string partName = subAchievementNode.AchievementReference.Key;
						subUIString += "<uiobj name=\""+partName+"\" zdepth=\"15.0\" textid=\""+partName+"[ ]\" textfont=\"Arial_32\" textalign=\"left\" textanchor=\"top\" textscale=\"1\">"+
										"<anchor name=\"anchor\" left=\"true\" top=\"true\" right=\"false\" bottom=\"false\" anchorModeH=\"center\" anchorModeV=\"center\"/>"+
										"<rect name=\"bounds\" xoffset=\""+(10 + appIconXoffset)+"\" yoffset=\"30\" width=\"502\" height=\"32\"/>"+
										"</uiobj>";
						appIconXoffset += 200;
					}
				}
				subUIString += "</uiobj>";

				newAchievement.merge(subUIString);
			}

		}
		
		if (AchievementsFacade.GetInstance() != null)
		{
			// Registration comes after the rows exist so the callbacks can find them; with no
			// achievements, the early return skips it.
			AchievementsFacade.GetInstance().RegisterNotificationObject(this);
		}
	}
}

/*
 * One achievement in one category, built by AchievementsFacade from its definition. Its status is
 * ValueNode (an AchievementNode, true once complete; completion is kept). Re-evaluating updates the
 * requirements, then applies the master rule: DEFAULT needs every requirement, a comparison rule
 * compares the number met with MasterRuleValue. Listeners are told once on completion, and on a
 * change in the number of requirements met before that.
 */
using System;
using System.Collections.Generic;
using DeepThought;

public class Achievement
{
	private Neuron _definition;
	private List<string> _tags = new List<string>();
	private List<AchievementRequirement> _requirements = new List<AchievementRequirement>();
	private int _numMet = 0;
	private bool _completeNotified = false;

	public Achievement(Neuron definition)
	{
		_definition = definition;
	}

	public string Key
	{
		get { return _definition.getName(); }
	}

	public string Name
	{
		get { return _definition.getName(); }
	}

	public string Category { get; set; }
	public string NameId { get; set; }
	public string DescId { get; set; }
	public string DescId1 { get; set; }

	public List<string> Tags
	{
		get { return _tags; }
	}

	public Neuron ValueNode { get; set; }
	public AchievementRequirement.ERequirementRule MasterRequirementRule { get; set; }
	public float MasterRuleValue { get; set; }

	public bool HasCompleted
	{
		get { return ValueNode != null && ValueNode.Boolean; }
	}

	// The fraction of requirements met, 1 once complete.
	public float Progress
	{
		get { return HasCompleted ? 1 : (_requirements.Count == 0 ? 0 : (float)NumMet() / _requirements.Count); }
	}

	public List<AchievementRequirement> Requirements
	{
		get { return _requirements; }
	}

	public bool HasTag(string tag)
	{
		return _tags.Contains(tag);
	}

	public AchievementRequirement GetRequirement(string name)
	{
		foreach (AchievementRequirement requirement in _requirements)
		{
			if (requirement.RequirementNeuronReference.getName() == name)
			{
				return requirement;
			}
		}
		return null;
	}

	public void SetRequirements(List<AchievementRequirement> requirements)
	{
		_requirements = requirements;
	}

	// Definitions carry no rewards.
	public void SetupRewards()
	{
	}

	public void ReEvaluateRequirements(bool fromSave)
	{
		if (_completeNotified)
		{
			return;
		}

		foreach (AchievementRequirement requirement in _requirements)
		{
			requirement.ReEvaluate();
		}

		int numMet = NumMet();
		bool progressed = numMet != _numMet;
		_numMet = numMet;

		bool rulePassed = (MasterRequirementRule == AchievementRequirement.ERequirementRule.DEFAULT)
			? numMet == _requirements.Count
			: AchievementRequirement.Passes(MasterRequirementRule, numMet, MasterRuleValue);

		if (!HasCompleted && !rulePassed)
		{
			if (progressed)
			{
				AchievementsFacade.GetInstance().NotifyObjectsOfAchievement(this, false, fromSave);
			}
			return;
		}

		if (!HasCompleted)
		{
			ValueNode.Boolean = true;
			if (AchievementsFacade.UsesTimestamps)
			{
				ValueNode.getChild("completedTimestamp", true).Text = DateTime.Now.ToBinary().ToString();
			}
		}
		_completeNotified = true;
		AchievementsFacade.GetInstance().NotifyObjectsOfAchievement(this, true, fromSave);
	}

	private int NumMet()
	{
		int numMet = 0;
		foreach (AchievementRequirement requirement in _requirements)
		{
			if (requirement.HasCompleted)
			{
				numMet++;
			}
		}
		return numMet;
	}
}

/*
 * One requirement of an achievement. Its status lives in its RequirementNode (true once met, and
 * it stays met). Evaluating reads the node at Location, a path from the root: DEFAULT is met when
 * that node's value is true (for an achievement node, when that achievement is complete);
 * EQUAL, GREATER_EQUAL and LESS_EQUAL compare its number with RuleValue; IGNORE is never
 * evaluated, so only saved data or the game sets it. The same comparisons serve as an
 * achievement's master rule over the number of requirements met.
 */
using System;
using System.Globalization;
using DeepThought;

public class AchievementRequirement
{
	public enum ERequirementRule
	{
		INVALID,
		DEFAULT,
		IGNORE,
		EQUAL,
		GREATER_EQUAL,
		LESS_EQUAL,
	}

	private RequirementNode _node;

	public AchievementRequirement(RequirementNode node)
	{
		_node = node;
	}

	public static ERequirementRule StringToRule(string rule)
	{
		foreach (ERequirementRule value in Enum.GetValues(typeof(ERequirementRule)))
		{
			if (value.ToString() == rule)
			{
				return value;
			}
		}
		return ERequirementRule.INVALID;
	}

	// Whether the value passes a comparison rule against the rule value.
	public static bool Passes(ERequirementRule rule, float value, float ruleValue)
	{
		switch (rule)
		{
		case ERequirementRule.EQUAL:
			return value == ruleValue;
		case ERequirementRule.GREATER_EQUAL:
			return value >= ruleValue;
		case ERequirementRule.LESS_EQUAL:
			return value <= ruleValue;
		}
		return false;
	}

	public string Location { get; set; }
	public ERequirementRule Rule { get; set; }
	public string RuleValue { get; set; }

	public bool HasCompleted
	{
		get { return _node.Boolean; }
	}

	public Neuron RequirementNeuronReference
	{
		get { return _node; }
	}

	// Marks the requirement met when the node at its location passes its rule.
	public void ReEvaluate()
	{
		if (HasCompleted || Rule == ERequirementRule.IGNORE)
		{
			return;
		}

		Neuron location = _node.getRoot().tryGetNeuron(Location);
		if (location == null)
		{
			UnityEngine.Debug.LogWarning("AchievementRequirement::ReEvaluate - location not found: " + Location);
			return;
		}

		float ruleValue;
		float.TryParse(RuleValue, NumberStyles.Float, CultureInfo.InvariantCulture, out ruleValue);
		if (Rule == ERequirementRule.DEFAULT ? location.Boolean : Passes(Rule, location.Number, ruleValue))
		{
			_node.Boolean = true;
		}
	}
}

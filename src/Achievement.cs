// SKELETON: to be written for real by the data owner.
using System.Collections.Generic;
using DeepThought;

public class Achievement
{
	public Achievement(Neuron definition) { }
	public string Key { get { throw new System.NotImplementedException(); } }
	public string Name { get { throw new System.NotImplementedException(); } }
	public string Category { get; set; }
	public string NameId { get; set; }
	public string DescId { get; set; }
	public string DescId1 { get; set; }
	public List<string> Tags { get { throw new System.NotImplementedException(); } }
	public Neuron ValueNode { get; set; }
	public AchievementRequirement.ERequirementRule MasterRequirementRule { get; set; }
	public float MasterRuleValue { get; set; }
	public bool HasCompleted { get { throw new System.NotImplementedException(); } }
	public float Progress { get { throw new System.NotImplementedException(); } }
	public List<AchievementRequirement> Requirements { get { throw new System.NotImplementedException(); } }
	public bool HasTag(string tag) { throw new System.NotImplementedException(); }
	public AchievementRequirement GetRequirement(string name) { throw new System.NotImplementedException(); }
	public void SetRequirements(List<AchievementRequirement> requirements) { throw new System.NotImplementedException(); }
	public void SetupRewards() { throw new System.NotImplementedException(); }
	public void ReEvaluateRequirements(bool fromSave) { throw new System.NotImplementedException(); }
}

// SKELETON: to be written for real by the data owner.
using DeepThought;

public class AchievementRequirement
{
	public enum ERequirementRule { INVALID, DEFAULT, IGNORE }
	public AchievementRequirement(RequirementNode node) { }
	public static ERequirementRule StringToRule(string rule) { throw new System.NotImplementedException(); }
	public string Location { get; set; }
	public ERequirementRule Rule { get; set; }
	public string RuleValue { get; set; }
	public bool HasCompleted { get { throw new System.NotImplementedException(); } }
	public Neuron RequirementNeuronReference { get { throw new System.NotImplementedException(); } }
}

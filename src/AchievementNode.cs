// SKELETON: to be written for real by the data owner.
using DeepThought;

public class AchievementNode : Neuron
{
	public AchievementNode(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }
	public Achievement AchievementReference { get; set; }
}

/*
 * The node (factory type "achievement") holding one achievement's status for a player: its value
 * is true once the achievement is complete, its children are the requirements' nodes. It refers
 * back to the Achievement it belongs to, so a requirement located at it can read that achievement.
 */
using DeepThought;

public class AchievementNode : Neuron
{
	public AchievementNode(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
	}

	public Achievement AchievementReference { get; set; }
}

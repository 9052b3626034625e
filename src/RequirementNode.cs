/*
 * The node (factory type "requirement") of one achievement requirement: in the definitions it
 * holds the requirement's value with location and rule children; under a player's achievement
 * its value is true once the requirement is met.
 */
using DeepThought;

public class RequirementNode : NeuronEx
{
	public RequirementNode(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
	}
}

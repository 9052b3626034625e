// SKELETON: to be written for real by the data owner.
using DeepThought;

public class RequirementNode : NeuronEx
{
	public RequirementNode(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }
}

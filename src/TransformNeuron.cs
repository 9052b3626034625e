/*
 * Node type registered as "transform": a position, rotation and scale held as children.
 */
using DeepThought;

public class TransformNeuron : Neuron
{
    public TransformNeuron(Neuron parent, CreationParameters parameters)
        : base(parent, parameters)
    {
    }
}

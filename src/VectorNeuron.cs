/*
 * Node type registered as "vector4": a vector held as its x, y, z and w children.
 */
using DeepThought;

public class VectorNeuron : Neuron
{
    public VectorNeuron(Neuron parent, CreationParameters parameters)
        : base(parent, parameters)
    {
    }
}

/*
 * Node type registered as "Timeline"; it holds its steps as ordinary children.
 */
namespace DeepThought
{
    public class TimelineNeuron : Neuron
    {
        public TimelineNeuron(Neuron parent, CreationParameters parameters)
            : base(parent, parameters)
        {
        }
    }
}

/*
 * Codes of the changes that onChange(int type, Neuron neuron) reports.
 */
namespace DeepThought
{
    public enum ChangeType
    {
        NEURON_CREATED,
        NEURON_DELETED,
        NEURON_TYPE_CHANGED,
        NEURON_TEXT_CHANGED,
        NEURON_NUMBER_CHANGED,
        NEURON_BOOLEAN_CHANGED,
        NEURON_NEURON_CHANGED
    }
}

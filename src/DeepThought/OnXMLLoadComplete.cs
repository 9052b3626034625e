/*
 * Callback of XMLLoaderBehaviour.LoadXML: the node handed in with the request and the loaded text.
 */
using DeepThought;

public delegate void OnXMLLoadComplete(Neuron parameter, string xml);

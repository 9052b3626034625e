/*
 * Sends a service call named by callMethod, with settings taken from the configuration that
 * LEGOIDFacade chooses for the callback neuron. The config child named callMethod supplies the
 * query text, and a successful response is wrapped in a node named after the method and sent as a
 * message to the callback.
 */
using UnityEngine;

using DeepThought;


public class ConfiguredRequest : AStateServiceRequest
{
    private Neuron _callbackItem;
    private Neuron _callNode;
    private string _callMethod;


    public ConfiguredRequest(Neuron callbackItem, string callMethod, params string[] args)
    {
        _callMethod = callMethod;
        Debug.LogWarning("ConfiguredRequest: " + _callMethod);

        Debug.Log("Trying to get config from : " + callbackItem.getPath() + ", " + callbackItem.serialize());

        LUFConfig config = Facades<LEGOIDFacade>.Instance.GetConfigFromNeuron(callbackItem);


        //Choose how to request
        _callNode = config.tryGetChild(_callMethod);

        // When the config has no node for this method, the request is never created.
        if(_callNode == null)
        {
            Debug.LogError("Config does not contain callNode '" + _callMethod + "'");
            return;
        }

        //Create query string for request
        string queryString = _callNode.Text;

        if (args != null)
        {
            foreach (string arg in args)
            {
                // Each argument is appended after a slash; for example, call node text getstate
                // with arguments 4 and 2 gives getstate/4/2.
                queryString += "/" + arg;
            }
        }

        _callbackItem = callbackItem;

        base.create(config, queryString, null, string.Empty, _callNode);
    }


    protected override void ResponseSuccess(Neuron eData)
    {
        Debug.Log(_callMethod + ".ResponseSuccess: " + eData.serialize());
        base.ResponseSuccess(eData);

        Neuron wrapper = Neuron.generate("<node name=\"" + _callMethod + "\"/>");
        wrapper.merge(eData);

        _callbackItem.message(wrapper);
    }
    protected override void ResponseFailure(Neuron eData)
    {
        Debug.LogError(_callMethod + ".ResponseFailure" + eData.serialize());
        base.ResponseFailure(eData);
    }
}

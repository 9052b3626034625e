/*
 * Stand-in for the account service's client library (GamesEnvironment): the request base class that
 * ConfiguredRequest derives, the sign-in check, state save and state load requests, the config node
 * (LUFConfig), the listener delegate and the sign-in enum. A request's query is its config call
 * node's text followed by "/" and each argument. execute() has the servers' stand-in (StateServer)
 * answer it at once from the local store, wraps the reply in StateServiceEventData and routes it: a
 * call the servers do not serve to ResponseFailure, a "not signed in" error reply to the
 * not-signed-in listener when one is set, any other reply to ResponseSuccess (the success listener;
 * for the sign-in check, the signed-in listener).
 */
using DeepThought;

using GamesEnvironment;

namespace GamesEnvironment.Components.Actions { }
namespace GamesEnvironment.Components.ActionAdapters { }

public delegate void StateServiceListener(Neuron eData);

public enum ESignedIn { PENDING, SIGNED_IN, NOT_SIGNED_IN }

/// <summary>
/// One set of service calls: a child per call whose text is its query path, and an optional
/// response child naming the reply format.
/// </summary>
public class LUFConfig : Neuron
{
	public LUFConfig(Neuron parent, CreationParameters parameters)
		: base(parent, parameters)
	{
	}
}

public abstract class AStateServiceRequest
{
	// The servers' error reply when nobody is signed in.
	private const string NOT_SIGNED_IN = "User is not signed in";

	private LUFConfig _config;
	private string _queryString;
	private string _text = string.Empty;

	private StateServiceListener _onSuccess;
	private StateServiceListener _onFail;
	private StateServiceListener _onSignedIn;
	private StateServiceListener _onNotSignedIn;

	/// <summary>
	/// The stand-in keeps no replies: every request reaches the store, so there is nothing to clear.
	/// </summary>
	public static void clearCache()
	{
	}

	/// <summary>
	/// form: the web form of a posted call, unused (callers pass null; text is the posted body).
	/// </summary>
	protected void create(LUFConfig config, string queryString, object form, string text, Neuron callNode)
	{
		_config = config;
		_queryString = queryString;
		_text = text ?? string.Empty;
	}

	/// <summary>
	/// Builds the query from the config's call node named callMethod and the arguments.
	/// </summary>
	protected void createCall(LUFConfig config, string callMethod, string text, params int[] args)
	{
		Neuron callNode = config.tryGetChild(callMethod);
		if (callNode == null)
		{
			UnityEngine.Debug.LogError("Config does not contain callNode '" + callMethod + "'");
			return;
		}
		string queryString = callNode.Text;
		foreach (int arg in args)
		{
			queryString += "/" + arg;
		}
		create(config, queryString, null, text, callNode);
	}

	public void setListeners(StateServiceListener onSuccess, StateServiceListener onFail, StateServiceListener onSignedIn, StateServiceListener onNotSignedIn)
	{
		_onSuccess = onSuccess;
		_onFail = onFail;
		_onSignedIn = onSignedIn;
		_onNotSignedIn = onNotSignedIn;
	}

	public void execute()
	{
		if (_queryString == null)
		{
			ResponseFailure(new StateServiceEventData(_config, "Request has no call", string.Empty));
			return;
		}

		string errorText;
		string reply = StateServer.Answer(_queryString, _text, out errorText);
		StateServiceEventData eData = new StateServiceEventData(_config, errorText, reply);

		if (errorText.Length > 0)
		{
			ResponseFailure(eData);
		}
		else if (eData.ErrorText == NOT_SIGNED_IN && _onNotSignedIn != null)
		{
			_onNotSignedIn(eData);
		}
		else
		{
			ResponseSuccess(eData);
		}
	}

	protected virtual void ResponseSuccess(Neuron eData)
	{
		Call(_onSuccess, eData);
	}

	protected virtual void ResponseFailure(Neuron eData)
	{
		Call(_onFail, eData);
	}

	protected void CallSignedIn(Neuron eData)
	{
		Call(_onSignedIn, eData);
	}

	private static void Call(StateServiceListener listener, Neuron eData)
	{
		if (listener != null)
		{
			listener(eData);
		}
	}
}

/// <summary>
/// The sign-in check: its reply goes to the signed-in listener.
/// </summary>
public class IsUserSignedIn : AStateServiceRequest
{
	public IsUserSignedIn(LUFConfig config)
	{
		createCall(config, "isUserSignedIn", string.Empty);
	}

	protected override void ResponseSuccess(Neuron eData)
	{
		CallSignedIn(eData);
	}
}

/// <summary>
/// Stores the state xml for the signed-in user, stage and difficulty.
/// </summary>
public class SaveState : AStateServiceRequest
{
	public SaveState(LUFConfig config, string xml, int stageId, int diffId)
	{
		createCall(config, "saveState", xml, stageId, diffId);
	}
}

/// <summary>
/// Reads back the state stored for the signed-in user, stage and difficulty.
/// </summary>
public class GetState : AStateServiceRequest
{
	public GetState(LUFConfig config, int stageId, int diffId)
	{
		createCall(config, "getState", string.Empty, stageId, diffId);
	}
}

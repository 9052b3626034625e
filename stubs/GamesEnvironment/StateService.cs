// SKELETON: to be written for real by the online owner.
using DeepThought;

namespace GamesEnvironment.Components.Actions { }
namespace GamesEnvironment.Components.ActionAdapters { }

public delegate void StateServiceListener(Neuron eData);

public enum ESignedIn { PENDING, SIGNED_IN, NOT_SIGNED_IN }

public class LUFConfig : Neuron
{
	public LUFConfig(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }
}

public abstract class AStateServiceRequest
{
	public static void clearCache() { throw new System.NotImplementedException(); }
	protected void create(LUFConfig config, string queryString, object unused, string text, Neuron callNode) { throw new System.NotImplementedException(); }
	public void setListeners(StateServiceListener onSuccess, StateServiceListener onFail, StateServiceListener onSignedIn, StateServiceListener onNotSignedIn) { throw new System.NotImplementedException(); }
	public void execute() { throw new System.NotImplementedException(); }
	protected virtual void ResponseSuccess(Neuron eData) { }
	protected virtual void ResponseFailure(Neuron eData) { }
}

public class IsUserSignedIn : AStateServiceRequest
{
	public IsUserSignedIn(LUFConfig config) { }
}

public class SaveState : AStateServiceRequest
{
	public SaveState(LUFConfig config, string xml, int stageId, int diffId) { }
}

public class GetState : AStateServiceRequest
{
	public GetState(LUFConfig config, int stageId, int diffId) { }
}

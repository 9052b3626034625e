// SKELETON: to be written for real by the data owner.
using DeepThought;

public class SaveDataFacade : Neuron
{
	public static string TITLE_SAVE_KEY;
	public SaveDataFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) { Facades<SaveDataFacade>.Register(this); }
	public static void StaticInitialise() { NeuronFactoryStore.add<SaveDataFacade>("SaveDataFacade"); }
	public static string GetLocalSaveData(string key, string name) { throw new System.NotImplementedException(); }
	public static void SetLocalSaveData(string key, string name, string data) { throw new System.NotImplementedException(); }
	public void Save(string saveTarget) { throw new System.NotImplementedException(); }
	public void LoadAll() { throw new System.NotImplementedException(); }
	public void SyncAll(Neuron savedata) { throw new System.NotImplementedException(); }
	public string SerializeForServer() { throw new System.NotImplementedException(); }
}

/*
 * Save data facade: saves parts of the game data's gameDataSaved node locally and loads them back.
 * Each save target names its nodes (paths under gameDataSaved, comma-separated) in the "targets"
 * child (root.xml); Save(target) stores those nodes as XML in PlayerPrefs under the title save key.
 * LoadAll reads every target into this facade's own gameDataSaved child, which GameDataFacade
 * hands out as the node to merge, and sets the saved values onto the game data. An online save
 * (SerializeForServer out, SyncAll in) is the game data's gameDataSaved node as XML; while the
 * player is signed in, every Save also saves it online.
 */
using DeepThought;
using UnityEngine;

public class SaveDataFacade : Neuron
{
	public static string TITLE_SAVE_KEY;

	private const string TARGETS_NAME = "targets";

	public SaveDataFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<SaveDataFacade>.Register(this);
	}

	public static void StaticInitialise()
	{
		NeuronFactoryStore.add<SaveDataFacade>("SaveDataFacade");
	}

	public static string GetLocalSaveData(string key, string name)
	{
		return PlayerPrefs.GetString(TITLE_SAVE_KEY + "/" + key + "/" + name, string.Empty);
	}

	public static void SetLocalSaveData(string key, string name, string data)
	{
		PlayerPrefs.SetString(TITLE_SAVE_KEY + "/" + key + "/" + name, data);
		PlayerPrefs.Save();
	}

	public void Save(string saveTarget)
	{
		SaveLocally(saveTarget);

		// Signed in, the save goes online too; the account facade takes the reply.
		LEGOIDFacade account = Facades<LEGOIDFacade>.Instance;
		if (account != null && account.isSignedIn)
		{
			account.SaveState(this, Facades<ChimaUserAccountFacade>.Instance);
		}
	}

	private void SaveLocally(string saveTarget)
	{
		Neuron paths = getChild(TARGETS_NAME).tryGetChild(saveTarget);
		Neuron gameDataSaved = GameDataSaved();
		if (paths == null || gameDataSaved == null)
		{
			Debug.LogWarning("SaveDataFacade::Save - cannot save target: " + saveTarget);
			return;
		}

		Neuron saved = generate("<node name=\"" + GameDataFacade._cNodeName_Saved + "\"/>");
		foreach (string path in paths.Text.Split(','))
		{
			Neuron node = gameDataSaved.tryGetNeuron(path);
			if (node == null)
			{
				Debug.LogWarning("SaveDataFacade::Save - no game data at " + path + " for target: " + saveTarget);
				continue;
			}
			int slash = path.LastIndexOf('/');
			(slash < 0 ? saved : saved.getChild(path.Substring(0, slash), true)).add(node.serialize());
		}
		SetLocalSaveData(getName(), saveTarget, saved.serialize());
	}

	public void LoadAll()
	{
		Debug.Log("SaveDataFacade::LoadAll()");
		Neuron saved = NewSaveNode();
		foreach (Neuron target in getChild(TARGETS_NAME))
		{
			string data = GetLocalSaveData(getName(), target.getName());
			if (data.Length > 0)
			{
				saved.merge(data);
			}
		}
		MergeIntoGameData();
	}

	// Takes an online save (savedata holding a gameDataSaved node) into the game data and saves every target locally;
	// the online save already holds it.
	public void SyncAll(Neuron savedata)
	{
		Neuron online = savedata.tryGetChild(GameDataFacade._cNodeName_Saved);
		if (online == null)
		{
			Debug.Log("SaveDataFacade::SyncAll - the online save holds no game data");
			return;
		}
		NewSaveNode().merge(online);
		MergeIntoGameData();
		foreach (Neuron target in getChild(TARGETS_NAME))
		{
			SaveLocally(target.getName());
		}
	}

	public string SerializeForServer()
	{
		Neuron gameDataSaved = GameDataSaved();
		return gameDataSaved == null ? string.Empty : gameDataSaved.serialize();
	}

	private static Neuron GameDataSaved()
	{
		GameDataFacade gameData = Facades<GameDataFacade>.Instance;
		return gameData == null ? null : gameData.tryGetChild(GameDataFacade._cNodeName_Saved);
	}

	private Neuron NewSaveNode()
	{
		Neuron old = tryGetChild(GameDataFacade._cNodeName_Saved);
		if (old != null)
		{
			old.kill();
		}
		return addChild(GameDataFacade._cNodeName_Saved);
	}

	// Merge keeps the values the game data holds, so the saved values are then set one by one.
	private void MergeIntoGameData()
	{
		Neuron saved;
		GameDataFacade gameData = Facades<GameDataFacade>.Instance;
		if (gameData == null || !gameData.GetSaveNodeToMerge(out saved))
		{
			return;
		}
		Neuron gameDataSaved = GameDataSaved();
		gameDataSaved.merge(saved);
		SetValues(saved, gameDataSaved);
	}

	private static void SetValues(Neuron saved, Neuron target)
	{
		if (saved.Value != null)
		{
			target.Value.copyWithType(saved.Value);
		}
		foreach (Neuron child in saved)
		{
			SetValues(child, target.getChild(child.getName()));
		}
	}
}

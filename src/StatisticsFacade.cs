/*
 * Statistics facade: named counters per category for the current player, held as nodes under
 * currentPlayer/<category>/<stat> (the stats are listed in root.xml), so achievement requirements
 * can point at them. A change re-evaluates the achievements. The game data keeps the saved
 * values: GameDataFacade.TransferLoadedStatData fills the statistics in after a load, and Save
 * copies them back into the game data and saves them there.
 */
using DeepThought;
using UnityEngine;

public class StatisticsFacade : Neuron
{
	public const string CURRENT_PLAYER_NAME = "currentPlayer";

	public StatisticsFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<StatisticsFacade>.Register(this);
	}

	public void modifyStat(string category, string stat, float amount)
	{
		Statistic statistic = getStatisticForCurrentPlayer(category, stat);
		if (statistic == null)
		{
			Debug.LogWarning("StatisticsFacade::modifyStat - unknown statistic: " + category + "/" + stat);
			return;
		}
		statistic.Node.Number += amount;
		ReEvaluateAchievements(false);
	}

	public void Save()
	{
		GameDataFacade gameData = Facades<GameDataFacade>.Instance;
		if (gameData != null)
		{
			gameData.TransferSavedStatData();
			gameData.Save("statistics");
		}
	}

	public Statistic getStatisticForCurrentPlayer(string category, string stat)
	{
		Neuron node = tryGetNeuron(CURRENT_PLAYER_NAME + "/" + category + "/" + stat);
		return node == null ? null : new Statistic(node);
	}

	internal static void ReEvaluateAchievements(bool fromSave)
	{
		if (AchievementsFacade.IsInitialised)
		{
			AchievementsFacade.GetInstance().ReEvaluateAll(fromSave);
		}
	}
}

/// <summary>
/// One statistic's value. Setting it restores a value (as after a load), so the achievements it
/// completes are reported as restored from save.
/// </summary>
public class Statistic
{
	public string name;

	internal Neuron Node { get; private set; }

	internal Statistic(Neuron node)
	{
		Node = node;
		name = node.getName();
	}

	public float StatValue
	{
		get { return Node.Number; }
	}

	public void setStat(float value)
	{
		Node.Number = value;
		StatisticsFacade.ReEvaluateAchievements(true);
	}
}

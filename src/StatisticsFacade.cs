// SKELETON: to be written for real by the data owner.
using DeepThought;

public class StatisticsFacade : Neuron
{
	public StatisticsFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }
	public void modifyStat(string category, string stat, float amount) { throw new System.NotImplementedException(); }
	public void Save() { throw new System.NotImplementedException(); }
	public Statistic getStatisticForCurrentPlayer(string category, string stat) { throw new System.NotImplementedException(); }
}

public class Statistic
{
	public string name;
	public float StatValue { get { throw new System.NotImplementedException(); } }
	public void setStat(float value) { throw new System.NotImplementedException(); }
}

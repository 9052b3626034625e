// SKELETON: to be written for real by the data owner.
public class TrackingFacade
{
	public static void StaticInitialise() { Facades<TrackingFacade>.Register(new TrackingFacade()); }
	public void LogMetric(string metric) { }
	public void LogCustomMetric(string metric) { }
	public void setMetricData(string key, string value) { }
}

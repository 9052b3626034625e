/*
 * Tracking facade: the metrics server is outside the game, so each metric is logged with Debug.Log,
 * a custom metric together with the data set for it since the last custom metric. StaticInitialise
 * creates and registers the one instance, since callers use Facades<TrackingFacade>.Instance
 * without a check.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrackingFacade
{
	private List<string> _metricData = new List<string>();

	public static void StaticInitialise()
	{
		Facades<TrackingFacade>.Register(new TrackingFacade());
	}

	public void LogMetric(string metric)
	{
		Debug.Log("TrackingFacade::LogMetric - " + metric);
	}

	public void LogCustomMetric(string metric)
	{
		Debug.Log("TrackingFacade::LogCustomMetric - " + metric + (_metricData.Count > 0 ? " {" + string.Join(", ", _metricData.ToArray()) + "}" : string.Empty));
		_metricData.Clear();
	}

	public void setMetricData(string key, string value)
	{
		_metricData.Add(key + "=" + value);
	}
}

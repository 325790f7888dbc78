// Stands in for the game-analytics service's design events: records and prints each event, sends nothing.
using System.Collections.Generic;

public static class GA
{
	public static class API
	{
		public static class Design
		{
			public static readonly List<string> events = new List<string>();

			public static void NewEvent(string eventName)
			{
				events.Add(eventName);
				UnityEngine.Debug.Log("analytics: " + eventName);
			}
		}
	}
}

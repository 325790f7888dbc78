// Stands in for the game-analytics service's design events: prints each event, sends nothing.

public static class GA
{
	public static class API
	{
		public static class Design
		{
			public static void NewEvent(string eventName)
			{
				UnityEngine.Debug.Log("analytics: " + eventName);
			}
		}
	}
}

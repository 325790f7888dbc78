using UnityEngine;

namespace BrireTix.FluvioInternal
{
	/// <summary>
	/// The library's log, tagged so that its lines can be told apart.
	/// </summary>
	internal static class FluvioDebug
	{
		public static void Log(string message)
		{
			Debug.Log("Fluvio: " + message);
		}
	}
}

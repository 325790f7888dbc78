/*
 * Times one named section at a time with a single shared Stopwatch and can log its start and
 * elapsed time. Every method that times does nothing unless _enableDiagnostics is set.
 * BeginStopwatch must come before EndStopwatch. StopwatchName gives the last section begun and
 * StopwatchTime the last one ended.
 */
namespace BrireTix.FluvioInternal
{
	using UnityEngine;
	using System.Diagnostics;

	internal static class FluidProfiler
	{

		internal static bool _enableDiagnostics = false;
		private static Stopwatch _stopwatch;
		private static string _stopwatchName;
		private static double _stopwatchTime;

		public static void BeginStopwatch(string name, bool log)
		{
			if (!_enableDiagnostics) return;

			_stopwatchName = name;
			if (log) FluvioDebug.Log(string.Format("Stopwatch: {0} - START", name));

			if (_stopwatch == null)
			{
				_stopwatch = Stopwatch.StartNew();
			}
			else
			{
				// Reset then Start zeroes the elapsed time, so the one instance is reused for each
				// section.
				_stopwatch.Reset();
				_stopwatch.Start();
			}
		}

		public static void EndStopwatch(bool log)
		{
			if (!_enableDiagnostics) return;

			_stopwatch.Stop();
			// Keeps the result so StopwatchTime can still read it after the stopwatch is
			// restarted.
			_stopwatchTime = _stopwatch.Elapsed.TotalMilliseconds;

			if (log) FluvioDebug.Log(string.Format("Stopwatch: {0} - Elapsed time: {1} ms", _stopwatchName, _stopwatchTime));
		}

		public static string StopwatchName()
		{
			return _stopwatchName;
		}

		public static double StopwatchTime()
		{
			return _stopwatchTime;
		}
	}
}

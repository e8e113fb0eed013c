using System.Runtime.InteropServices;
using System.Threading;
using System.ComponentModel;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	[ComVisible(false)]
	public class Timer
	{
		[ DllImport("Kernel32.dll")]
		private static extern bool QueryPerformanceCounter(
			out long lpPerformanceCount);

		[ DllImport("Kernel32.dll")]
		private static extern bool QueryPerformanceFrequency(
			out long lpFrequency);

		private long startTime, stopTime;
		private long freq;

		// Constructor
		public Timer()
		{
			startTime = 0;
			stopTime  = 0;

			// The frequency is read once and reused, and it stays fixed while the system runs.
			// Throws if there is no high-resolution counter.
			if (QueryPerformanceFrequency(out freq) == false)
			{
                // high-performance counter not supported
				throw new Win32Exception();
			}
		}
		// Start the timer
		public void Start()
		{
			// lets do the waiting threads there work
			Thread.Sleep(0);

			QueryPerformanceCounter(out startTime);
		}
	
		// Stop the timer
		public void Stop()
		{
            QueryPerformanceCounter(out stopTime);
		}
	
		// Returns the duration of the timer (in seconds)
		public double Duration
		{
			get
			{
				// Counts are divided by ticks per second. For example, 5,000,000 counts at a
				// frequency of 10,000,000 give 0.5 s. Before Stop is called, the result is based
				// on a stop time of 0.
				return (double)(stopTime - startTime)/freq;
			}
		}
	}
}

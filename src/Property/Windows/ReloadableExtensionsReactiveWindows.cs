/*
 * Dispatcher-based shortcuts starting from a Reloadable: Async wraps the default deferred
 * conveyor, and Throttle builds a reloader prototype and throttles its Go calls.
 */
using System;
using System.Windows.Forms;

namespace Property.Windows
{
	public static class ReloadableExtensionsReactiveWindows
	{
		public static ISequenceConveyor<T> Async<T>(this Reloadable<T> source, bool testMode = false)
		{
			return source.Reactive().Async(testMode);
		}

		public static IReloaderPrototype<T> Throttle<T>(this Reloadable<T> source, TimeSpan dueTime, bool testMode = false)
		{
			return source.Each().Throttle(dueTime, testMode);
		}
	}
}

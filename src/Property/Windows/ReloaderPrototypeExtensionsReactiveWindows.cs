/*
 * Lets only the last Go in a burst reach the base reloader after dueTime of quiet, observed on
 * DispatcherScheduler.Current as read when each reloader is created.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;

namespace Property.Windows
{
	public static class ReloaderPrototypeExtensionsReactiveWindows
	{
		public static IReloaderPrototype<T> Throttle<T>(this IReloaderPrototype<T> source, TimeSpan dueTime, bool testMode = false)
		{
			return (testMode) ? source : source.Filtered(o => o.Throttle(dueTime).ObserveOn(DispatcherScheduler.Current));
		}
	}
}

/*
 * Dispatcher-based conveyor helpers: Async subscribes on a new thread so the getter runs off the
 * calling thread, then observes elements on DispatcherScheduler.Current as read when each reloader
 * builds its sequence; Throttle goes through a reloader prototype.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;

namespace Property.Windows
{
	public static class SequenceConveyorExtensionsReactiveWindows
	{
		public static ISequenceConveyor<T> Async<T>(this ISequenceConveyor<T> source, bool testMode = false)
		{
			return (testMode) ? source :
				source.Modify(o => o.SubscribeOn(NewThreadScheduler.Default).ObserveOn(DispatcherScheduler.Current));
		}

		public static IReloaderPrototype<T> Throttle<T>(this ISequenceConveyor<T> source, TimeSpan dueTime, bool testMode = false)
		{
			return source.Each().Throttle(dueTime, testMode);
		}
	}
}

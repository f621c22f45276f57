/*
 * Windows Forms scheduling for conveyors: Async subscribes to each created sequence on a new
 * thread, so the getter runs off the UI thread, and delivers its elements through the control's
 * scheduler, with a new ControlScheduler per created sequence; Throttle goes through a reloader
 * prototype.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Windows.Forms;

namespace Property.Windows.Forms
{
	public static class SequenceConveyorExtensionsReactiveWindowsForms
	{
		public static ISequenceConveyor<T> Async<T>(this ISequenceConveyor<T> source, Control control, bool testMode = false)
		{
			return (testMode) ? source :
				source.Modify(o => o.SubscribeOn(NewThreadScheduler.Default).ObserveOn(new ControlScheduler(control)));
		}

		public static IReloaderPrototype<T> Throttle<T>(this ISequenceConveyor<T> source, TimeSpan dueTime, Control control, bool testMode = false)
		{
			return source.Each().Throttle(dueTime, control, testMode);
		}
	}
}

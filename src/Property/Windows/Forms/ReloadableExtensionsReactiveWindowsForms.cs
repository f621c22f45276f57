/*
 * Windows Forms shortcuts starting from a Reloadable: Async wraps the default deferred conveyor so
 * results come back on the control's thread, and Throttle throttles Go calls on a reloader
 * prototype.
 */
using System;
using System.Windows.Forms;

namespace Property.Windows.Forms
{
	public static class ReloadableExtensionsReactiveWindowsForms
	{
		public static ISequenceConveyor<T> Async<T>(this Reloadable<T> source, Control control, bool testMode = false)
		{
			return source.Reactive().Async(control, testMode);
		}

		public static IReloaderPrototype<T> Throttle<T>(this Reloadable<T> source, TimeSpan dueTime, Control control, bool testMode = false)
		{
			return source.Each().Throttle(dueTime, control, testMode);
		}
	}
}

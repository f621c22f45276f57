/*
 * Lets only the last Go in a burst reach the base reloader, once dueTime passes without another
 * Go, delivering it on the control's thread through ControlScheduler; testMode skips this.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Windows.Forms;

namespace Property.Windows.Forms
{
	public static class ReloaderPrototypeExtensionsReactiveWindowsForms
	{
		public static IReloaderPrototype<T> Throttle<T>(this IReloaderPrototype<T> source, TimeSpan dueTime, Control control, bool testMode = false)
		{
			return (testMode) ? source : source.Filtered(o => o.Throttle(dueTime).ObserveOn(new ControlScheduler(control)));
		}
	}
}

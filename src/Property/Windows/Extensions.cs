namespace Property.Windows
{
	using Property.Timers;
	using Property.Workers;
	using System;

	/// <summary>
	/// WPF variants. Both the timeout and the throttle timers here are DispatcherTimer instances,
	/// so their Tick runs on the dispatcher thread that created them.
	/// </summary>
	public static class FunctionWorkerPrototypeExtensionsCallbacksWindows
	{
		/// <summary>
		/// Creates a function worker that is prepared to report timeout when its source worker has not completed within a given time period.
		/// <para>The time period begins when the source worker is started. Timeout is reported immediately if the preceding worker finished too late.</para>
		/// <para>The workers can still burn the CPU if the time limit is reached. Only the callback is invoked as if they were finished.</para>
		/// <para>The <paramref name="testMode"/> parameter is intended for unit testing. The returned function reloader will pretend to be the <paramref name="source"/> instead of the decorator.</para>
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="source"></param>
		/// <param name="dueTime"></param>
		/// <param name="testMode"></param>
		/// <returns></returns>
		public static IFunctionWorkerPrototype<T> Timeout<T>(this IFunctionWorkerPrototype<T> source, TimeSpan dueTime, bool testMode = false)
			=> testMode
				? source
				: new TimeoutFunctionWorkerDecoratorPrototype<T>(source, new DispatcherTimerPrototype(dueTime));

		/// <summary>
		/// Creates a reloader that is prepared to start a source worker reloading execution action after certain due time elapses during which no reload requests are made.
		/// <para>The reloader uses a <see cref="System.Windows.Threading.DispatcherTimer"/>, which throttles events. The execution action is only invoked once, after an <see cref="EventHandler"/> has stopped for the desired amount of time, and not for every event.
		/// The first <see cref="EventHandler"/> is hold until the desired amount of time elapses. This action delays the execution of the decorated reloading action.</para>
		/// <para>The <paramref name="testMode"/> parameter is intended for unit testing. The returned function reloader will pretend to be the <paramref name="source"/> instead of the decorator.</para>
		/// </summary>
		/// <remarks>The decorator can only hold one action at a time, i.e. it must be decorated for each action.
		/// It does not control nor overlook actions that it decorates.</remarks>
		/// <typeparam name="T"></typeparam>
		/// <param name="source"></param>
		/// <param name="dueTime"></param>
		/// <param name="testMode"></param>
		/// <returns></returns>
		public static IReloaderPrototype<T> Delayed<T>(this IFunctionWorkerPrototype<T> source, TimeSpan dueTime, bool testMode = false)
			=> FunctionWorkerPrototypeExtensionsCallbacks.Each<T>(source).Delayed<T>(dueTime, testMode);
	}
}

namespace Property.Windows.Forms
{
	using Property.Timers;
	using Property.Workers;
	using System;

	/// <summary>
	/// Windows Forms variants of the same extensions. They use System.Windows.Forms.Timer, which
	/// needs a message loop on the creating thread for Tick to fire.
	/// </summary>
	public static class FunctionWorkerPrototypeExtensionsCallbacksWindowsForms
	{
		/// <summary>
		/// Creates a function worker that is prepared to report timeout when its source worker has not completed within a given time period.
		/// <para>The time period begins when the source worker is started. Timeout is reported immediately if the preceding worker finished too late.</para>
		/// <para>The workers can still burn the CPU if the time limit is reached. Only the callback is invoked as if they were finished.</para>
		/// <para>The <paramref name="testMode"/> parameter is intended for unit testing. The returned function reloader will pretend to be the <paramref name="source"/> instead of the decorator.</para>
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="source"></param>
		/// <param name="dueTime"></param>
		/// <param name="testMode"></param>
		/// <returns></returns>
		public static IFunctionWorkerPrototype<T> Timeout<T>(this IFunctionWorkerPrototype<T> source, TimeSpan dueTime, bool testMode = false)
			=> testMode
				? source
				: new TimeoutFunctionWorkerDecoratorPrototype<T>(source, new WindowsFormsTimerPrototype(dueTime));

		/// <summary>
		/// Creates a reloader that is prepared to start a source worker reloading execution action after certain due time elapses during which no reload requests are made.
		/// <para>The reloader uses a <see cref="System.Windows.Forms.Timer"/>, which throttles events. The execution action is only invoked once, after an <see cref="EventHandler"/> has stopped for the desired amount of time, and not for every event.
		/// The first <see cref="EventHandler"/> is hold until the desired amount of time elapses. This action delays the execution of the decorated reloading action.</para>
		/// <para>The <paramref name="testMode"/> parameter is intended for unit testing. The returned function reloader will pretend to be the <paramref name="source"/> instead of the decorator.</para>
		/// </summary>
		/// <remarks>The decorator can only hold one action at a time, i.e. it must be decorated for each action.
		/// It does not control nor overlook actions that it decorates.</remarks>
		/// <typeparam name="T"></typeparam>
		/// <param name="source"></param>
		/// <param name="dueTime"></param>
		/// <param name="testMode"></param>
		/// <returns></returns>
		public static IReloaderPrototype<T> Delayed<T>(this IFunctionWorkerPrototype<T> source, TimeSpan dueTime, bool testMode = false)
			=> FunctionWorkerPrototypeExtensionsCallbacks.Each<T>(source).Delayed<T>(dueTime, testMode);
	}
}

namespace Property
{
	using Property.Workers;
	using System;

	/// <summary>
	/// Converts a Reloadable into the base worker prototype that the decorators above wrap.
	/// </summary>
	public static class ReloadableExtensionsCallbacks
	{
		/// <summary>
		/// Converts a reloadable source to a function worker prototype.
		/// <para>For best practice, use it with the other extensions that are placed in this library, and not directly.</para>
		/// <para>The <paramref name="testMode"/> parameter is intended for unit testing. The returned function reloader will not run in the background.</para>
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="source"></param>
		/// <param name="testMode"></param>
		/// <returns></returns>
		public static IFunctionWorkerPrototype<T> Worker<T>(this Reloadable<T> source, bool testMode = false)
		{
			// The source is only null-checked. Its members are not used here, because the function
			// to run is passed in later to Create.
			if (source == null) throw new ArgumentNullException("source");
			// The foreground worker runs the function synchronously on the calling thread and
			// raises completion before RunWorkerAsync returns, which makes results deterministic
			// in tests.
			return testMode
				? new FunctionWorkerPrototype<T>(new ForegroundWorkerPrototype())
				: new FunctionWorkerPrototype<T>(new BackgroundWorkerPrototype());
		}

		/// <summary>
		/// Creates a reloader that runs a background worker on every Go: the same as source.Worker().Each().
		/// </summary>
		public static IReloaderPrototype<T> Each<T>(this Reloadable<T> source)
			=> FunctionWorkerPrototypeExtensionsCallbacks.Each<T>(source.Worker<T>());
	}
}

namespace Property.Windows
{
	using Property.Timers;
	using System;

	/// <summary>
	/// WPF throttling entry point for a Reloadable, built by the same Each path as the
	/// worker-prototype overloads.
	/// </summary>
	public static class ReloadableExtensionsCallbacksWindows
	{
		/// <summary>
		/// Creates a reloader that is prepared to start a source worker reloading execution action after certain due time elapses during which no reload requests are made.
		/// <para>The reloader uses a <see cref="System.Windows.Threading.DispatcherTimer"/>, which throttles events. The execution action is only invoked once, after an <see cref="EventHandler"/> has stopped for the desired amount of time, and not for every event.
		/// The first <see cref="EventHandler"/> is hold until the desired amount of time elapses. This action delays the execution of the decorated reloading action.</para>
		/// <para>The <paramref name="testMode"/> parameter is intended for unit testing. The returned function reloader will pretend to be the <paramref name="source"/> instead of the decorator.</para>
		/// </summary>
		/// <remarks>The decorator can only hold one action at a time, i.e. it must be decorated for each action.
		/// It does not control nor overlook actions that it decorates.</remarks>
		/// <typeparam name="T"></typeparam>
		/// <param name="source"></param>
		/// <param name="dueTime"></param>
		/// <param name="testMode"></param>
		/// <returns></returns>
		public static IReloaderPrototype<T> Delayed<T>(this Reloadable<T> source, TimeSpan dueTime, bool testMode = false)
			=> ReloadableExtensionsCallbacks.Each<T>(source).Delayed<T>(dueTime, testMode);
	}
}

namespace Property.Windows.Forms
{
	using Property.Timers;
	using System;

	/// <summary>
	/// Windows Forms throttling entry point for a Reloadable, built by the same Each path as the
	/// worker-prototype overloads.
	/// </summary>
	public static class ReloadableExtensionsCallbacksWindowsForms
	{
		/// <summary>
		/// Creates a reloader that is prepared to start a source worker reloading execution action after certain due time elapses during which no reload requests are made.
		/// <para>The reloader uses a <see cref="System.Windows.Forms.Timer"/>, which throttles events. The execution action is only invoked once, after an <see cref="EventHandler"/> has stopped for the desired amount of time, and not for every event.
		/// The first <see cref="EventHandler"/> is hold until the desired amount of time elapses. This action delays the execution of the decorated reloading action.</para>
		/// <para>The <paramref name="testMode"/> parameter is intended for unit testing. The returned function reloader will pretend to be the <paramref name="source"/> instead of the decorator.</para>
		/// </summary>
		/// <remarks>The decorator can only hold one action at a time, i.e. it must be decorated for each action.
		/// It does not control nor overlook actions that it decorates.</remarks>
		/// <typeparam name="T"></typeparam>
		/// <param name="source"></param>
		/// <param name="dueTime"></param>
		/// <param name="testMode"></param>
		/// <returns></returns>
		public static IReloaderPrototype<T> Delayed<T>(this Reloadable<T> source, TimeSpan dueTime, bool testMode = false)
			=> ReloadableExtensionsCallbacks.Each<T>(source).Delayed<T>(dueTime, testMode);
	}
}

namespace Property.Windows
{
	using Property.Reloaders;
	using Property.Timers;
	using System;

	/// <summary>
	/// Throttle decorators for any reloader prototype, using a DispatcherTimer.
	/// </summary>
	public static class ReloaderPrototypeExtensionsCallbacksWindows
	{
		/// <summary>
		/// Creates a reloader that is prepared to start the decorated reloading action after a certain due time elapses during which no reload requests are made.
		/// <para>The reloader uses a <see cref="System.Windows.Threading.DispatcherTimer"/>, which throttles events. The decorated action is only invoked once, after an <see cref="EventHandler"/> has stopped for the desired amount of time, and not for every event.
		/// The first <see cref="EventHandler"/> is hold until the desired amount of time elapses. This action delays the execution of the decorated reloading action.</para>
		/// <para>The <paramref name="testMode"/> parameter is intended for unit testing. The returned function reloader will pretend to be the <paramref name="source"/> instead of the decorator.</para>
		/// </summary>
		/// <remarks>The decorator can only hold one action at a time, i.e. it must be decorated for each action.
		/// It does not control nor overlook actions that it decorates.</remarks>
		/// <typeparam name="T"></typeparam>
		/// <param name="source"></param>
		/// <param name="dueTime"></param>
		/// <param name="testMode"></param>
		/// <returns></returns>
		public static IReloaderPrototype<T> Delayed<T>(this IReloaderPrototype<T> source, TimeSpan dueTime, bool testMode = false)
		{
			// In test mode the source is returned undecorated, so Go runs the reload immediately
			// instead of after dueTime.
			if (source == null) throw new ArgumentNullException("source");
			return testMode
				? source
				: new ThrottleReloaderDecoratorPrototype<T>(source, new DispatcherTimerPrototype(dueTime));
		}
	}
}

namespace Property.Windows.Forms
{
	using Property.Reloaders;
	using Property.Timers;
	using System;

	/// <summary>
	/// Throttle decorators for any reloader prototype, using a Windows Forms timer.
	/// </summary>
	public static class ReloaderPrototypeExtensionsCallbacksWindowsForms
	{
		/// <summary>
		/// Creates a reloader that is prepared to start the decorated reloading action after a certain due time elapses during which no reload requests are made.
		/// <para>The reloader uses a <see cref="System.Windows.Forms.Timer"/>, which throttles events. The decorated action is only invoked once, after an <see cref="EventHandler"/> has stopped for the desired amount of time, and not for every event.
		/// The first <see cref="EventHandler"/> is hold until the desired amount of time elapses. This action delays the execution of the decorated reloading action.</para>
		/// <para>The <paramref name="testMode"/> parameter is intended for unit testing. The returned function reloader will pretend to be the <paramref name="source"/> instead of the decorator.</para>
		/// </summary>
		/// <remarks>The decorator can only hold one action at a time, i.e. it must be decorated for each action.
		/// It does not control nor overlook actions that it decorates.</remarks>
		/// <typeparam name="T"></typeparam>
		/// <param name="source"></param>
		/// <param name="dueTime"></param>
		/// <param name="testMode"></param>
		/// <returns></returns>
		public static IReloaderPrototype<T> Delayed<T>(this IReloaderPrototype<T> source, TimeSpan dueTime, bool testMode = false)
		{
			// In test mode the source is returned undecorated, so Go runs the reload immediately
			// instead of after dueTime.
			if (source == null) throw new ArgumentNullException("source");
			return testMode
				? source
				: new ThrottleReloaderDecoratorPrototype<T>(source, new WindowsFormsTimerPrototype(dueTime));
		}
	}
}

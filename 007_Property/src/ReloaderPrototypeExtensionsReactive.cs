using System;
using System.Reactive.Linq;
using Property.Reloaders;

namespace Property
{
	public static class ReloaderPrototypeExtensionsReactive
	{
		public static IReloaderPrototype<T> Filtered<T>(this IReloaderPrototype<T> source,
														Func<IObservable<object>, IObservable<object>> filter,
														bool testMode = false)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			if (filter == null)
				throw new ArgumentNullException("filter");

			// In test mode the filter is skipped entirely, so every Go reaches the base reloader
			// synchronously.
			return (testMode) ? source : new FilterReloaderDecoratorPrototype<T>(source, filter);
		}

		public static IReloaderPrototype<T> Filtered<T, TState>(this IReloaderPrototype<T> source,
																Func<TState, TState> getState,
																Func<IObservable<TState>, IObservable<TState>> filter,
																bool testMode = false)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			if (getState == null)
				throw new ArgumentNullException("getState");
			if (filter == null)
				throw new ArgumentNullException("filter");

			// getState advances a state value on each Go, and the filter works on the sequence of
			// those states; test mode returns the source undecorated.
			return (testMode) ? source : new StateFilterReloaderDecoratorPrototype<T, TState>(source, getState, filter);
		}
	}
}

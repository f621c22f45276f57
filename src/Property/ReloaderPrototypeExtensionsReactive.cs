/*
 * Builds reloader prototypes that decide which Go calls reach an underlying reloader by running
 * the calls through an Rx filter. The plain Filtered overload feeds the filter one placeholder per
 * Go, while the state overload feeds it a value that getState advances on every Go. First, Odd and
 * both Conditional overloads are fixed filters built on these two. With testMode set, no decorator
 * is added and the source comes back unchanged, so every Go passes through.
 */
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

			return (testMode) ? source : new StateFilterReloaderDecoratorPrototype<T, TState>(source, getState, filter);
		}

		public static IReloaderPrototype<T> First<T>(this IReloaderPrototype<T> source)
		{
			// Only the first Go reaches the base reloader.
			return source.Filtered(o => o.Take(1));
		}

		public static IReloaderPrototype<T> Odd<T>(this IReloaderPrototype<T> source)
		{
			// The 1st, 3rd, 5th and so on Go reach the base reloader.
			return source.Filtered(o => o.Where((_, i) => i % 2 == 0));
		}

		public static IReloaderPrototype<T> Conditional<T>(this IReloaderPrototype<T> source, Func<bool> condition)
		{
			// Checked here because the lambda below only captures condition, so a null one would
			// otherwise fail at the first Go instead of now.
			if (condition == null)
				throw new ArgumentNullException("condition");

			// The condition is evaluated on every Go, not when the prototype is built, so it can
			// read values that change between calls.
			return source.Filtered(o => o.Where(_ => condition()));
		}

		/// <summary>
		/// The state tested is the one before getState advances it, starting at default(TState):
		/// with int state and getState s =&gt; s + 1, successive Go calls test 0, 1, 2.
		/// </summary>
		public static IReloaderPrototype<T> Conditional<T, TState>(this IReloaderPrototype<T> source, Func<TState, TState> getState, Func<TState, bool> condition)
		{
			if (condition == null)
				throw new ArgumentNullException("condition");

			// A Go passes when the condition holds for the state that Filtered emits for it.
			return source.Filtered(getState, o => o.Where(condition));
		}
	}
}

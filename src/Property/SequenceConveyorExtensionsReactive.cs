/*
 * Fluent operators over sequence conveyors. Modify wraps a conveyor so that a transformation is
 * applied to every sequence it creates, and Timeout, Catch and Retry are fixed transformations
 * built on it. Each turns a conveyor into a reactive reloader prototype, and the First, Odd,
 * Conditional and Filtered shortcuts then apply the prototype filters to it. With testMode set,
 * Modify returns the source unchanged.
 */
using System;
using System.Reactive.Linq;
using Property.Reloaders;
using Property.Sequences;

namespace Property
{
	public static class SequenceConveyorExtensionsReactive
	{
		public static ISequenceConveyor<T> Modify<T>(this ISequenceConveyor<T> source,
														Func<IObservable<T>, IObservable<T>> modification,
														bool testMode = false)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			if (modification == null)
				throw new ArgumentNullException("modification");

			// Decorators stack, each Modify wrapping the conveyor before it, so the transformation
			// added last runs outermost.
			return (testMode) ? source : new DelegateSequenceConveyorDecorator<T>(source, modification);
		}

		public static ISequenceConveyor<T> Timeout<T>(this ISequenceConveyor<T> source, TimeSpan dueTime, bool testMode = false)
		{
			// Timeout fails the sequence with TimeoutException if the next element, the first
			// included, takes longer than dueTime; a Catch added after it in the chain receives
			// that error.
			return source.Modify(o => o.Timeout(dueTime), testMode);
		}

		public static ISequenceConveyor<T> Catch<T>(this ISequenceConveyor<T> source, Action<Exception> handler, bool testMode = false)
		{
			// Do shows the error to the handler, then Catch swaps the failed sequence for an empty
			// one, so that load delivers no value and no error to the reloader.
			return source.Modify(o => o.Do(obj => { }, ex => handler(ex), () => { }).Catch(Observable.Empty<T>()), testMode);
		}

		public static ISequenceConveyor<T> Retry<T>(this ISequenceConveyor<T> source, int retryCount, bool testMode = false)
		{
			// Retry subscribes again after an error, up to retryCount subscriptions in all; with
			// the default deferred sequence, retryCount 3 runs the getter at most three times
			// before the error passes on.
			return source.Modify(o => o.Retry(retryCount), testMode);
		}

		public static IReloaderPrototype<T> Each<T>(this ISequenceConveyor<T> source)
		{
			if (source == null)
				throw new ArgumentNullException("source");

			// Each adds no filter, so every Go on a reloader from this prototype subscribes again.
			return new ReactiveReloaderPrototype<T>(source);
		}

		public static IReloaderPrototype<T> First<T>(this ISequenceConveyor<T> source)
		{
			return source.Each().First();
		}

		public static IReloaderPrototype<T> Odd<T>(this ISequenceConveyor<T> source)
		{
			return source.Each().Odd();
		}

		public static IReloaderPrototype<T> Conditional<T>(this ISequenceConveyor<T> source, Func<bool> condition)
		{
			return source.Each().Conditional(condition);
		}

		public static IReloaderPrototype<T> Conditional<T, TState>(this ISequenceConveyor<T> source, Func<TState, TState> getState, Func<TState, bool> condition)
		{
			return source.Each().Conditional(getState, condition);
		}

		public static IReloaderPrototype<T> Filtered<T>(this ISequenceConveyor<T> source, Func<IObservable<object>, IObservable<object>> filter, bool testMode = false)
		{
			return source.Each().Filtered(filter, testMode);
		}

		public static IReloaderPrototype<T> Filtered<T, TState>(this ISequenceConveyor<T> source, Func<TState, TState> getState, Func<IObservable<TState>, IObservable<TState>> filter, bool testMode = false)
		{
			return source.Each().Filtered(getState, filter, testMode);
		}
	}
}

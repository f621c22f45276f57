/*
 * Entry points that start from a Reloadable and yield either a sequence conveyor or a filtered
 * reloader prototype, handing the real work to the conveyor and prototype extensions.
 */
using System;
using System.Reactive.Linq;
using Property.Sequences;

namespace Property
{
	public static class ReloadableExtensionsReactive
	{
		/// <summary>
		/// The source is only null-checked; the conveyor is built from getSequence alone, which
		/// receives the value getter later, when the conveyor's Create is called for a reloader.
		/// </summary>
		public static ISequenceConveyor<T> Reactive<T>(this Reloadable<T> source, Func<Func<T>, IObservable<T>> getSequence)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			if (getSequence == null)
				throw new ArgumentNullException("getSequence");

			return new SourceSequenceConveyor<T>(getSequence);
		}

		public static ISequenceConveyor<T> Reactive<T>(this Reloadable<T> source)
		{
			// Defer postpones the getter call to subscription time, so each subscription, and so
			// each Go on a reloader, calls the getter anew and emits that one value, then
			// completes.
			return source.Reactive(o => Observable.Defer(() => Observable.Return(o())));
		}

		public static IReloaderPrototype<T> Filtered<T>(this Reloadable<T> source, Func<IObservable<object>, IObservable<object>> filter, bool testMode = false)
		{
			return source.Each().Filtered(filter, testMode);
		}

		public static IReloaderPrototype<T> Filtered<T, TState>(this Reloadable<T> source, Func<TState, TState> getState, Func<IObservable<TState>, IObservable<TState>> filter, bool testMode = false)
		{
			return source.Each().Filtered(getState, filter, testMode);
		}
	}
}

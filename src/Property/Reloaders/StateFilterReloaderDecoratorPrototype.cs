/*
 * Decorator prototype whose reloaders pass a state value per Go through an Rx filter and call Go
 * on the base reloader for each value the filter emits. Each reloader keeps its own state,
 * starting at default(TState) and advanced by the getter on every Go, so the filter can decide
 * from a counter or any other accumulated value. Every Create gets fresh state, a new subject and
 * a new subscription.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Property.Reloaders
{
	public class StateFilterReloaderDecoratorPrototype<T, TState> : ReloaderDecoratorPrototype<T>
	{
		private readonly Func<TState, TState> _GetFilterState;
		private readonly Func<IObservable<TState>, IObservable<TState>> _Filter;

		public StateFilterReloaderDecoratorPrototype(IReloaderPrototype<T> compositionBasePrototype,
													Func<TState, TState> getFilterState,
													Func<IObservable<TState>, IObservable<TState>> filter)
				: base(compositionBasePrototype)
		{
			_GetFilterState = getFilterState;
			_Filter = filter;
		}

		public override IReloader Create(Func<T> getValue, Action<T> applyValue, Action<bool> applyStatus)
		{
			return new DecoratorInstance(_CompositionBasePrototype, getValue, applyValue, applyStatus, _GetFilterState, _Filter);
		}

		private class DecoratorInstance : ReloaderDecorator<T>
		{
			private readonly ISubject<TState> _InputRhythm;
			private readonly IDisposable _ActionSubscription;
			private readonly Func<TState, TState> _GetFilterState;
			/// <summary>
			/// Starts at default(TState) and is written only in Go.
			/// </summary>
			private TState FilterState;

			public DecoratorInstance(IReloaderPrototype<T> compositionBasePrototype,
										Func<T> getValue,
										Action<T> applyValue,
										Action<bool> applyStatus,
										Func<TState, TState> getFilterState,
										Func<IObservable<TState>, IObservable<TState>> filter)
					: base(compositionBasePrototype, getValue, applyValue, applyStatus)
			{
				if (getFilterState == null)
					throw new ArgumentNullException("getFilterState");
				if (filter == null)
					throw new ArgumentNullException("filter");

				_GetFilterState = getFilterState;
				_InputRhythm = new Subject<TState>();
				// The emitted state values are ignored here; each element that gets through the
				// filter means exactly one Go on the base.
				_ActionSubscription = filter(_InputRhythm).Subscribe(_ => _CompositionBase.Go());
			}

			public override void Go()
			{
				// The value emitted is the state from before this call: with int state and
				// getState s => s + 1, three Go calls emit 0, 1, 2 and leave FilterState at 3.
				var curFilterState = FilterState;
				FilterState = _GetFilterState(FilterState);
				_InputRhythm.OnNext(curFilterState);
			}

			public override void Dispose()
			{
				// Unsubscribing first keeps delayed filter output from reaching the base after
				// base.Dispose has run.
				_ActionSubscription.Dispose();
				base.Dispose();
			}
		}
	}
}

/*
 * Decorator prototype whose reloaders route each Go through an Rx filter before anything reaches
 * the decorated reloader. Each Create builds a new instance with its own subject and subscription,
 * so filter state such as a Take count belongs to one reloader and is not shared by others from
 * the same prototype. Go pushes a null placeholder into the subject, and every element the filter
 * lets out calls Go on _CompositionBase.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Property.Reloaders
{
	public class FilterReloaderDecoratorPrototype<T> : ReloaderDecoratorPrototype<T>
	{
		private readonly Func<IObservable<object>, IObservable<object>> _Filter;

		public FilterReloaderDecoratorPrototype(IReloaderPrototype<T> compositionBasePrototype,
												Func<IObservable<object>, IObservable<object>> filter)
				: base(compositionBasePrototype)
		{
			_Filter = filter;
		}

		public override IReloader Create(Func<T> getValue, Action<T> applyValue, Action<bool> applyStatus)
		{
			return new DecoratorInstance(_CompositionBasePrototype, getValue, applyValue, applyStatus, _Filter);
		}

		private class DecoratorInstance : ReloaderDecorator<T>
		{
			/// <summary>
			/// Carries one null per Go; only how many elements arrive, and when, matters to the
			/// filter.
			/// </summary>
			private readonly ISubject<object> _InputRhythm;
			private readonly IDisposable _ActionSubscription;

			public DecoratorInstance(IReloaderPrototype<T> compositionBasePrototype,
										Func<T> getValue,
										Action<T> applyValue,
										Action<bool> applyStatus,
										Func<IObservable<object>, IObservable<object>> filter)
					: base(compositionBasePrototype, getValue, applyValue, applyStatus)
			{
				if (filter == null)
					throw new ArgumentNullException("filter");

				_InputRhythm = new Subject<object>();
				// The filter is applied once, here, and its subscription lives until Dispose; once
				// the filter completes, as Take(1) does after one element, later Go calls reach
				// nothing.
				_ActionSubscription = filter(_InputRhythm).Subscribe(_ => _CompositionBase.Go());
			}

			public override void Go()
			{
				_InputRhythm.OnNext(null);
			}

			public override void Dispose()
			{
				// Unsubscribing before base.Dispose stops delayed filter output, such as a pending
				// Throttle element, from calling Go on the base afterwards.
				_ActionSubscription.Dispose();
				base.Dispose();
			}
		}
	}
}

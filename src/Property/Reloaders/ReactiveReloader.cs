/*
 * Reloader that loads values by subscribing to a sequence built once, in the constructor, from the
 * conveyor and the value getter. Each Go cancels any earlier subscription, reports status true,
 * and subscribes again; each element then reports status false and applies its value.
 */
using System;

namespace Property.Reloaders
{
	public class ReactiveReloader<T> : OutReloader<T>
	{
		private readonly IObservable<T> _GetValueSequence;
		private IDisposable LoadingProcessState;

		public ReactiveReloader(ISequenceConveyor<T> sequenceConveyor, Func<T> getValue, Action<T> applyValue, Action<bool> applyStatus)
					: base(applyValue, applyStatus)
		{
			if (sequenceConveyor == null)
				throw new ArgumentNullException("sequenceConveyor");

			_GetValueSequence = sequenceConveyor.Create(getValue);
			// SourceSequenceConveyor yields a null sequence for a null getter, so that case is
			// rejected here at construction instead of at the first Go.
			if (_GetValueSequence == null)
				throw new NotSupportedException(StringsReactive.CANT_OBTAIN_SEQUENCE);
		}

		public override void Go()
		{
			// Dropping the previous subscription discards a load still in flight, so only the
			// latest Go can apply values.
			if (LoadingProcessState != null)
				LoadingProcessState.Dispose();

			_ApplyStatus(true);

			// Status returns to false only when an element arrives; completion or an error on its
			// own does not change it.
			LoadingProcessState = _GetValueSequence.Subscribe(cur =>
																{
																	_ApplyStatus(false);
																	_ApplyValue(cur);
																});
		}

		public override void Dispose()
		{
			if (LoadingProcessState != null)
				LoadingProcessState.Dispose();
		}
	}
}

/*
 * Prototype that keeps a sequence conveyor and, on each Create, builds a separate reactive
 * reloader bound to the given getter and callbacks; the nested instance type adds nothing to
 * ReactiveReloader.
 */
using System;

namespace Property.Reloaders
{
	public class ReactiveReloaderPrototype<T> : ReloaderPrototype<T>
	{
		private readonly ISequenceConveyor<T> _SequenceConveyor;

		public ReactiveReloaderPrototype(ISequenceConveyor<T> sequenceConveyor)
		{
			// No null check here; a null conveyor shows up only at Create, when the
			// ReactiveReloader constructor throws ArgumentNullException.
			_SequenceConveyor = sequenceConveyor;
		}

		public override IReloader Create(Func<T> getValue, Action<T> applyValue, Action<bool> applyStatus)
		{
			return new ReloaderInstance(_SequenceConveyor, getValue, applyValue, applyStatus);
		}

		private class ReloaderInstance : ReactiveReloader<T>
		{
			public ReloaderInstance(ISequenceConveyor<T> sequenceConveyor, Func<T> getValue, Action<T> applyValue, Action<bool> applyStatus)
					: base(sequenceConveyor, getValue, applyValue, applyStatus)
			{
			}
		}
	}
}

/*
 * Defines the conveyor: an object that, given a value getter, builds an observable producing
 * values. SourceSequenceConveyor holds a delegate that builds the sequence, and
 * DelegateSequenceConveyorDecorator transforms whatever sequence its inner conveyor builds.
 * ReactiveReloader calls Create once per reloader and resubscribes to the result on each Go.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;

namespace Property
{
	public interface ISequenceConveyor<T>
	{
		IObservable<T> Create(Func<T> getValue);
	}
}

namespace Property.Sequences
{
	public abstract class SequenceConveyor<T> : ISequenceConveyor<T>
	{
		public abstract IObservable<T> Create(Func<T> getValue);
	}

	public class SourceSequenceConveyor<T> : SequenceConveyor<T>
	{
		private readonly Func<Func<T>, IObservable<T>> _GetSequence;

		public SourceSequenceConveyor(Func<Func<T>, IObservable<T>> getSequence)
		{
			if (getSequence == null)
				throw new ArgumentNullException("getSequence");

			// A null getter yields a null sequence without calling getSequence; ReactiveReloader
			// reports that as NotSupportedException.
			_GetSequence = (o => (o == null) ? null : getSequence(o));
		}

		public override IObservable<T> Create(Func<T> getValue)
		{
			return _GetSequence(getValue);
		}
	}

	public abstract class SequenceConveyorDecorator<T> : SequenceConveyor<T>
	{
		/// <summary>
		/// Set once in the constructor and never null afterwards.
		/// </summary>
		protected readonly ISequenceConveyor<T> _CompositionBaseConveyor;

		protected SequenceConveyorDecorator(ISequenceConveyor<T> compositionBaseConveyor)
		{
			if (compositionBaseConveyor == null)
				throw new ArgumentNullException("compositionBaseConveyor");

			_CompositionBaseConveyor = compositionBaseConveyor;
		}
	}

	public class DelegateSequenceConveyorDecorator<T> : SequenceConveyorDecorator<T>
	{
		private readonly Func<IObservable<T>, IObservable<T>> _Modification;

		public DelegateSequenceConveyorDecorator(ISequenceConveyor<T> compositionBaseConveyor, Func<IObservable<T>, IObservable<T>> modification)
				: base(compositionBaseConveyor)
		{
			if (modification == null)
				throw new ArgumentNullException("modification");

			_Modification = modification;
		}

		public override IObservable<T> Create(Func<T> getValue)
		{
			// The inner conveyor builds its sequence first and the modification wraps the result,
			// so in a chain the earliest conveyor ends up innermost.
			return _Modification(_CompositionBaseConveyor.Create(getValue));
		}
	}
}

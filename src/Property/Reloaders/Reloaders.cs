namespace Property.Reloaders
{
	using System;

	public abstract class ReloaderPrototype<T> : IReloaderPrototype<T>
	{
		public abstract IReloader Create(Func<T> getValue, Action<T> applyValue, Action<bool> applyStatus);
	}
}

namespace Property.Reloaders
{
	public abstract class ReloaderDecoratorPrototype<T> : ReloaderPrototype<T>
	{
		protected readonly IReloaderPrototype<T> _CompositionBasePrototype;

		protected ReloaderDecoratorPrototype(IReloaderPrototype<T> compositionBasePrototype) => _CompositionBasePrototype = compositionBasePrototype;
	}
}

namespace Property.Reloaders
{
	using System;

	/// <summary>
	/// Base for reloader decorators. It creates the inner reloader from the base prototype with the
	/// same three functions, so a subclass decides whether and when the inner Go runs.
	/// </summary>
	public abstract class ReloaderDecorator<T> : IReloader
	{
		protected readonly IReloader _CompositionBase;

		protected ReloaderDecorator(IReloaderPrototype<T> compositionBasePrototype, Func<T> getValue, Action<T> applyValue, Action<bool> applyStatus)
		{
			if (compositionBasePrototype == null) throw new ArgumentNullException("compositionBasePrototype");
			_CompositionBase = compositionBasePrototype.Create(getValue, applyValue, applyStatus);
		}

		public abstract void Go();

		public virtual void Dispose() => _CompositionBase.Dispose();
	}
}

namespace Property.Reloaders
{
	using System;

	/// <summary>
	/// Base for the reloaders that deliver results: the value to applyValue, the busy status to
	/// applyStatus.
	/// </summary>
	public abstract class OutReloader<T> : IReloader
	{
		protected readonly Action<T> _ApplyValue;
		protected readonly Action<bool> _ApplyStatus;

		protected OutReloader(Action<T> applyValue, Action<bool> applyStatus)
		{
			if (applyValue == null) throw new ArgumentNullException("applyValue");
			if (applyStatus == null) throw new ArgumentNullException("applyStatus");
			_ApplyValue = applyValue;
			_ApplyStatus = applyStatus;
		}

		public abstract void Go();

		public virtual void Dispose() { }
	}
}

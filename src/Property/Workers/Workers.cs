/*
 * Builds the worker chain behind reloaders. FunctionWorker wraps a plain background or foreground
 * worker and runs getValue in its DoWork. The retry, catch and timeout decorators each create an
 * inner worker from a prototype, subscribe to its completion and decide what to pass on. Worker
 * supplies the DoWork and RunWorkerCompleted events they all raise. Every Create builds a fresh
 * chain, innermost first, because each decorator's constructor creates its base from the prototype
 * it was given. Disposing an outer worker unsubscribes from and disposes the inner one in turn.
 */
namespace Property.Workers
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;

	public class BackgroundWorkerPrototype : IWorkerPrototype
	{
		public IWorker Create() => new WorkerInstance();

		class WorkerInstance : BackgroundWorker, IWorker
		{
			public WorkerInstance() : base() { }

			bool IWorker.IsBusy => base.IsBusy;
			event DoWorkEventHandler IWorker.DoWork { add { base.DoWork += value; } remove { base.DoWork -= value; } }
			event RunWorkerCompletedEventHandler IWorker.RunWorkerCompleted { add { base.RunWorkerCompleted += value; } remove { base.RunWorkerCompleted -= value; } }
			/// <summary>
			/// BackgroundWorker throws InvalidOperationException when started while busy;
			/// FunctionWorker checks IsBusy and replaces the instance before calling this.
			/// </summary>
			void IWorker.RunWorkerAsync() => base.RunWorkerAsync();
		}
	}
}

namespace Property.Workers
{
	using System;
	using System.ComponentModel;
	using System.Threading;

	/// <summary>
	/// Subclasses decide how RunWorkerAsync runs and report through OnDoWork and
	/// OnRunWorkerCompleted.
	/// </summary>
	public abstract class Worker : IDisposable
	{
		public abstract bool IsBusy { get; }
		public abstract void RunWorkerAsync();

		DoWorkEventHandler _DoWork;
		public event DoWorkEventHandler DoWork
		{
			// Adds without a lock: the combined delegate is stored only if the field still holds
			// the value it was built from; otherwise the field is reread and the step repeats, so
			// concurrent subscribers are not lost.
			add
			{
				DoWorkEventHandler current = _DoWork;
				DoWorkEventHandler original;
				do
				{
					original = current;
					DoWorkEventHandler result = (DoWorkEventHandler)Delegate.Combine(original, value);
					current = Interlocked.CompareExchange(ref _DoWork, result, original);
				} while (!ReferenceEquals(current, original));
			}
			remove
			{
				DoWorkEventHandler current = _DoWork;
				DoWorkEventHandler original;
				do
				{
					original = current;
					// Delegate.Remove returns the list unchanged when the handler is not in it, so
					// removing twice is harmless.
					DoWorkEventHandler result = (DoWorkEventHandler)Delegate.Remove(original, value);
					current = Interlocked.CompareExchange(ref _DoWork, result, original);
				} while (!ReferenceEquals(current, original));
			}
		}
		protected virtual void OnDoWork(DoWorkEventArgs e)
		{
			// The field is read once, so a handler removed on another thread mid-call cannot cause
			// a null reference here.
			_DoWork?.Invoke(this, e);
		}

		RunWorkerCompletedEventHandler _RunWorkerCompleted;
		public event RunWorkerCompletedEventHandler RunWorkerCompleted
		{
			add
			{
				RunWorkerCompletedEventHandler current = _RunWorkerCompleted;
				RunWorkerCompletedEventHandler original;
				do
				{
					original = current;
					RunWorkerCompletedEventHandler result = (RunWorkerCompletedEventHandler)Delegate.Combine(original, value);
					current = Interlocked.CompareExchange(ref _RunWorkerCompleted, result, original);
				} while (!ReferenceEquals(current, original));
			}
			remove
			{
				RunWorkerCompletedEventHandler current = _RunWorkerCompleted;
				RunWorkerCompletedEventHandler original;
				do
				{
					original = current;
					RunWorkerCompletedEventHandler result = (RunWorkerCompletedEventHandler)Delegate.Remove(original, value);
					current = Interlocked.CompareExchange(ref _RunWorkerCompleted, result, original);
				} while (!ReferenceEquals(current, original));
			}
		}
		protected virtual void OnRunWorkerCompleted(RunWorkerCompletedEventArgs e)
		{
			_RunWorkerCompleted?.Invoke(this, e);
		}

		public virtual void Dispose() { }
	}
}

namespace Property.Workers
{
	using System;
	using System.ComponentModel;

	/// <summary>
	/// Creates its inner worker from the prototype with the same getValue and routes the inner
	/// completion to Completed, where the subclass decides whether to raise its own. Subclasses
	/// supply RunWorkerAsync.
	/// </summary>
	public abstract class FunctionWorkerDecorator<T> : Worker
	{
		protected readonly IWorker _CompositionBase;

		protected abstract void Completed(object sender, RunWorkerCompletedEventArgs e);

		protected FunctionWorkerDecorator(IFunctionWorkerPrototype<T> compositionBasePrototype, Func<T> getValue)
		{
			if (compositionBasePrototype == null) throw new ArgumentNullException("compositionBasePrototype");
			_CompositionBase = compositionBasePrototype.Create(getValue);
			if (_CompositionBase == null) throw new NotSupportedException(StringsCallbacks.CANT_OBTAIN_WORKER);
			_CompositionBase.RunWorkerCompleted += Completed;
		}

		/// <summary>
		/// The busy state is the inner worker's, so a timeout that has already reported still shows
		/// busy while the inner run continues.
		/// </summary>
		public override bool IsBusy => _CompositionBase.IsBusy;

		public override void Dispose()
		{
			// Detaching first stops a late inner completion from reaching Completed after
			// disposal.
			_CompositionBase.RunWorkerCompleted -= Completed;
			_CompositionBase.Dispose();
		}
	}
}

namespace Property.Workers
{
	using System;
	using System.ComponentModel;
	using System.Threading;

	public class RetryFunctionWorkerDecorator<T> : FunctionWorkerDecorator<T>
	{
		readonly int _RetryCount;
		/// <summary>
		/// Failures counted in the current run: reset by RunWorkerAsync and raised with
		/// Interlocked.Increment in Completed.
		/// </summary>
		int _TriesState;

		protected RetryFunctionWorkerDecorator(IFunctionWorkerPrototype<T> compositionBasePrototype, Func<T> getValue, int retryCount)
			: base(compositionBasePrototype, getValue)
		{
			// 1 means a single attempt with no retry.
			if (retryCount < 1) throw new ArgumentOutOfRangeException("retryCount");
			_RetryCount = retryCount;
		}

		protected override void Completed(object sender, RunWorkerCompletedEventArgs e)
		{
			// Success is passed on at once. Each failure increments the count; with retryCount 3,
			// failures one and two restart the inner worker, and the third is reported with its
			// error, for three attempts in all.
			if (e.Error == null || Interlocked.Increment(ref _TriesState) >= _RetryCount)
				OnRunWorkerCompleted(e);
			else
				_CompositionBase.RunWorkerAsync();
		}

		public override void RunWorkerAsync()
		{
			// Resetting before the start gives each run the full number of attempts.
			_TriesState = 0;
			_CompositionBase.RunWorkerAsync();
		}
	}
}

namespace Property.Workers
{
	using System;

	/// <summary>
	/// Holds the inner prototype; each subclass passes it, with its own settings, to a new
	/// decorator on Create.
	/// </summary>
	public abstract class FunctionWorkerDecoratorPrototype<T>
	{
		protected readonly IFunctionWorkerPrototype<T> _CompositionBasePrototype;
		public abstract IWorker Create(Func<T> getValue);

		public FunctionWorkerDecoratorPrototype(IFunctionWorkerPrototype<T> compositionBasePrototype) => _CompositionBasePrototype = compositionBasePrototype;
	}
}

namespace Property.Workers
{
	using System;

	public class RetryFunctionWorkerDecoratorPrototype<T> : FunctionWorkerDecoratorPrototype<T>, IFunctionWorkerPrototype<T>
	{
		readonly int _RetryCount;

		public RetryFunctionWorkerDecoratorPrototype(IFunctionWorkerPrototype<T> compositionBasePrototype, int retryCount)
			: base(compositionBasePrototype) => _RetryCount = retryCount;

		public override IWorker Create(Func<T> getValue)
			=> new DecoratorInstance(_CompositionBasePrototype, getValue, _RetryCount);

		class DecoratorInstance : RetryFunctionWorkerDecorator<T>, IWorker
		{
			public DecoratorInstance(IFunctionWorkerPrototype<T> compositionBasePrototype, Func<T> getValue, int retryCount)
				:base(compositionBasePrototype, getValue, retryCount)
			{
			}
		}
	}
}

namespace Property.Workers
{
	using System;
	using System.ComponentModel;

	/// <summary>
	/// RunWorkerAsync runs the DoWork handlers on the calling thread, and completion is raised
	/// before it returns; testMode uses this worker so no background thread is involved.
	/// </summary>
	public class ForegroundWorker : Worker
	{
		protected ForegroundWorker() : base() { }

		/// <summary>
		/// A run ends before control returns, so FunctionWorker never sees this worker busy and
		/// never replaces it.
		/// </summary>
		public override bool IsBusy => false;

		public override void RunWorkerAsync() => OnDoWork();

		void OnDoWork()
		{
			// Result starts null; if no handler sets it, completion carries null.
			DoWorkEventArgs args = new DoWorkEventArgs(null);
			try
			{
				OnDoWork(args);
			}
			catch (Exception ex)
			{
				// An exception from DoWork becomes the completion error, as BackgroundWorker does,
				// and the return keeps completion to a single raise.
				OnRunWorkerCompleted(new RunWorkerCompletedEventArgs(null, ex, false));
				return;
			}
			// Raised outside the try, so an exception thrown by a completion handler goes to the
			// caller and completion is raised once.
			OnRunWorkerCompleted(new RunWorkerCompletedEventArgs(args.Result, null, false));
		}
	}
}

namespace Property.Workers
{
	public class ForegroundWorkerPrototype : IWorkerPrototype
	{
		public IWorker Create() => new WorkerInstance();

		class WorkerInstance : ForegroundWorker, IWorker
		{
		}
	}
}

namespace Property.Workers
{
	using System;
	using System.ComponentModel;
	using System.Threading;

	public class FunctionWorker<T> : Worker
	{
		readonly IWorkerPrototype _WorkerPrototype;
		readonly Func<T> _GetValue;
		/// <summary>
		/// The current inner worker; replaced whenever a run is requested while it is busy.
		/// </summary>
		IWorker _WorkerState;

		protected FunctionWorker(IWorkerPrototype workerPrototype, Func<T> getValue)
		{
			if (workerPrototype == null) throw new ArgumentNullException("workerPrototype");
			if (getValue == null) throw new ArgumentNullException("getValue");
			_WorkerPrototype = workerPrototype;
			_GetValue = getValue;
			// Created eagerly so IsBusy and RunWorkerAsync always have a worker to use.
			SetNewWorker();
		}

		public override bool IsBusy => _WorkerState.IsBusy;

		public override void RunWorkerAsync()
		{
			// A new run while busy discards the running worker. Its handlers are removed first, so
			// its result is never forwarded, and a fresh worker starts instead. Example: if B is
			// requested before A finishes, only B's completion is raised.
			if (_WorkerState.IsBusy) ResetWorker();
			_WorkerState.RunWorkerAsync();
		}

		void ResetWorker()
		{
			DisposeWorker();
			SetNewWorker();
		}

		void SetNewWorker()
		{
			_WorkerState = _WorkerPrototype.Create();
			// A prototype returning null is turned into NotSupportedException here, before any
			// handler is attached.
			if (_WorkerState == null) throw new NotSupportedException(StringsCallbacks.CANT_OBTAIN_WORKER);
			_WorkerState.DoWork += RunFunction;
			_WorkerState.RunWorkerCompleted += Completed;
		}

		void DisposeWorker()
		{
			_WorkerState.DoWork -= RunFunction;
			_WorkerState.RunWorkerCompleted -= Completed;
			_WorkerState.Dispose();
		}

		/// <summary>
		/// For a BackgroundWorker this runs on a pool thread; the value is boxed into e.Result, and
		/// CallbackReloader casts it back to T.
		/// </summary>
		void RunFunction(object sender, DoWorkEventArgs e) => e.Result = _GetValue();

		/// <summary>
		/// Re-raises the inner completion with this worker as sender, so an outer decorator or
		/// reloader subscribed here receives it.
		/// </summary>
		void Completed(object sender, RunWorkerCompletedEventArgs e) => OnRunWorkerCompleted(e);

		public override void Dispose()
		{
			DisposeWorker();
			base.Dispose();
		}
	}
}

namespace Property.Workers
{
	using System;

	public class FunctionWorkerPrototype<T> : IFunctionWorkerPrototype<T>
	{
		readonly IWorkerPrototype _WorkerPrototype;

		public FunctionWorkerPrototype(IWorkerPrototype workerPrototype) => _WorkerPrototype = workerPrototype;

		public IWorker Create(Func<T> getValue) => new WorkerInstance(_WorkerPrototype, getValue);

		class WorkerInstance : FunctionWorker<T>, IWorker
		{
			public WorkerInstance(IWorkerPrototype workerPrototype, Func<T> getValue)
				: base(workerPrototype, getValue)
			{
			}
		}
	}
}

namespace Property.Workers
{
	using System;
	using System.ComponentModel;

	public class CatchFunctionWorkerDecoratorPrototype<T> : FunctionWorkerDecoratorPrototype<T>, IFunctionWorkerPrototype<T>
	{
		readonly Action<Exception> _Handler;

		public CatchFunctionWorkerDecoratorPrototype(IFunctionWorkerPrototype<T> compositionBasePrototype, Action<Exception> handler)
			: base(compositionBasePrototype) => _Handler = handler;

		public override IWorker Create(Func<T> getValue)
			=> new DecoratorInstance(_CompositionBasePrototype, getValue, _Handler);

		class DecoratorInstance : CatchFunctionWorkerDecorator<T>, IWorker
		{
			public DecoratorInstance(IFunctionWorkerPrototype<T> compositionBasePrototype, Func<T> getValue, Action<Exception> handler)
				:base(compositionBasePrototype, getValue, handler)
			{
			}
		}
	}
}

namespace Property.Workers
{
	using System;
	using System.ComponentModel;

	/// <summary>
	/// Routes failures to a handler instead of the completion event.
	/// </summary>
	public class CatchFunctionWorkerDecorator<T> : FunctionWorkerDecorator<T>
	{
		readonly Action<Exception> _Handler;

		protected CatchFunctionWorkerDecorator(IFunctionWorkerPrototype<T> compositionBasePrototype, Func<T> getValue, Action<Exception> handler) : base(compositionBasePrototype, getValue)
		{
			if (handler == null) throw new ArgumentNullException("handler");
			_Handler = handler;
		}

		protected override void Completed(object sender, RunWorkerCompletedEventArgs e)
		{
			// An error goes only to the handler and no completion is raised, so subscribers never
			// see the failed run; success passes through unchanged.
			if(e.Error != null)
				_Handler(e.Error);
			else
				OnRunWorkerCompleted(e);
		}

		public override void RunWorkerAsync() => _CompositionBase.RunWorkerAsync();
	}
}

namespace Property.Workers
{
	using Property.Timers;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Threading;

	public class TimeoutFunctionWorkerDecorator<T> : FunctionWorkerDecorator<T>
	{
		readonly ITimer _Timer;
		/// <summary>
		/// Set when the timer fires first so Completed drops the inner result that arrives later;
		/// cleared on each start.
		/// </summary>
		bool _TooLateState;

		protected TimeoutFunctionWorkerDecorator(IFunctionWorkerPrototype<T> compositionBasePrototype, Func<T> getValue, ITimerPrototype timerPrototype)
			: base(compositionBasePrototype, getValue)
		{
			if (timerPrototype == null) throw new ArgumentNullException("timerPrototype");
			_Timer = timerPrototype.Create();
			if (_Timer == null) throw new NotSupportedException(StringsCallbacks.CANT_OBTAIN_TIMER);
			_Timer.Tick += TimeIsUp;
		}

		public override void RunWorkerAsync()
		{
			_TooLateState = false;
			// Stop then Start restarts the countdown from now, even if a previous run's timer was
			// still going.
			_Timer.Stop();
			_Timer.Start();
			// The timer starts before the inner worker, so the due time also counts the inner
			// worker's startup.
			_CompositionBase.RunWorkerAsync();
		}

		void TimeIsUp(object sender, EventArgs e)
		{
			_TooLateState = true;
			_Timer.Stop();
			// The timeout is reported as a failed completion with TimeoutException, so a Retry or
			// Catch decorator wrapping this one treats it like any other error.
			OnRunWorkerCompleted(new RunWorkerCompletedEventArgs(default(T), new TimeoutException(), false));
		}

		protected override void Completed(object sender, RunWorkerCompletedEventArgs e)
		{
			// Example with a 2 s due time: an inner result at 1 s stops the timer and is passed
			// on. An inner result at 3 s arrives after the timeout was raised at 2 s and is
			// dropped.
			_Timer.Stop();
			if (!_TooLateState) OnRunWorkerCompleted(e);
		}

		public override void Dispose()
		{
			// Detaching the tick first keeps a pending tick from raising completion after
			// disposal.
			_Timer.Tick -= TimeIsUp;
			_Timer.Dispose();
			base.Dispose();
		}
	}
}

namespace Property.Workers
{
	using Property.Timers;
	using System;

	public class TimeoutFunctionWorkerDecoratorPrototype<T> : FunctionWorkerDecoratorPrototype<T>, IFunctionWorkerPrototype<T>
	{
		readonly ITimerPrototype _TimerPrototype;

		public TimeoutFunctionWorkerDecoratorPrototype(IFunctionWorkerPrototype<T> compositionBasePrototype, ITimerPrototype timerPrototype)
			: base(compositionBasePrototype) => _TimerPrototype = timerPrototype;

		public override IWorker Create(Func<T> getValue)
			=> new DecoratorInstance(_CompositionBasePrototype, getValue, _TimerPrototype);

		class DecoratorInstance : TimeoutFunctionWorkerDecorator<T>, IWorker
		{
			public DecoratorInstance(IFunctionWorkerPrototype<T> compositionBasePrototype, Func<T> getValue, ITimerPrototype timerPrototype)
				:base(compositionBasePrototype, getValue, timerPrototype)
			{
			}
		}
	}
}

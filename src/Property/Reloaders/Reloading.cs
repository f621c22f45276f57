/*
 * Turns worker prototypes into reloaders. CallbackReloader runs one worker per reloader, reports
 * busy status and delivers the result. ThrottleReloaderDecorator holds back the wrapped reloader's
 * Go until its timer elapses with no new Go. Each prototype keeps only settings and builds a
 * private nested instance on every Create.
 */
namespace Property.Reloaders
{
	using System;
	using System.ComponentModel;
	using Property.Workers;

	public class CallbackReloader<T> : OutReloader<T>
	{
		readonly IWorker _Worker;

		public CallbackReloader(IFunctionWorkerPrototype<T> workerPrototype, Func<T> getValue, Action<T> applyValue, Action<bool> applyStatus)
			: base(applyValue, applyStatus)
		{
			if (workerPrototype == null) throw new ArgumentNullException("workerPrototype");
			_Worker = workerPrototype.Create(getValue);
			// Create may return null, which is reported here instead of failing later in Go.
			if (_Worker == null) throw new NotSupportedException(StringsCallbacks.CANT_OBTAIN_WORKER);
			_Worker.RunWorkerCompleted += ResultReceived;
		}

		public override void Go()
		{
			// Status goes true before the worker starts; with a foreground worker, the completion
			// handler runs inside RunWorkerAsync and sets it back to false before Go returns.
			_ApplyStatus(true);
			_Worker.RunWorkerAsync();
		}

		void ResultReceived(object sender, RunWorkerCompletedEventArgs e)
		{
			// A failed run is rethrown on the thread raising completion, before status or value is
			// applied, so neither callback sees it.
			if (e.Error != null) throw e.Error;
			_ApplyStatus(false);
			_ApplyValue((T)e.Result);
		}

		/// <summary>
		/// Unsubscribing first means a run still in flight cannot apply its value after disposal.
		/// </summary>
		public override void Dispose()
		{
			_Worker.RunWorkerCompleted -= ResultReceived;
			_Worker.Dispose();
			base.Dispose();
		}
	}
}

namespace Property.Reloaders
{
	using System;
	using System.ComponentModel;
	using Property.Timers;
	using Property.Workers;

	public class CallbackReloaderPrototype<T> : ReloaderPrototype<T>
	{
		readonly IFunctionWorkerPrototype<T> _WorkerPrototype;

		public CallbackReloaderPrototype(IFunctionWorkerPrototype<T> workerPrototype) : base()
		{
			_WorkerPrototype = workerPrototype;
		}

		public override IReloader Create(Func<T> getValue, Action<T> applyValue, Action<bool> applyStatus)
			=> new ReloaderInstance(_WorkerPrototype, getValue, applyValue, applyStatus);

		class ReloaderInstance : CallbackReloader<T>, IReloader, ICallDriven, IDisposable
		{
			public ReloaderInstance(IFunctionWorkerPrototype<T> workerPrototype, Func<T> getValue, Action<T> applyValue, Action<bool> applyStatus)
				: base(workerPrototype, getValue, applyValue, applyStatus)
			{
			}
		}
	}
}

namespace Property.Reloaders
{
	using Property.Timers;
	using System;

	/// <summary>
	/// Each Go restarts the timer, and the wrapped Go runs only after a full interval with no new
	/// Go. Example: interval 300 ms, Go at 0, 100 and 200 ms gives one wrapped Go at about 500 ms.
	/// </summary>
	public class ThrottleReloaderDecorator<T> : ReloaderDecorator<T>
	{
		readonly ITimer _Timer;

		public ThrottleReloaderDecorator(IReloaderPrototype<T> compositionBasePrototype, Func<T> getValue, Action<T> applyValue, Action<bool> applyStatus, ITimerPrototype timerPrototype)
			: base(compositionBasePrototype, getValue, applyValue, applyStatus)
		{
			if (timerPrototype == null) throw new ArgumentNullException("timerPrototype");
			_Timer = timerPrototype.Create();
			if (_Timer == null) throw new NotSupportedException(StringsCallbacks.CANT_OBTAIN_TIMER);
			_Timer.Tick += Pass;
		}

		void Pass(object sender, EventArgs e)
		{
			// Stopping first makes each quiet period fire the wrapped Go once instead of every
			// interval.
			_Timer.Stop();
			_CompositionBase.Go();
		}

		public override void Go()
		{
			// Stop before Start resets the countdown, which drops the earlier requests.
			_Timer.Stop();
			_Timer.Start();
		}

		public override void Dispose()
		{
			_Timer.Tick -= Pass;
			_Timer.Dispose();
			base.Dispose();
		}
	}
}

namespace Property.Reloaders
{
	using Property.Timers;
	using System;

	public class ThrottleReloaderDecoratorPrototype<T> : ReloaderDecoratorPrototype<T>
	{
		readonly ITimerPrototype _TimerPrototype;

		public ThrottleReloaderDecoratorPrototype(IReloaderPrototype<T> compositionBasePrototype, ITimerPrototype timerPrototype) : base(compositionBasePrototype)
			=> _TimerPrototype = timerPrototype;

		public override IReloader Create(Func<T> getValue, Action<T> applyValue, Action<bool> applyStatus)
			=> new DecoratorInstance(_CompositionBasePrototype, getValue, applyValue, applyStatus, _TimerPrototype);

		class DecoratorInstance : ThrottleReloaderDecorator<T>, IReloader, ICallDriven, IDisposable
		{
			public DecoratorInstance(IReloaderPrototype<T> compositionBasePrototype, Func<T> getValue, Action<T> applyValue, Action<bool> applyStatus, ITimerPrototype timerPrototype)
				: base(compositionBasePrototype, getValue, applyValue, applyStatus, timerPrototype)
			{
			}
		}
	}
}

namespace Property
{
	using System;

	/// <summary>
	/// Creates a worker bound to one value function. Each call creates a fresh worker.
	/// </summary>
	public interface IFunctionWorkerPrototype<T>
	{
		IWorker Create(Func<T> getValue);
	}
}

namespace Property
{
	using System;

	/// <summary>
	/// Timer abstraction that lets throttling and timeout work with either a WPF or a Windows Forms
	/// timer.
	/// </summary>
	public interface ITimer : IDisposable
	{
		TimeSpan Interval { get; }
		void Start();
		void Stop();
		event System.EventHandler Tick;
	}
}

namespace Property
{
	public interface ITimerPrototype
	{
		ITimer Create();
	}
}

namespace Property
{
	using System;
	using System.ComponentModel;

	/// <summary>
	/// Event-based worker contract that follows BackgroundWorker, so the thread pool and
	/// synchronous implementations can be swapped.
	/// </summary>
	public interface IWorker : IDisposable
	{
		bool IsBusy { get; }
		event DoWorkEventHandler DoWork;
		event RunWorkerCompletedEventHandler RunWorkerCompleted;
		void RunWorkerAsync();
	}
}

namespace Property
{
	public interface IWorkerPrototype
	{
		IWorker Create();
	}
}

namespace Property
{
	using System.ComponentModel;

	/// <summary>
	/// A value that raises PropertyChanging and PropertyChanged named "Value". DebugValue reads
	/// the current value without starting a reload.
	/// </summary>
	public interface IProperty<T> : INotifyPropertyChanged
	{
		T Value { get; }
		T DebugValue { get; }
	}
}

namespace Property
{
	public interface IInput<T>
	{
		T Input { get; set; }
	}
}

namespace Property
{
	public interface IInputProperty<T> : IProperty<T>, IInput<T>
	{
	}
}

namespace Property
{
	public interface ICallDriven
	{
		void Go();
	}
}

namespace Property
{
	using System;

	/// <summary>
	/// What a reloader prototype creates: Go starts a reload, Dispose detaches it.
	/// </summary>
	public interface IReloader : ICallDriven, IDisposable
	{
	}
}

namespace Property
{
	using System;

	public interface IReloaderPrototype<T>
	{
		IReloader Create(Func<T> getValue, Action<T> applyValue, Action<bool> applyStatus);
	}
}

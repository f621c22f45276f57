/*
 * Adapts the WPF DispatcherTimer and the Windows Forms Timer to ITimer. Each prototype keeps an
 * interval and gives every Create a new timer, so each decorator owns its own.
 */
namespace Property.Timers
{
	using System;
	using System.Windows.Threading;

	public class DispatcherTimerPrototype : ITimerPrototype
	{
		readonly TimeSpan _Interval;

		public DispatcherTimerPrototype(TimeSpan interval) => _Interval = interval;

		public ITimer Create() => new TimerInstance(_Interval);

		class TimerInstance : DispatcherTimer, ITimer
		{
			/// <summary>
			/// The DispatcherTimer ticks on the dispatcher of the thread that creates it.
			/// </summary>
			public TimerInstance(TimeSpan interval) : base() => Interval = interval;

			/// <summary>
			/// Stops the timer: DispatcherTimer does not implement IDisposable, and its dispatcher
			/// keeps a running one alive.
			/// </summary>
			public void Dispose()
			{
				Stop();
			}

			TimeSpan ITimer.Interval => base.Interval;
			void ITimer.Start() => base.Start();
			void ITimer.Stop() => base.Stop();
			event EventHandler ITimer.Tick { add { Tick += value; } remove { Tick -= value; } }
		}
	}
}

namespace Property.Timers
{
	using System;
	using System.Windows.Forms;

	public class WindowsFormsTimerPrototype : ITimerPrototype
	{
		readonly TimeSpan _Interval;

		public WindowsFormsTimerPrototype(TimeSpan interval) => _Interval = interval;

		public ITimer Create() => new TimerInstance(_Interval);

		class TimerInstance : Timer, ITimer
		{
			/// <summary>
			/// The interval is truncated to whole milliseconds: 2.9 ms becomes 2. Anything under 1
			/// ms becomes 0, which Timer.Interval rejects with ArgumentOutOfRangeException.
			/// </summary>
			public TimerInstance(TimeSpan interval) : base() => base.Interval = (int)interval.TotalMilliseconds;

			/// <summary>
			/// This hides the int Interval and serves as ITimer.Interval, converting back from
			/// milliseconds.
			/// </summary>
			public new TimeSpan Interval => TimeSpan.FromMilliseconds(base.Interval);
			void ITimer.Start() => base.Start();
			void ITimer.Stop() => base.Stop();
			event EventHandler ITimer.Tick { add { Tick += value; } remove { Tick -= value; } }
		}
	}
}

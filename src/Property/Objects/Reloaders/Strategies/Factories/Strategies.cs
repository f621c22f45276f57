using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Property.Objects.Abstractions;

namespace Property.Objects.Reloaders.Strategies.Factories
{
    /// <summary>
    /// Every Go reaches the reload.
    /// </summary>
    public class DirectStrategyFactory : IStrategyFactory
    {
        public IObservable<object> Create(IObservable<object> goes) => goes;
    }

    /// <summary>
    /// Only the first Go reaches the reload.
    /// </summary>
    public class SingleLoadStrategyFactory : IStrategyFactory
    {
        public IObservable<object> Create(IObservable<object> goes) => goes.Take(1);
    }

    /// <summary>
    /// The 1st, 3rd, 5th and so on Go reach the reload.
    /// </summary>
    public class OddStrategyFactory : IStrategyFactory
    {
        public IObservable<object> Create(IObservable<object> goes) => goes.Where((_, i) => i % 2 == 0);
    }
}

namespace Property.Objects.Reactive.Reloaders.Strategies.Factories
{
    /// <summary>
    /// The last Go of a burst reaches the reload, once dueTime has passed with no other, on the
    /// scheduler.
    /// </summary>
    public class ThrottleStrategyFactory : IStrategyFactory
    {
        public ThrottleStrategyFactory(TimeSpan dueTime, IScheduler scheduler)
        {
            this._DueTime = dueTime;
            this._Scheduler = scheduler;
        }

        public IObservable<object> Create(IObservable<object> goes) => goes.Throttle(_DueTime, _Scheduler);


        private readonly TimeSpan _DueTime;
        private readonly IScheduler _Scheduler;
    }

    /// <summary>
    /// Every Go reaches the reload, and so does every tick of the scheduler.
    /// </summary>
    public class PeriodicStrategyFactory : IStrategyFactory
    {
        public PeriodicStrategyFactory(TimeSpan interval, IScheduler scheduler)
        {
            this._Interval = interval;
            this._Scheduler = scheduler;
        }

        public IObservable<object> Create(IObservable<object> goes) =>
            goes.Merge(Observable.Interval(_Interval, _Scheduler).Select(_ => (object)null));


        private readonly TimeSpan _Interval;
        private readonly IScheduler _Scheduler;
    }
}

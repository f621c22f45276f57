using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Property.Objects.Abstractions;
using Property.Reloaders;
using Property.Workers;

namespace Property.Objects.Reloaders.Factories
{
    /// <summary>
    /// Runs getValue on the thread that calls Go, for the Go calls that the strategy lets through.
    /// </summary>
    public class SyncReloaderFactory<T> : FilterReloaderDecoratorPrototype<T>
    {
        public SyncReloaderFactory(IStrategyFactory strategyFactory)
            : base(new FunctionWorkerPrototype<T>(new ForegroundWorkerPrototype()).Each(), strategyFactory.Create)
        {
        }
    }
}

namespace Property.Objects.Reactive.Reloaders.Factories
{
    /// <summary>
    /// Runs getValue on a new thread, for the Go calls that the strategy lets through.
    /// </summary>
    public class AsyncReloaderFactory<T> : FilterReloaderDecoratorPrototype<T>
    {
        public AsyncReloaderFactory(IStrategyFactory strategyFactory)
            : base(new Reloadable<T>().Reactive().Modify(o => o.SubscribeOn(NewThreadScheduler.Default)).Each(), strategyFactory.Create)
        {
        }
    }
}

namespace Property.Objects.Reactive.Reloaders.Visitors
{
    using Property.Objects.Reactive.Abstractions;

    /// <summary>
    /// Makes the visited property apply its loaded values on the scheduler.
    /// </summary>
    public class SchedulerVisitor<T> : IPropertyVisitor<T>
    {
        public SchedulerVisitor(IScheduler scheduler)
        {
            this._Scheduler = scheduler;
        }

        public void Visit(AsyncFuncProperty<T> property)
        {
            property.ApplyScheduler = _Scheduler;
        }


        private readonly IScheduler _Scheduler;
    }
}

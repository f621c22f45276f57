/*
 * Builds ready-made property objects, each from a value function (or none, for ThrottleInput), a
 * sync or async reloader factory and a strategy factory. Every method reads
 * DispatcherScheduler.Current at call time, so the scheduler used is the one for the calling
 * thread's dispatcher. Async variants are passed through Accept with a SchedulerVisitor, and
 * Accept's result is what the caller receives.
 */
using System;
using System.Reactive.Concurrency;
using Property.Interfaces;
using Property.Objects.Abstractions;
using Property.Objects.Reactive.Abstractions;
using Property.Objects.Reactive.Reloaders.Factories;
using Property.Objects.Reactive.Reloaders.Strategies.Factories;
using Property.Objects.Reactive.Reloaders.Visitors;
using Property.Objects.Reloaders.Factories;
using Property.Objects.Reloaders.Strategies.Factories;
using Property.Objects.Tools;

namespace Property.Objects
{
    public static class RxProperty
    {
        public static IInputProperty<T> ThrottleInput<T>(TimeSpan throttle)
        {
            // No value function is taken here; the throttle window and the current dispatcher
            // scheduler go only to the strategy.
            return new InputProperty<T>(new SyncReloaderFactory<T>(
                new ThrottleStrategyFactory(throttle, DispatcherScheduler.Current)));
        }

        public static IAsyncCommandProperty<T> AsyncCommand<T>(Func<T, T> getValueFunc)
        {
            GuardService.ThrowIfNull(getValueFunc);

            // The visitor gets the same scheduler that was read for this call.
            return new AsyncCommandProperty<T>(getValueFunc,
                new AsyncReloaderFactory<T>(new DirectStrategyFactory()))
                .Accept(new SchedulerVisitor<T>(DispatcherScheduler.Current));
        }

        public static IAsyncProperty<T> AsyncSingleLoadGet<T>(Func<T, T> getValueFunc)
        {
            GuardService.ThrowIfNull(getValueFunc);

            return new AsyncGetProperty<T>(getValueFunc,
                new AsyncReloaderFactory<T>(new SingleLoadStrategyFactory()))
                .Accept(new SchedulerVisitor<T>(DispatcherScheduler.Current));
        }
        
        public static IAsyncProperty<T> AsyncGet<T>(Func<T, T> getValueFunc)
        {
            GuardService.ThrowIfNull(getValueFunc);

            // Same reloader and strategy setup as AsyncUI; only the property class and the
            // returned interface differ.
            return new AsyncGetProperty<T>(getValueFunc,
                new AsyncReloaderFactory<T>(new OddStrategyFactory()))
                .Accept(new SchedulerVisitor<T>(DispatcherScheduler.Current));
        }

        public static IAsyncCommandProperty<T> AsyncUI<T>(Func<T, T> getValueFunc)
        {
            GuardService.ThrowIfNull(getValueFunc);

            return new AsyncAutoProperty<T>(getValueFunc,
                new AsyncReloaderFactory<T>(new OddStrategyFactory()))
                .Accept(new SchedulerVisitor<T>(DispatcherScheduler.Current));
        }

        public static ISyncCommandProperty<T> SyncPeriodic<T>(Func<T, T> getValueFunc, TimeSpan interval)
        {
            GuardService.ThrowIfNull(getValueFunc);

            // No visitor is applied here, so the scheduler reaches this property only through the
            // periodic strategy; the interval is passed on unchecked.
            return new SyncCommandProperty<T>(getValueFunc,
                new SyncReloaderFactory<T>(new PeriodicStrategyFactory(interval, DispatcherScheduler.Current)));
        }

        public static IAsyncCommandProperty<T> AsyncPeriodic<T>(Func<T, T> getValueFunc, TimeSpan interval)
        {
            GuardService.ThrowIfNull(getValueFunc);

            // The scheduler is read twice, once for the periodic strategy and once for the
            // visitor.
            return new AsyncCommandProperty<T>(getValueFunc,
                new AsyncReloaderFactory<T>(new PeriodicStrategyFactory(interval,
                    DispatcherScheduler.Current))).Accept(new SchedulerVisitor<T>(DispatcherScheduler.Current));
        }
    }
}

/*
 * Tests the worker-based reloader chain. Worker(true) runs the load within Go on the calling
 * thread, while Worker() runs it elsewhere. Catch, Retry, Timeout, First, Odd, Conditional and
 * Delayed are checked through the values and statuses Probe records. AssertFilters runs against a
 * worker prototype and against a reactive conveyor, so both must filter Go calls the same way. The
 * constructor starts the dispatcher that Pump drives in the timing tests.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Property;
using Property.Windows;
using Xunit;

public class WorkerTests
{
    readonly Probe _Probe = new Probe();
    readonly List<Exception> _Errors = new List<Exception>();
    readonly int _Thread = Thread.CurrentThread.ManagedThreadId;

    public WorkerTests() => Pump.Start();

    [Fact]
    public void ForegroundWorkerDeliversValueAndStatusOnTheCallingThread()
    {
        // Two synchronous Go calls load 1 and 2, each framed by true then false, and both on this
        // thread.
        _Probe.Go(new Reloadable<int>().Worker(true).Each(), 2);
        Assert.Equal(new[] { 1, 2 }, _Probe.Values);
        Assert.Equal(new[] { true, false, true, false }, _Probe.Statuses);
        Assert.Equal(new[] { _Thread, _Thread }, _Probe.Threads);
    }

    [Fact]
    public async Task BackgroundWorkerDeliversValueAndStatus()
    {
        var gate = new ManualResetEventSlim();
        _Probe.GetValue = () => { gate.Wait(5000); return 42; };
        var reloader = _Probe.Create(new Reloadable<int>().Worker().Each());
        // Go returns while the load still waits on the gate, so no value has arrived yet.
        await Task.Run(() => reloader.Go());
        Assert.Empty(_Probe.Values);
        gate.Set();
        // Waits for the false status that follows delivery of the value.
        Assert.True(SpinWait.SpinUntil(() => _Probe.Statuses.Count == 2, 5000));
        Assert.Equal(new[] { 42 }, _Probe.Values);
        Assert.Equal(new[] { true, false }, _Probe.Statuses);
    }

    [Fact]
    public void AnUncaughtFailureIsRethrownAndTheStatusStaysBusy()
    {
        _Probe.FailTimes(1);
        var reloader = _Probe.Create(new Reloadable<int>().Worker(true).Each());
        // Without Catch the exception comes out of Go, and the busy status true is never followed
        // by false.
        Assert.Throws<InvalidOperationException>(() => reloader.Go());
        Assert.Empty(_Probe.Values);
        Assert.Equal(new[] { true }, _Probe.Statuses);
    }

    [Fact]
    public void CatchHandsFailuresToTheHandlerOnly()
    {
        _Probe.FailTimes(1);
        var reloader = _Probe.Go(new Reloadable<int>().Worker(true).Catch(_Errors.Add).Each());
        Assert.IsType<InvalidOperationException>(Assert.Single(_Errors));
        Assert.Empty(_Probe.Values);
        // This Go is the second load, which succeeds and returns the load count 2.
        reloader.Go();
        Assert.Equal(new[] { 2 }, _Probe.Values);
    }

    [Fact]
    public void RetryRunsUpToTheGivenNumberOfAttemptsForEachGo()
    {
        _Probe.FailTimes(2);
        // Loads 1 and 2 fail, and the third, still within Retry(3), returns 3.
        var reloader = _Probe.Go(new Reloadable<int>().Worker(true).Retry(3).Each());
        Assert.Equal(new[] { 3 }, _Probe.Values);

        _Probe.Loads = 0;
        _Probe.FailTimes(5);
        // With Retry(2) and five planned failures, each Go makes two failing attempts. Two Go
        // calls therefore make four loads and hand two errors to Catch.
        _Probe.Go(new Reloadable<int>().Worker(true).Retry(2).Catch(_Errors.Add).Each(), 2);
        Assert.Equal(4, _Probe.Loads);
        Assert.Equal(2, _Errors.Count);
        // Zero attempts is rejected with ArgumentOutOfRangeException when the reloader is created.
        Assert.Throws<ArgumentOutOfRangeException>(() => _Probe.Create(new Reloadable<int>().Worker(true).Retry(0).Each()));
    }

    [Fact]
    public void TimeoutReportsARunThatDoesNotFinishInTime()
    {
        var gate = new ManualResetEvent(false);
        _Probe.GetValue = () => { gate.WaitOne(); return 1; };
        var reloader = _Probe.Go(new Reloadable<int>().Worker().Timeout(TimeSpan.FromMilliseconds(50)).Catch(_Errors.Add).Each());
        Pump.Until(() => _Errors.Count > 0);
        // Disposing before the gate opens means the late result is not applied.
        reloader.Dispose();
        gate.Set();
        Assert.IsType<TimeoutException>(Assert.Single(_Errors));
        Assert.Empty(_Probe.Values);
    }

    [Fact]
    public void TimeoutLetsARunThatFinishesInTimeThrough()
    {
        // The synchronous load finishes within Go, before 50 ms; 150 ms of pumping then checks
        // that no error follows.
        _Probe.Go(new Reloadable<int>().Worker(true).Timeout(TimeSpan.FromMilliseconds(50)).Catch(_Errors.Add).Each());
        Pump.For(150);
        Assert.Equal(new[] { 1 }, _Probe.Values);
        Assert.Empty(_Errors);
    }

    static void AssertFilters(IReloaderPrototype<int> first, IReloaderPrototype<int> odd,
        Func<Func<bool>, IReloaderPrototype<int>> conditional, IReloaderPrototype<int> everyThird)
    {
        // First lets only the first of three Go calls reload, Odd lets the first, third and fifth
        // of five reload, and the state-based conditional is expected to let two of six through.
        Assert.Equal(new[] { 1 }, Loads(first, 3));
        Assert.Equal(new[] { 1, 2, 3 }, Loads(odd, 5));
        Assert.Equal(new[] { 1, 2 }, Loads(everyThird, 6));

        // The condition is read on each Go: the first Go, made while closed, does nothing, and the
        // next two reload.
        bool open = false;
        var probe = new Probe();
        var reloader = probe.Go(conditional(() => open));
        open = true;
        reloader.Go();
        reloader.Go();
        Assert.Equal(new[] { 1, 2 }, probe.Values);
    }

    static List<int> Loads(IReloaderPrototype<int> prototype, int goes)
    {
        var probe = new Probe();
        probe.Go(prototype, goes);
        return probe.Values;
    }

    [Fact]
    public void FirstOddAndConditionalFilterGoFromAWorkerPrototype()
    {
        var worker = new Reloadable<int>().Worker(true);
        // worker.Conditional is passed as a method group, matching the Func<Func<bool>,
        // IReloaderPrototype<int>> parameter.
        AssertFilters(worker.First(), worker.Odd(), worker.Conditional, worker.Conditional<int, int>(s => s + 1, s => s % 3 == 0));
    }

    [Fact]
    public void FirstOddAndConditionalFilterGoFromASequenceConveyor()
    {
        var conveyor = new Reloadable<int>().Reactive();
        AssertFilters(conveyor.First(), conveyor.Odd(), conveyor.Conditional, conveyor.Conditional<int, int>(s => s + 1, s => s % 3 == 0));
    }

    [Fact]
    public void DelayedGivesOneReloadForSeveralGoWithinDueTime()
    {
        var dueTime = TimeSpan.FromMilliseconds(100);
        var prototypes = new[]
        {
            new Reloadable<int>().Worker(true).Each().Delayed(dueTime),
            new Reloadable<int>().Worker(true).Delayed(dueTime),
            new Reloadable<int>().Delayed(dueTime),
        };
        foreach (var prototype in prototypes)
        {
            var probe = new Probe();
            probe.Go(prototype, 3);
            // Delayed delivers nothing within Go; after pumping, exactly one load is expected.
            Assert.Empty(probe.Values);
            Pump.Until(() => probe.Values.Count > 0);
            Pump.For(250);
            Assert.Equal(new[] { 1 }, probe.Values);
        }
    }

    [Fact]
    public void APrototypeThatSuppliesNothingIsReportedWithTheResourceMessage()
    {
        // Nothing supplies null both as worker and as timer, so the decorators built on it reach
        // their NotSupportedException messages.
        var nothing = new Nothing();
        Assert.Equal("The source parameter did not supply a worker.",
            Assert.Throws<NotSupportedException>(() => _Probe.Create(nothing.Each())).Message);
        Assert.Equal("The source parameter did not supply a timer.",
            Assert.Throws<NotSupportedException>(() => _Probe.Create(new Property.Reloaders.ThrottleReloaderDecoratorPrototype<int>(Source(), nothing))).Message);
        // A Reactive factory that returns a null sequence gets its own message.
        Assert.Equal("Can't obtain value sequence.",
            Assert.Throws<NotSupportedException>(() => _Probe.Create(new Reloadable<int>().Reactive(get => null).Each())).Message);
    }

    /// <summary>
    /// A working inner prototype for the Throttle decorator, so that only the timer prototype
    /// supplies nothing.
    /// </summary>
    static IReloaderPrototype<int> Source() => new Reloadable<int>().Worker(true).Each();

    class Nothing : IFunctionWorkerPrototype<int>, ITimerPrototype
    {
        public IWorker Create(Func<int> getValue) => null;
        public ITimer Create() => null;
    }
}

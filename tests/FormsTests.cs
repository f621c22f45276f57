/*
 * Runs the reloader decorators that depend on a Windows Forms message loop (Timeout, Delayed,
 * Throttle and Async) on the test thread. Messages are pumped with Application.DoEvents until a
 * condition holds or a time limit passes. A Control gets its handle in the constructor, and the
 * constructing thread's id is kept to check which thread values arrive on. AssertOneReload sends
 * three Go calls and expects exactly one value, delivered on that thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Property;
using Property.Windows.Forms;
using Xunit;

// Timers and schedulers need the thread that made them to pump its messages, and Mono's timers
// queue a tick for every interval the pump falls behind: no test runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class FormsTests : IDisposable
{
    readonly Control _Control = new Control();
    /// <summary>
    /// The thread that built the control; Throttle and Async are expected to deliver values here.
    /// </summary>
    readonly int _Thread = Thread.CurrentThread.ManagedThreadId;
    readonly TimeSpan _DueTime = TimeSpan.FromMilliseconds(100);

    /// <summary>
    /// CreateControl makes the window handle exist even though the control is never shown.
    /// </summary>
    public FormsTests() => _Control.CreateControl();

    public void Dispose() => _Control.Dispose();

    /// <summary>
    /// Polls done between message pumps, with a 5 ms sleep so it does not spin. It returns at the
    /// time limit even if done never holds, so callers check the outcome with assertions afterward.
    /// </summary>
    static void DoEvents(Func<bool> done, int milliseconds = 5000)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.ElapsedMilliseconds < milliseconds)
        {
            Application.DoEvents();
            Thread.Sleep(5);
        }
    }

    /// <summary>
    /// A property, so each use builds a new Reloadable and no two prototypes share one.
    /// </summary>
    static Reloadable<int> Source => new Reloadable<int>();

    [Fact]
    public void TimeoutReportsARunThatDoesNotFinishInTime()
    {
        var gate = new ManualResetEvent(false);
        var errors = new List<Exception>();
        var probe = new Probe { GetValue = () => { gate.WaitOne(); return 1; } };
        // The load blocks on gate, so only the 50 ms timeout can end the run; Catch collects the
        // TimeoutException.
        var reloader = probe.Go(Source.Worker().Timeout(TimeSpan.FromMilliseconds(50)).Catch(errors.Add).Each());
        DoEvents(() => errors.Count > 0);
        reloader.Dispose();
        // Releases the blocked load after disposal so its thread can finish; its value must not
        // reach probe.Values.
        gate.Set();
        // The late completion is still posted to this thread's context; it must arrive before the control goes.
        DoEvents(() => false, 200);
        Assert.IsType<TimeoutException>(Assert.Single(errors));
        Assert.Empty(probe.Values);
    }

    [Fact]
    public void DelayedGivesOneReloadForSeveralGoWithinDueTime()
    {
        // Three ways to get the same delay: over an Each prototype, over a worker, and directly
        // over the source.
        foreach (var prototype in new[] { Source.Worker(true).Each().Delayed(_DueTime), Source.Worker(true).Delayed(_DueTime), Source.Delayed(_DueTime) })
            AssertOneReload(prototype);
    }

    [Fact]
    public void ThrottleGivesOneReloadOnTheControlThread()
    {
        foreach (var prototype in new[] { Source.Reactive().Each().Throttle(_DueTime, _Control), Source.Reactive().Throttle(_DueTime, _Control), Source.Throttle(_DueTime, _Control) })
            AssertOneReload(prototype);
    }

    void AssertOneReload(IReloaderPrototype<int> prototype)
    {
        var probe = new Probe();
        // Three Go calls within the due time; none may deliver before messages are pumped.
        probe.Go(prototype, 3);
        Assert.Empty(probe.Values);
        DoEvents(() => probe.Values.Count > 0);
        // Pumps another 250 ms, so a second, late reload would be caught by the next assertion.
        DoEvents(() => false, 250);
        Assert.Equal(new[] { 1 }, probe.Values);
        Assert.Equal(new[] { _Thread }, probe.Threads);
    }

    [Fact]
    public void AsyncLoadsOffTheControlThreadAndDeliversOnIt()
    {
        foreach (var conveyor in new[] { Source.Reactive().Async(_Control), Source.Async(_Control) })
        {
            int loadThread = 0;
            var probe = new Probe { GetValue = () => { loadThread = Thread.CurrentThread.ManagedThreadId; return 7; } };
            probe.Go(conveyor.Each());
            DoEvents(() => probe.Values.Count > 0);
            Assert.Equal(new[] { 7 }, probe.Values);
            Assert.Equal(new[] { _Thread }, probe.Threads);
            // The value came on the control thread, but the load ran on another thread.
            Assert.NotEqual(_Thread, loadThread);
        }
    }
}

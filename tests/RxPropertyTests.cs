/*
 * Checks the RxProperty factories on a Dispatcher driven by Pump. Next records the thread of each
 * load in _Loads, and Watch records the thread of each PropertyChanged in _Applies. Together they
 * show where loading and applying happen, and when loads follow reads, Go calls or timer ticks.
 * The constructor calls Pump.Start, so the test thread's dispatcher exists before any property is
 * built, and _UiThread is that thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Threading;
using Property;
using Property.Objects;
using Xunit;

public class RxPropertyTests
{
    /// <summary>
    /// The dispatcher's thread; every apply is expected to happen here.
    /// </summary>
    readonly int _UiThread = Thread.CurrentThread.ManagedThreadId;
    readonly List<int> _Loads = new List<int>();
    readonly List<int> _Applies = new List<int>();

    public RxPropertyTests() => Pump.Start();

    /// <summary>
    /// The load function every factory gets: it records the loading thread and returns its input
    /// plus one, so loads starting from 0 give 1, then 2, then 3.
    /// </summary>
    Func<int, int> Next => v => { lock (_Loads) _Loads.Add(Thread.CurrentThread.ManagedThreadId); return v + 1; };

    T Watch<T>(T property) where T : INotifyPropertyChanged
    {
        // Records only the thread of each PropertyChanged, not the property name.
        property.PropertyChanged += (s, e) => _Applies.Add(Thread.CurrentThread.ManagedThreadId);
        return property;
    }

    [Fact]
    public void ThrottleInputAppliesTheLastInputOnceOnTheDispatcher()
    {
        var property = Watch(RxProperty.ThrottleInput<int>(TimeSpan.FromMilliseconds(100)));
        property.Input = 1;
        property.Input = 2;
        property.Input = 3;
        // Inputs within the 100 ms window leave Value unchanged for now.
        Assert.Equal(0, property.Value);
        Pump.For(400);
        Assert.Equal(3, property.Value);
        // Exactly one PropertyChanged, for the last input, 3, raised on the dispatcher.
        Assert.Equal(new[] { _UiThread }, _Applies);
    }

    [Fact]
    public void AsyncCommandComputesOffTheDispatcherAndAppliesOnIt()
    {
        // Each load computes Next(v) * 10: from 0 that is 10, and from 10 that is 110.
        var property = Watch(RxProperty.AsyncCommand<int>(v => Next(v) * 10));
        property.Go();
        Pump.Until(() => property.Value == 10);
        property.Go();
        Pump.Until(() => property.Value == 110);
        Assert.Equal(110, property.Value);
        Assert.DoesNotContain(_UiThread, _Loads);
        Assert.Equal(new[] { _UiThread, _UiThread }, _Applies);
    }

    [Fact]
    public void AsyncSingleLoadGetLoadsOnTheFirstReadOnly()
    {
        var property = RxProperty.AsyncSingleLoadGet(Next);
        // The first read returns the current 0 and starts the load; DebugValue is used to wait
        // because it does not count as a read.
        Assert.Equal(0, property.Value);
        Pump.Until(() => property.DebugValue == 1);
        Assert.Equal(1, property.Value);
        Assert.Equal(1, property.Value);
        // Two more reads and 200 ms of pumping are expected to leave one load only.
        Pump.For(200);
        Assert.Equal(1, property.DebugValue);
        Assert.Single(_Loads);
    }

    [Fact]
    public void AsyncGetLoadsOnOddReads()
    {
        // The handler reads Value too, so reads alternate. Read 1 at the next line loads and
        // returns 0, and read 2 in the handler gives 1. Read 3 at the later Assert.Equal loads
        // again, and read 4 in the handler gives 2. That makes two loads in all.
        var property = RxProperty.AsyncGet(Next);
        var seen = new List<int>();
        property.PropertyChanged += (s, e) => seen.Add(property.Value);
        var first = property.Value;
        Pump.Until(() => seen.Count == 1);
        Pump.For(200);
        Assert.Equal(new[] { 0, 1 }, new[] { first }.Concat(seen));
        Assert.Equal(1, property.Value);
        Pump.Until(() => seen.Count == 2);
        Assert.Equal(new[] { 1, 2 }, seen);
        Assert.Equal(2, _Loads.Count);
    }

    [Fact]
    public void AsyncUILoadsOnGoAndOnReads()
    {
        var property = RxProperty.AsyncUI(Next);
        // Go makes the first load; the reads that follow lead to a second one without another Go,
        // for two loads in all.
        property.Go();
        Pump.Until(() => property.DebugValue == 1);
        Assert.Equal(1, property.Value);
        Pump.For(200);
        Assert.Equal(1, property.Value);
        Pump.Until(() => property.DebugValue == 2);
        Assert.Equal(2, property.DebugValue);
        Assert.Equal(2, _Loads.Count);
    }

    [Fact]
    public void SyncPeriodicAdvancesOnTicksOnTheDispatcher()
    {
        var property = RxProperty.SyncPeriodic(Next, TimeSpan.FromMilliseconds(50));
        // Each 50 ms tick loads on the dispatcher thread; three or more ticks are needed to reach
        // 3.
        Pump.Until(() => property.Value >= 3);
        Assert.True(property.Value >= 3);
        Assert.All(_Loads, t => Assert.Equal(_UiThread, t));
    }

    [Fact]
    public void AsyncPeriodicAdvancesOnTicksOffTheDispatcher()
    {
        // Loads run off the dispatcher, yet every PropertyChanged is raised on it.
        var property = Watch(RxProperty.AsyncPeriodic(Next, TimeSpan.FromMilliseconds(50)));
        Pump.Until(() => property.Value >= 3);
        Assert.True(property.Value >= 3);
        Assert.DoesNotContain(_UiThread, _Loads);
        Assert.All(_Applies, t => Assert.Equal(_UiThread, t));
    }

    [Fact]
    public void EveryFactoryRejectsANullFunction()
    {
        // Each factory is expected to reject a null function as soon as it is called.
        Assert.Throws<ArgumentNullException>(() => RxProperty.AsyncCommand<int>(null));
        Assert.Throws<ArgumentNullException>(() => RxProperty.AsyncSingleLoadGet<int>(null));
        Assert.Throws<ArgumentNullException>(() => RxProperty.AsyncGet<int>(null));
        Assert.Throws<ArgumentNullException>(() => RxProperty.AsyncUI<int>(null));
        Assert.Throws<ArgumentNullException>(() => RxProperty.SyncPeriodic<int>(null, TimeSpan.FromSeconds(1)));
        Assert.Throws<ArgumentNullException>(() => RxProperty.AsyncPeriodic<int>(null, TimeSpan.FromSeconds(1)));
    }
}

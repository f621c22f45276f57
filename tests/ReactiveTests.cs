/*
 * Exercises the Reactive conveyor, where each Go gets the value as an observable sequence, along
 * with its Modify, Catch, Retry, Timeout and Filtered decorators. Probe records the values and the
 * busy statuses. The default Reactive source delivers within Go, so most assertions follow the
 * calls directly. Timeout and Values wait with SpinWait.SpinUntil.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using Property;
using Xunit;

public class ReactiveTests
{
    readonly Probe _Probe = new Probe();
    readonly List<Exception> _Errors = new List<Exception>();

    static Reloadable<int> Source => new Reloadable<int>();

    [Fact]
    public void ReactiveReadsAFreshValueOnEveryGo()
    {
        // Two Go calls load 1 and 2, and each is framed by status true, then false.
        _Probe.Go(Source.Reactive().Each(), 2);
        Assert.Equal(new[] { 1, 2 }, _Probe.Values);
        Assert.Equal(new[] { true, false, true, false }, _Probe.Statuses);

        var probe = new Probe();
        // The factory is handed the load function, which gives 1; times 10 is 10, and Modify adds
        // 1 for 11.
        probe.Go(Source.Reactive(get => Observable.Return(get() * 10)).Modify(o => o.Select(v => v + 1)).Each());
        Assert.Equal(new[] { 11 }, probe.Values);
    }

    [Fact]
    public void AnewGoDropsTheLoadStillRunning()
    {
        var results = new Subject<int>();
        // Each Go subscribes to results.Take(1), and the second Go replaces the first. One OnNext
        // therefore gives one value, with statuses true, true, then a single false.
        var reloader = _Probe.Go(Source.Reactive(get => results.Take(1)).Each(), 2);
        results.OnNext(5);
        Assert.Equal(new[] { 5 }, _Probe.Values);
        Assert.Equal(new[] { true, true, false }, _Probe.Statuses);
        reloader.Dispose();
        // After Dispose the pending subscription is gone, so 6 is not delivered.
        results.OnNext(6);
        Assert.Single(_Probe.Values);
    }

    [Fact]
    public void CatchRetryAndTimeoutModifyTheSequence()
    {
        _Probe.FailTimes(1);
        var reloader = _Probe.Go(Source.Reactive().Catch(_Errors.Add).Each());
        Assert.IsType<InvalidOperationException>(Assert.Single(_Errors));
        Assert.Empty(_Probe.Values);
        // After the caught failure the status stays true; no false follows.
        Assert.Equal(new[] { true }, _Probe.Statuses);

        // Resetting Loads lets FailTimes count from zero: loads 1 and 2 fail, and the third
        // returns 3.
        _Probe.Loads = 0;
        _Probe.FailTimes(2);
        _Probe.Go(Source.Reactive().Retry(3).Each());
        Assert.Equal(new[] { 3 }, _Probe.Values);

        var never = new Probe();
        never.Go(Source.Reactive(get => Observable.Never<int>()).Timeout(TimeSpan.FromMilliseconds(30)).Catch(_Errors.Add).Each());
        Assert.True(SpinWait.SpinUntil(() => _Errors.Count == 2, 5000));
        Assert.IsType<TimeoutException>(_Errors[1]);
        Assert.Empty(never.Values);
    }

    [Fact]
    public void FilteredPassesTheGoThatTheFilterLetsThrough()
    {
        // Skip(3) over five Go calls lets the fourth and fifth reload, giving 1 and 2. Filtered
        // called directly on the source with Skip(4) lets only the fifth reload.
        Assert.Equal(new[] { 1, 2 }, Values(Source.Reactive().Filtered(o => o.Skip(3)), 5));
        Assert.Equal(new[] { 1 }, Values(Source.Filtered(o => o.Skip(4)), 5));
        Assert.Equal(new[] { 1, 2, 3 }, Values(Source.Reactive().Filtered<int, int>(s => s + 2, o => o.Where(s => s < 5)), 5));
        // With the true flag, all three Go calls reload even though Take(0) lets nothing through
        // the filter.
        Assert.Equal(new[] { 1, 2, 3 }, Values(Source.Reactive().Filtered(o => o.Take(0), true), 3));
    }

    static List<int> Values(IReloaderPrototype<int> prototype, int goes)
    {
        var probe = new Probe();
        var reloader = probe.Go(prototype, goes);
        // Waits up to five seconds for a first value, then returns whatever has arrived.
        Assert.True(SpinWait.SpinUntil(() => probe.Values.Count > 0, 5000));
        return probe.Values;
    }
}

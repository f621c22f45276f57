using System;
using System.Collections.Generic;
using System.Threading;
using Property;

/// <summary>
/// Creates reloaders whose getValue counts the loads and whose applyValue and applyStatus
/// record what arrives, and on which thread.
/// </summary>
class Probe
{
    public readonly List<int> Values = new List<int>();
    public readonly List<bool> Statuses = new List<bool>();
    public readonly List<int> Threads = new List<int>();
    public Func<int> GetValue;
    public int Loads;

    public Probe() => GetValue = () => Interlocked.Increment(ref Loads);

    /// <summary>
    /// Makes the first loads fail; the one after them returns the number of loads.
    /// </summary>
    public void FailTimes(int failures) => GetValue = () =>
    {
        if (++Loads <= failures)
            throw new InvalidOperationException();
        return Loads;
    };

    public IReloader Create(IReloaderPrototype<int> prototype) =>
        prototype.Create(() => GetValue(), v => { lock (Values) { Values.Add(v); Threads.Add(Thread.CurrentThread.ManagedThreadId); } }, s => { lock (Values) Statuses.Add(s); });

    public IReloader Go(IReloaderPrototype<int> prototype, int times = 1)
    {
        var reloader = Create(prototype);
        for (int i = 0; i < times; i++)
            reloader.Go();
        return reloader;
    }
}

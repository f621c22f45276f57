using System;
using System.Diagnostics;
using System.Windows.Threading;

/// <summary>
/// Runs the current thread's dispatcher until a condition holds or a time has passed.
/// </summary>
static class Pump
{
    static Pump() => MonoDispatcher.Complete();

    public static Dispatcher Start() => Dispatcher.CurrentDispatcher;

    public static void Until(Func<bool> done, int milliseconds = 5000)
    {
        var frame = new DispatcherFrame();
        var clock = Stopwatch.StartNew();
        var timer = new DispatcherTimer(TimeSpan.FromMilliseconds(5), DispatcherPriority.Background,
            (s, e) => frame.Continue = !done() && clock.ElapsedMilliseconds < milliseconds, Start());
        timer.Start();
        Dispatcher.PushFrame(frame);
        timer.Stop();
    }

    public static void For(int milliseconds) => Until(() => false, milliseconds);
}

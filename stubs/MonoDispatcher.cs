// Stand-in: Mono's WindowsBase leaves Dispatcher.BeginInvoke(Delegate, DispatcherPriority,
// object[]) unimplemented, and Rx's DispatcherScheduler queues its work through it. This fills
// that one overload at run time with the queueing that Mono does implement, so the code on
// DispatcherScheduler runs under Mono. On .NET Framework it is not applied.
using System;
using System.Windows.Threading;
using HarmonyLib;

static class MonoDispatcher
{
    public static void Complete()
    {
        if (Type.GetType("Mono.Runtime") == null || Applied)
            return;
        Applied = true;
        var target = typeof(Dispatcher).GetMethod("BeginInvoke", new[] { typeof(Delegate), typeof(DispatcherPriority), typeof(object[]) });
        new Harmony("MonoDispatcher").Patch(target, new HarmonyMethod(typeof(MonoDispatcher), nameof(BeginInvoke)));
    }

    static bool BeginInvoke(Dispatcher __instance, Delegate method, DispatcherPriority priority, object[] args, ref DispatcherOperation __result)
    {
        __result = __instance.BeginInvoke(priority, new Action(() => method.DynamicInvoke(args)));
        return false;
    }

    static bool Applied;
}

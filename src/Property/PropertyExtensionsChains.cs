/*
 * Extension methods that run code whenever an IProperty's Value is about to change or has changed,
 * each returning an IDisposable that ends the subscription. The Action overloads check their
 * arguments and build a changing or changed subscription. The Func<ICallDriven> overloads wrap
 * their factories in such an Action, so each notification calls every non-null factory afresh and
 * then Go() on every non-null result.
 */
using Property.Subscriptions;
using System;
using System.Linq;

namespace Property
{
    public static class PropertyExtensionsChains
    {
        public static IDisposable OnChanging<T>(this IProperty<T> source, Action action)
        {
            // Arguments are checked here, and the Func overloads forward to this method, so they
            // also reject a null source.
            if (source == null) throw new ArgumentNullException("source");
            if (action == null) throw new ArgumentNullException("action");
            return new ChangingActionSubscription<T>(source, action);
        }

        public static IDisposable OnChanging<T>(this IProperty<T> source, Func<ICallDriven> target)
        {
            // A single null target is tolerated: wrapping it in a one-element array lets the null
            // filter skip it instead of throwing.
            return source.OnChanging(() => new[] { target }
                                               .Where(o => o != null)
                                               .Select(o => o())
                                               .Where(o => o != null)
                                               .ToList()
                                               .ForEach(o => o.Go()));
        }

        public static IDisposable OnChanging<T>(this IProperty<T> source, params Func<ICallDriven>[] targets)
        {
            // ToList runs every factory before any Go() call, so a Go() cannot change what a later
            // factory returns in the same notification; with factories A and B the order is A, B,
            // then Go on A's result, then Go on B's.
            return source.OnChanging(() => targets.Where(o => o != null)
                                                  .Select(o => o())
                                                  .Where(o => o != null)
                                                  .ToList()
                                                  .ForEach(o => o.Go()));
        }

        public static IDisposable OnChanged<T>(this IProperty<T> source, Action action)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (action == null) throw new ArgumentNullException("action");
            return new ChangedActionSubscription<T>(source, action);
        }

        public static IDisposable OnChanged<T>(this IProperty<T> source, Func<ICallDriven> target)
        {
            // Works like the changing variant, but is triggered by the PropertyChanged
            // notification instead.
            return source.OnChanged(() => new[] { target }
                                               .Where(o => o != null)
                                               .Select(o => o())
                                               .Where(o => o != null)
                                               .ToList()
                                               .ForEach(o => o.Go()));
        }

        public static IDisposable OnChanged<T>(this IProperty<T> source, params Func<ICallDriven>[] targets)
        {
            return source.OnChanged(() => targets.Where(o => o != null)
                                                 .Select(o => o())
                                                 .Where(o => o != null)
                                                 .ToList()
                                                 .ForEach(o => o.Go()));
        }
    }
}

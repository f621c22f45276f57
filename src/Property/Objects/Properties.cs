using System;
using Property.Interfaces;
using Property.Objects.Abstractions;
using Property.Objects.Reactive.Abstractions;

namespace Property.Objects
{
    /// <summary>
    /// Go loads the next value off the calling thread.
    /// </summary>
    public class AsyncCommandProperty<T> : AsyncFuncProperty<T>, IAsyncCommandProperty<T>
    {
        public AsyncCommandProperty(Func<T, T> getValueFunc, IReloaderPrototype<T> reloaderFactory)
            : base(getValueFunc, reloaderFactory)
        {
        }
    }

    /// <summary>
    /// Reading Value starts a load off the calling thread, and returns the current value.
    /// </summary>
    public class AsyncGetProperty<T> : AsyncFuncProperty<T>, IAsyncProperty<T>
    {
        public AsyncGetProperty(Func<T, T> getValueFunc, IReloaderPrototype<T> reloaderFactory)
            : base(getValueFunc, reloaderFactory)
        {
        }

        public override T Value
        {
            get
            {
                Go();
                return DebugValue;
            }
        }
    }

    /// <summary>
    /// Loads both on Go and on reads of Value, through the same reloader.
    /// </summary>
    public class AsyncAutoProperty<T> : AsyncGetProperty<T>, IAsyncCommandProperty<T>
    {
        public AsyncAutoProperty(Func<T, T> getValueFunc, IReloaderPrototype<T> reloaderFactory)
            : base(getValueFunc, reloaderFactory)
        {
        }
    }

    /// <summary>
    /// Go loads the next value on the calling thread.
    /// </summary>
    public class SyncCommandProperty<T> : FuncProperty<T>, ISyncCommandProperty<T>
    {
        public SyncCommandProperty(Func<T, T> getValueFunc, IReloaderPrototype<T> reloaderFactory)
            : base(getValueFunc, reloaderFactory)
        {
        }
    }
}

namespace Property.Objects.Tools
{
    public static class GuardService
    {
        public static void ThrowIfNull(object argument)
        {
            if (argument == null)
                throw new ArgumentNullException();
        }
    }
}

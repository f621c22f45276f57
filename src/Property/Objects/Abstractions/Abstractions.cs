using System;
using System.Reactive.Concurrency;

namespace Property.Objects.Abstractions
{
    /// <summary>
    /// Decides which Go calls reach the reload, as the filter of Filtered does.
    /// </summary>
    public interface IStrategyFactory
    {
        IObservable<object> Create(IObservable<object> goes);
    }

    /// <summary>
    /// A property whose next value is computed from its current one by a function.
    /// </summary>
    public abstract class FuncProperty<T> : PropertyBase<T>
    {
        protected FuncProperty(Func<T, T> getValueFunc, IReloaderPrototype<T> reloaderFactory)
            : base(reloaderFactory, default(T))
        {
            this._GetValueFunc = getValueFunc;
        }

        public void Go()
        {
            this._Reloader.Go();
        }

        protected override T LoadValue()
        {
            return _GetValueFunc(DebugValue);
        }


        private readonly Func<T, T> _GetValueFunc;
    }
}

namespace Property.Objects.Reactive.Abstractions
{
    using Property.Objects.Abstractions;

    /// <summary>
    /// A property loaded off the calling thread; once a visitor has set a scheduler, loaded values
    /// are applied on it.
    /// </summary>
    public abstract class AsyncFuncProperty<T> : FuncProperty<T>
    {
        protected AsyncFuncProperty(Func<T, T> getValueFunc, IReloaderPrototype<T> reloaderFactory)
            : base(getValueFunc, reloaderFactory)
        {
        }

        internal IScheduler ApplyScheduler { get; set; }

        protected override void ApplyValue(T value)
        {
            var scheduler = ApplyScheduler;
            if (scheduler == null)
                base.ApplyValue(value);
            else
                scheduler.Schedule(() => base.ApplyValue(value));
        }
    }

    public interface IPropertyVisitor<T>
    {
        void Visit(AsyncFuncProperty<T> property);
    }

    public static class PropertyVisitorExtensions
    {
        /// <summary>
        /// Lets the visitor visit the property and returns the same property.
        /// </summary>
        public static TProperty Accept<T, TProperty>(this TProperty property, IPropertyVisitor<T> visitor)
            where TProperty : AsyncFuncProperty<T>
        {
            visitor.Visit(property);
            return property;
        }
    }
}

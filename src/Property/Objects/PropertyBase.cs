/*
 * A property whose loads are driven by a reloader built in its constructor; subclasses give
 * LoadValue and may override Value and ApplyValue, and each applied value is announced before and
 * after it is stored.
 */
using System;
using System.ComponentModel;

namespace Property.Objects
{
    /// <summary>
    /// A value that a reloader loads: the reloader reads LoadValue, applies through ApplyValue and
    /// reports its status, which is kept as IsBusy.
    /// </summary>
    public abstract class PropertyBase<T> : IProperty<T>, INotifyPropertyChanging
    {
        protected PropertyBase(IReloaderPrototype<T> reloaderPrototype, T defaultValue)
        {
            if (reloaderPrototype == null)
                throw new ArgumentNullException("reloaderPrototype");

            // Set before the reloader exists, so Value holds defaultValue until the first load is
            // applied.
            this.ValueState = defaultValue;
            // LoadValue and ApplyValue pass as delegates of virtual methods, so the reloader calls
            // the subclass overrides.
            this._Reloader = reloaderPrototype.Create(LoadValue, ApplyValue, ApplyStatus);
        }

        protected abstract T LoadValue();

        public virtual T Value => ValueState;

        /// <summary>
        /// Reads the stored state directly, bypassing an overridden Value such as one that starts a
        /// load on every read.
        /// </summary>
        public T DebugValue => ValueState;

        public bool IsBusy { get; private set; }

        protected virtual void ApplyValue(T value)
        {
            // Changing fires before the store and Changed after, so handlers see the old value,
            // then the new one.
            OnPropertyChanging(nameof(Value));
            this.ValueState = value;
            OnPropertyChanged(nameof(Value));
        }

        private void ApplyStatus(bool isBusy)
        {
            this.IsBusy = isBusy;
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanging(string propertyName)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        protected readonly IReloader _Reloader;
        private T ValueState;
    }
}

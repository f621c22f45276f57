/*
 * Attaches a subscription to a property's PropertyChanging and PropertyChanged events when it is
 * constructed and detaches both on Dispose; subclasses override the empty handlers to react.
 */
using System;
using System.ComponentModel;

namespace Property.Subscriptions
{
    /// <summary>
    /// Hooks both notifications in the constructor; the property must implement
    /// INotifyPropertyChanging, or the cast throws InvalidCastException.
    /// </summary>
    public abstract class Subscription<T> : IDisposable
    {
        protected readonly IProperty<T> _Property;

        public Subscription(IProperty<T> property)
        {
            if (property == null) throw new ArgumentNullException("property");

            _Property = property;

            ((INotifyPropertyChanging)_Property).PropertyChanging += _Property_PropertyChanging;
            // The cast on the line above runs first, so a property without INotifyPropertyChanging
            // fails before any handler is attached.
            _Property.PropertyChanged += _Property_PropertyChanged;
        }

        protected virtual void _Property_PropertyChanged(object sender, PropertyChangedEventArgs e) { }

        protected virtual void _Property_PropertyChanging(object sender, PropertyChangingEventArgs e) { }

        /// <summary>
        /// As an explicit implementation, Dispose is reachable only through an IDisposable
        /// reference, such as the one the extension methods return.
        /// </summary>
        void IDisposable.Dispose()
        {
            ((INotifyPropertyChanging)_Property).PropertyChanging -= _Property_PropertyChanging;
            _Property.PropertyChanged -= _Property_PropertyChanged;
        }
    }
}

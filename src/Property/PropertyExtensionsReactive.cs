/*
 * Turns a property's change notifications into an observable of its current values.
 */
using System;
using System.ComponentModel;
using System.Reactive;
using System.Reactive.Linq;

namespace Property
{
	public static class PropertyExtensionsReactive
	{
		public static IObservable<T> ToObservable<T>(this IProperty<T> source)
		{
			if (source == null)
				throw new ArgumentNullException("source");

			// Only PropertyChanged events naming "Value" pass, and each is mapped to DebugValue as
			// read at that moment, not taken from the event arguments; Publish with RefCount lets
			// all subscribers share one handler, attached on the first subscribe and detached
			// after the last one unsubscribes.
			return Observable
					.FromEventPattern<PropertyChangedEventHandler, PropertyChangedEventArgs>(
						handler => new PropertyChangedEventHandler(handler), h => source.PropertyChanged += h, h => source.PropertyChanged -= h)
					.Where(o => o.EventArgs.PropertyName == "Value")
					.Select<EventPattern<PropertyChangedEventArgs>, T>(o => source.DebugValue)
					.Publish()
					.RefCount();
		}
	}
}

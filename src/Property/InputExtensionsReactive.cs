/*
 * Writes each element of the given sequence into the source's Input property, until the returned
 * subscription is disposed.
 */
using System;

namespace Property
{
	public static class InputExtensionsReactive
	{
		public static IDisposable FromObservable<T>(this IInput<T> source, IObservable<T> inputSequence)
		{
			if (source == null)
				throw new ArgumentNullException("source");

			return inputSequence.Subscribe(o => source.Input = o);
		}
	}
}

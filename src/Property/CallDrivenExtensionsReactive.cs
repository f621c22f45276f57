/*
 * Each element of the given sequence calls Go on the source once, until the returned subscription
 * is disposed.
 */
using System;

namespace Property
{
	public static class CallDrivenExtensionsReactive
	{
		public static IDisposable FromObservable<T>(this ICallDriven source, IObservable<T> inputSequence)
		{
			if (source == null)
				throw new ArgumentNullException("source");

			return inputSequence.Subscribe(o => source.Go());
		}
	}
}

namespace Property
{
	using System;

	/// <summary>
	/// Extension entry points that build worker and reloader prototypes. Each decorator wraps the
	/// prototype it is given, so the call order decides which decorator sees a completion first.
	/// </summary>
	public static class FunctionWorkerPrototypeExtensionsCallbacks
	{
		/// <summary>
		/// Creates a function worker that is prepared to catch exceptions thrown by the source worker, and respond to them with a given <see cref="Action{T}"/>.
		/// <para>The <paramref name="testMode"/> parameter is intended for unit testing. The returned function reloader will pretend to be the <paramref name="source"/> instead of the decorator.</para>
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="source"></param>
		/// <param name="handler">The response to exceptions</param>
		/// <param name="testMode"></param>
		/// <returns></returns>
		public static IFunctionWorkerPrototype<T> Catch<T>(this IFunctionWorkerPrototype<T> source, Action<Exception> handler, bool testMode = false)
			=> testMode
				? source
				: new Property.Workers.CatchFunctionWorkerDecoratorPrototype<T>(source, handler);

		/// <summary>
		/// Creates a function worker that is prepared to retry the result calculation up to a given number of tries.
		/// The total number of attempts may not be more than <paramref name="retryCount"/> or less than 1.
		/// <para>The succeeding worker starts after the preceding worker has finished, regardless of its success.</para>
		/// <para>The <paramref name="testMode"/> parameter is intended for unit testing. The returned function reloader will pretend to be the <paramref name="source"/> instead of the decorator.</para>
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="source"></param>
		/// <param name="retryCount"></param>
		/// <param name="testMode"></param>
		/// <returns></returns>
		public static IFunctionWorkerPrototype<T> Retry<T>(this IFunctionWorkerPrototype<T> source, int retryCount, bool testMode = false)
			=> testMode
				? source
				: new Property.Workers.RetryFunctionWorkerDecoratorPrototype<T>(source, retryCount);

		/// <summary>
		/// Creates a reloader that is prepared to execute a given <see cref="Action{T}"/> each time its function has completed running.
		/// <para>If the workers used to obtain the source <see cref="IFunctionWorkerPrototype{T}"/> run multiple threads, the reloader must be used in a single thread.</para>
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="source"></param>
		/// <returns></returns>
		public static IReloaderPrototype<T> Each<T>(this IFunctionWorkerPrototype<T> source)
		{
			// Checked here, unlike in the decorator shortcuts, because CallbackReloaderPrototype
			// stores the worker prototype without checking it and a null would only fail later in
			// Create.
			if (source == null) throw new ArgumentNullException("source");
			// Every reloader built from a worker prototype starts from this callback reloader.
			// First, Odd and Conditional are layered on top of it.
			return new Property.Reloaders.CallbackReloaderPrototype<T>(source);
		}

		/// <summary>
		/// Creates a reloader that is prepared to execute a first <see cref="Action{T}"/> after the source worker has completed.
		/// <para>If the workers used to obtain the source <see cref="IFunctionWorkerPrototype{T}"/> run multiple threads, the reloader must be used in a single thread.</para>
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="source"></param>
		/// <returns></returns>
		public static IReloaderPrototype<T> First<T>(this IFunctionWorkerPrototype<T> source)
			=> Each<T>(source).First<T>();

		/// <summary>
		/// Creates a reloader that is prepared to execute an odd-numbered <see cref="Action{T}"/> after the source worker has completed.
		/// <para>If the workers used to obtain the source <see cref="IFunctionWorkerPrototype{T}"/> run multiple threads, the reloader must be used in a single thread.</para>
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="source"></param>
		/// <returns></returns>
		public static IReloaderPrototype<T> Odd<T>(this IFunctionWorkerPrototype<T> source)
			=> Each<T>(source).Odd<T>();

		/// <summary>
		/// Creates a reloader that is prepared to execute a <see cref="Action{T}"/> after the source worker has completed, whenever a given condition evaluates to true.
		/// <para>If the workers used to obtain the source <see cref="IFunctionWorkerPrototype{T}"/> run multiple threads, the reloader must be used in a single thread.</para>
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="source"></param>
		/// <param name="condition"></param>
		/// <returns></returns>
		public static IReloaderPrototype<T> Conditional<T>(this IFunctionWorkerPrototype<T> source, Func<bool> condition)
			=> Each<T>(source).Conditional<T>(condition);

		/// <summary>
		/// Creates a reloader that is prepared to execute a <see cref="Action{T}"/> after the source worker has completed, whenever a condition on a given state evaluates to true.
		/// <para>If the workers used to obtain the source <see cref="IFunctionWorkerPrototype{T}"/> run multiple threads, the reloader must be used in a single thread.</para>
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="source"></param>
		/// <param name="condition"></param>
		/// <returns></returns>
		public static IReloaderPrototype<T> Conditional<T, TState>(this IFunctionWorkerPrototype<T> source, Func<TState, TState> getState, Func<TState, bool> condition)
			=> Each<T>(source).Conditional<T, TState>(getState, condition);
	}
}

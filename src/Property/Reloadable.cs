namespace Property
{
	/// <summary>
	/// Starts a chain: its extensions (Worker, Reactive, Async, Throttle, Delayed, Filtered) build
	/// the prototypes; the function to run is passed in later to Create.
	/// </summary>
	public class Reloadable<T>
	{
	}
}

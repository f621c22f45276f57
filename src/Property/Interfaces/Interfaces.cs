namespace Property.Interfaces
{
    /// <summary>
    /// A property whose value is loaded off the calling thread.
    /// </summary>
    public interface IAsyncProperty<T> : IProperty<T>
    {
    }

    /// <summary>
    /// A property that loads its value off the calling thread on every Go.
    /// </summary>
    public interface IAsyncCommandProperty<T> : IProperty<T>, ICallDriven
    {
    }

    /// <summary>
    /// A property that loads its value on the thread that calls Go.
    /// </summary>
    public interface ISyncCommandProperty<T> : IProperty<T>, ICallDriven
    {
    }
}

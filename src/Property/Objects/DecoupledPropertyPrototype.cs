namespace Property.Objects
{
    /// <summary>
    /// Holds the reloader prototype that every property created from this prototype shares.
    /// </summary>
    public abstract class DecoupledPropertyPrototype<T>
    {
        protected DecoupledPropertyPrototype(IReloaderPrototype<T> reloaderPrototype)
        {
            this._ReloaderPrototype = reloaderPrototype;
        }


        protected readonly IReloaderPrototype<T> _ReloaderPrototype;
    }
}

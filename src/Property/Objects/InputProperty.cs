namespace Property.Objects
{
    /// <summary>
    /// Setting Input makes the reloader Go; the reloader reads the current Input and applies it as
    /// Value.
    /// </summary>
    public class InputProperty<T> : PropertyBase<T>, IInputProperty<T>
    {
        public InputProperty(IReloaderPrototype<T> reloaderPrototype, T defaultValue = default(T))
            : base(reloaderPrototype, defaultValue)
        {
            this.InputState = defaultValue;
        }

        public T Input
        {
            get { return InputState; }
            set
            {
                this.InputState = value;
                this._Reloader.Go();
            }
        }

        protected override T LoadValue()
        {
            return Input;
        }


        private T InputState;
    }
}

/*
 * Builds validating input properties from a reloader prototype and a validator, passing both plus
 * a default value to each new instance.
 */
using Property.Objects;
using System;
using System.Collections.Generic;

namespace Property.Objects
{
    public class ValidationInputPropertyPrototype<T> : DecoupledPropertyPrototype<T>, IValidationInputPropertyPrototype<T>
    {
        public ValidationInputPropertyPrototype(IReloaderPrototype<T> reloaderPrototype, Func<T, IEnumerable<string>> validate) : base(reloaderPrototype)
        {
            this._Validate = validate;
        }

        /// <summary>
        /// Called on this class, defaultValue must be given, because only the interface declares a
        /// default. The validator is checked by the instance constructor, not here.
        /// </summary>
        public IValidationInputProperty<T> Create(T defaultValue)
        {
            return new PropertyInstance(this._ReloaderPrototype, this._Validate, defaultValue);
        }


        protected readonly Func<T, IEnumerable<string>> _Validate;

        /// <summary>
        /// Private subclass that exposes the protected base constructor, so only Create builds
        /// instances.
        /// </summary>
        private class PropertyInstance : ValidationInputProperty<T>, IValidationInputProperty<T>
        {
            public PropertyInstance(IReloaderPrototype<T> reloaderPrototype, Func<T, IEnumerable<string>> validate, T defaultValue) : base(reloaderPrototype, validate, defaultValue)
            {

            }
        }
    }
}

/*
 * Adds validation to an input property: each applied value goes through a validator, and its error
 * list is stored and reported through INotifyDataErrorInfo under the name Input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Property.Objects
{
    public class ValidationInputProperty<T> : InputProperty<T>, IValidatable, INotifyDataErrorInfo
    {
        protected ValidationInputProperty(IReloaderPrototype<T> reloaderPrototype, Func<T, IEnumerable<string>> validate, T defaultValue)
            : base(reloaderPrototype, defaultValue)
        {
            // Rejecting a null validator here makes the prototype's Create fail, instead of a
            // later value change.
            if (validate == null)
                throw new ArgumentNullException("validate");

            this._Validate = validate;
        }

        protected override void ApplyValue(T value)
        {
            // The base runs first, so Validate reads Input after the value is applied.
            base.ApplyValue(value);
            Validate();
        }


        public void Validate()
        {
            this.ValidationErrorsState = _Validate(Input);
            this.OnErrorsChanged(nameof(Input));
        }

        /// <summary>
        /// Before any validation the state is null, and OfType filters it out, giving false.
        /// Otherwise this is true when the list has any entry.
        /// </summary>
        public bool HasErrors =>
            new[]
            {
                ValidationErrorsState
            }
            .OfType<IEnumerable<string>>()
            .Select(o => o.Any())
            .FirstOrDefault();

        /// <summary>
        /// Returns the stored errors only for the name Input. Any other name, null included, gives
        /// null.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            return
                new[]
                {
                    nameof (Input)
                }
                .Where(o => o == propertyName)
                .Select(_ => ValidationErrorsState)
                .FirstOrDefault();
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        protected void OnErrorsChanged(string propertyName)
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }


        private readonly Func<T, IEnumerable<string>> _Validate;
        private IEnumerable<string> ValidationErrorsState;
    }
}

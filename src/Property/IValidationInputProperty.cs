/*
 * Declares Validate, and an input property reporting its errors through INotifyDataErrorInfo.
 */
using System.ComponentModel;

namespace Property
{
    public interface IValidatable
    {
        void Validate();
    }

    public interface IValidationInputProperty<T> : IInputProperty<T>, IValidatable, INotifyDataErrorInfo
    {
    }
}

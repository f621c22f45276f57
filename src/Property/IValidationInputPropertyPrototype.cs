/*
 * Contract for creating validating input properties, with an optional default value.
 */
namespace Property
{
    public interface IValidationInputPropertyPrototype<T>
    {
        IValidationInputProperty<T> Create(T defaultValue = default(T));
    }
}

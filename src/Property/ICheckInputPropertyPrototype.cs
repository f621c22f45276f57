/*
 * Contract for factories that create validated input properties, optionally seeded with a default
 * value.
 */
namespace Property {
  public interface ICheckInputPropertyPrototype<T> {
    ICheckInputProperty<T> Create(T defaultValue = default(T));
  }
}

/*
 * An input property that validates and reports errors through IDataErrorInfo.
 */
using System.ComponentModel;

namespace Property {
  public interface ICheckInputProperty<T> : IInputProperty<T>, IValidatable, IDataErrorInfo {
  }
}

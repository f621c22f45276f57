/*
 * Wraps an input property with a check function that turns the current input into an error
 * message, exposed through IDataErrorInfo for binding.
 */
#region Using Directives

using System.ComponentModel;

#endregion

namespace Property.Objects {
  public class CheckInputProperty<T> : InputProperty<T>, IValidatable, IDataErrorInfo {
    private readonly System.Func<T, string> _Check;
    private string ErrorState;

    protected CheckInputProperty(IReloaderPrototype<T> reloaderPrototype, System.Func<T, string> check, T defaultValue) : base(reloaderPrototype, defaultValue) {
      if (check == null)
        throw new System.ArgumentNullException(@"check");
      _Check = check;
    }

    /// <summary>
    /// Re-runs the check after each applied value, so Error follows the latest input.
    /// </summary>
    protected override void ApplyValue(T value) {
      base.ApplyValue(value);
      Validate();
    }

    public void Validate() {
      ErrorState = _Check(Input);
      OnPropertyChanged(@"Error");
    }

    #region IDataErrorInfo

    public string Error {
      get { return ErrorState; }
    }

    /// <summary>
    /// Ignores columnName and evaluates the check afresh, so every column reports the same message.
    /// </summary>
    public string this[string columnName] {
      get { return _Check(Input); }
    }

    #endregion IDataErrorInfo
  }
}

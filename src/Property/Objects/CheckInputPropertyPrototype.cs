/*
 * Keeps a reloader prototype and a check function and creates check-input properties that share
 * both.
 */
namespace Property.Objects {
  public class CheckInputPropertyPrototype<T> : DecoupledPropertyPrototype<T>, ICheckInputPropertyPrototype<T> {
    protected readonly System.Func<T, string> _Check;

    public CheckInputPropertyPrototype(IReloaderPrototype<T> reloaderPrototype, System.Func<T, string> check) : base(reloaderPrototype) {
      _Check = check;
    }

    /// <summary>
    /// A null check is stored here without complaint; the ArgumentNullException comes from the
    /// property constructor on each Create.
    /// </summary>
    public ICheckInputProperty<T> Create(T defaultValue) {
      return new PropertyInstance(_ReloaderPrototype, _Check, defaultValue);
    }

    /// <summary>
    /// Its public constructor forwards to the protected CheckInputProperty constructor.
    /// </summary>
    private class PropertyInstance : CheckInputProperty<T>, ICheckInputProperty<T> {
      public PropertyInstance(IReloaderPrototype<T> reloaderPrototype, System.Func<T, string> check, T defaultValue) : base(reloaderPrototype, check, defaultValue) {
      }
    }
  }
}

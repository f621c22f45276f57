/*
 * Extension that turns any reloader prototype into a check-input property prototype with the given
 * check.
 */
using System;
using Property.Objects;

namespace Property.Windows.Legacy {
  public static class ReloaderPrototypeExtensionsWindowsLegacy {
    public static ICheckInputPropertyPrototype<T> CheckInput<T>(this IReloaderPrototype<T> source, Func<T, string> check) {
      return new CheckInputPropertyPrototype<T>(source, check);
    }
  }
}

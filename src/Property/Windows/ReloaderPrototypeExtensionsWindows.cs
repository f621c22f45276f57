/*
 * Extension method that turns a reloader prototype into a prototype for validating input
 * properties with the given validator.
 */
using Property.Objects;
using System;
using System.Collections.Generic;

namespace Property.Windows
{
    public static class ReloaderPrototypeExtensionsWindows
    {
        public static IValidationInputPropertyPrototype<T> ValidationInput<T>(this IReloaderPrototype<T> source, Func<T, IEnumerable<string>> validate)
        {
            return new ValidationInputPropertyPrototype<T>(source, validate);
        }
    }
}

using System;
using System.Linq;
using Property;
using Property.Windows;

/// <summary>
/// Sets each argument as the input of a property that a worker reloads and validates, and prints
/// its value and its validation errors.
/// </summary>
static class Program
{
    static void Main(string[] args)
    {
        var property = new Reloadable<string>().Worker(true).Each()
            .ValidationInput(v => int.TryParse(v, out var n) ? n < 0 ? new[] { "negative" } : new string[0] : new[] { "not a number" })
            .Create("0");

        foreach (var arg in args)
        {
            property.Input = arg;
            Console.WriteLine("value {0}, errors: {1}", property.Value, string.Join(", ", property.GetErrors("Input").Cast<string>().DefaultIfEmpty("none")));
        }
    }
}

using System;
using System.IO;
using System.Linq;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;
using Property;
using Property.Windows;

/// <summary>
/// Sets each argument as the input of a property that a worker reloads and validates, and prints
/// its value and its validation errors; then stores a phone number for a contact in the
/// "Stealth" database and prints what reads back.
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

        using (var access = Access.NewAccess("Stealth"))
        {
            using (var command = access.Connection.CreateCommand())
            {
                command.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema.sql"));
                command.ExecuteNonQuery();
            }
            var contact = new Entity(EntityType.Contact, Guid.NewGuid());
            PhoneNumberOps.Insert(access, contact, new PhoneNumber { AreaCode = "030", LocalNumber = "1234567", Default = true });
            foreach (var number in PhoneNumberOps.ReadAll(access, contact))
                Console.WriteLine("contact {0}: phone ({1}) {2}", contact.Id, number.AreaCode, number.LocalNumber);
        }
    }
}

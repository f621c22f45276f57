using System;
using System.IO;
using System.Linq;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;
using Xunit;

/// <summary>
/// Each test opens the "Stealth" database, which lives in memory while a connection is open, and
/// lays the schema anew.
/// </summary>
public class DataTests : IDisposable
{
    readonly Access _Access = Access.NewAccess("Stealth");
    readonly Entity _Contact = new Entity(EntityType.Contact, Guid.NewGuid());

    public DataTests()
    {
        using (var command = _Access.Connection.CreateCommand())
        {
            command.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema.sql"));
            command.ExecuteNonQuery();
        }
    }

    public void Dispose() => _Access.Dispose();

    [Fact]
    public void PhoneNumberOpsInsertReadUpdateDelete()
    {
        var first = new PhoneNumber { AreaCode = "030", LocalNumber = "1234", Default = true };
        var second = new PhoneNumber { AreaCode = "040", LocalNumber = "5678", Extra = true };
        PhoneNumberOps.Insert(_Access, _Contact, new[] { first, second });
        PhoneNumberOps.Insert(_Access, new Entity(EntityType.Company, Guid.NewGuid()), new PhoneNumber { LocalNumber = "9" });

        Assert.Equal(new[] { first, second }.OrderBy(p => p.Id), PhoneNumberOps.ReadAll(_Access, _Contact).OrderBy(p => p.Id));
        Assert.Equal(first, PhoneNumberOps.ReadDefault(_Access, _Contact));

        first.LocalNumber = "4321";
        var third = new PhoneNumber { LocalNumber = "777" };
        PhoneNumberOps.Update(_Access, _Contact, new[] { first, third });
        Assert.Equal(new[] { first, third }.OrderBy(p => p.Id), PhoneNumberOps.ReadAll(_Access, _Contact).OrderBy(p => p.Id));

        PhoneNumberOps.Delete(_Access, _Contact, third.Id);
        Assert.Equal(new[] { first }, PhoneNumberOps.ReadAll(_Access, _Contact));
        Assert.Empty(PhoneNumberOps.FindCallers(_Access, Guid.NewGuid(), new PhoneNumber { AreaCode = " " }));
    }
}

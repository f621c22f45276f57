/*
 * Runs the database operation classes against a newly laid schema. The constructor runs the schema
 * script on the connection of this instance's Access. xUnit builds a new instance for each test,
 * so each test gets its own Access, and Dispose closes it. Each test inserts rows for one contact
 * entity, plus a decoy row for another entity or user, then reads, updates and deletes them. Lists
 * read back are sorted by Id on both sides before comparison, so no test depends on the order rows
 * are read in.
 */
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
    /// <summary>
    /// The Access must exist before the constructor body runs, because the schema script is
    /// executed on its connection.
    /// </summary>
    readonly Access _Access = Access.NewAccess("Stealth");
    /// <summary>
    /// Most rows in a test belong to this entity; its Guid is new for each instance.
    /// </summary>
    readonly Entity _Contact = new Entity(EntityType.Contact, Guid.NewGuid());

    public DataTests()
    {
        using (var command = _Access.Connection.CreateCommand())
        {
            // Schema.sql is read from the test output directory, so the build must copy it there;
            // if it is absent, File.ReadAllText throws and the constructor fails before any test
            // body runs.
            command.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema.sql"));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// xUnit calls this after each test, ending the connection that the test's rows live on.
    /// </summary>
    public void Dispose() => _Access.Dispose();

    [Fact]
    public void PhoneNumberOpsInsertReadUpdateDelete()
    {
        var first = new PhoneNumber { AreaCode = "030", LocalNumber = "1234", Default = true };
        var second = new PhoneNumber { AreaCode = "040", LocalNumber = "5678", Extra = true };
        PhoneNumberOps.Insert(_Access, _Contact, new[] { first, second });
        // A number owned by a company entity; the ReadAll below must leave it out of the contact's
        // results.
        PhoneNumberOps.Insert(_Access, new Entity(EntityType.Company, Guid.NewGuid()), new PhoneNumber { LocalNumber = "9" });

        // The comparison sorts both sides by Id and uses object equality, so Insert is expected to
        // have set Id on the objects passed in.
        Assert.Equal(new[] { first, second }.OrderBy(p => p.Id), PhoneNumberOps.ReadAll(_Access, _Contact).OrderBy(p => p.Id));
        // Only first was inserted with Default true, so it is the number ReadDefault is expected
        // to return.
        Assert.Equal(first, PhoneNumberOps.ReadDefault(_Access, _Contact));

        first.LocalNumber = "4321";
        var third = new PhoneNumber { LocalNumber = "777" };
        // Update gets first, now changed, and third, which has no Id yet; second is left out and
        // the next assertion expects it gone, so Update replaces the contact's whole set.
        PhoneNumberOps.Update(_Access, _Contact, new[] { first, third });
        Assert.Equal(new[] { first, third }.OrderBy(p => p.Id), PhoneNumberOps.ReadAll(_Access, _Contact).OrderBy(p => p.Id));

        // This delete can address third only because Update gave third an Id.
        PhoneNumberOps.Delete(_Access, _Contact, third.Id);
        Assert.Equal(new[] { first }, PhoneNumberOps.ReadAll(_Access, _Contact));
        // An unknown Guid with a blank area code is expected to find no callers.
        Assert.Empty(PhoneNumberOps.FindCallers(_Access, Guid.NewGuid(), new PhoneNumber { AreaCode = " " }));
    }

    [Fact]
    public void BusinessCardOpsInsertReadAllAndUpdateByPictureChangeType()
    {
        // A local factory, so each card gets its own BusinessCard object and therefore its own Id.
        BusinessCardLong Card(ChangeType change) => new BusinessCardLong { BusinessCard = new BusinessCard(), PictureChangeType = change };
        var kept = Card(ChangeType.None);
        var gone = Card(ChangeType.None);
        BusinessCardOps.Insert(_Access, _Contact, new[] { kept, gone });
        var read = BusinessCardOps.ReadAll(_Access, _Contact);
        Assert.Equal(new[] { kept.BusinessCard.Id, gone.BusinessCard.Id }.OrderBy(i => i), read.Select(c => c.BusinessCard.Id).OrderBy(i => i));
        // Every card read back is expected to report ChangeType.None and an empty picture stream.
        Assert.All(read, c => { Assert.Equal(ChangeType.None, c.PictureChangeType); Assert.Empty(c.PictureStream); });

        var added = Card(ChangeType.Create);
        gone.PictureChangeType = ChangeType.Delete;
        kept.PictureChangeType = ChangeType.Update;
        // The list mixes every case: kept is Update, gone is Delete, added is Create, and a new
        // None card was never inserted. The assertion expects only kept and added afterward, so
        // the Delete removes its card and the unsaved None card is not added.
        BusinessCardOps.Update(_Access, _Contact, new[] { kept, gone, added, Card(ChangeType.None) });
        Assert.Equal(new[] { kept.BusinessCard.Id, added.BusinessCard.Id }.OrderBy(i => i), BusinessCardOps.ReadAll(_Access, _Contact).Select(c => c.BusinessCard.Id).OrderBy(i => i));
    }

    [Fact]
    public void EmailAddressOpsInsertReadUpdateDelete()
    {
        // This entity's Id is also written to the User table below before its address is inserted.
        // That lets the test reach its default both as an entity and through
        // ReadUserDefaultEmailAddress by user Id.
        var user = new Entity(EntityType.Contact, Guid.NewGuid());
        using (var command = _Access.Connection.CreateCommand())
        {
            command.CommandText = "INSERT INTO [User] (UserId) VALUES (@id)";
            var id = command.CreateParameter();
            id.ParameterName = "@id";
            id.Value = user.Id;
            command.Parameters.Add(id);
            command.ExecuteNonQuery();
        }
        var home = new EmailAddress { Value = "home@example.org", Default = true };
        var work = new EmailAddress { Value = "work@example.org" };
        EmailAddressOps.Insert(_Access, _Contact, new[] { home, work });
        EmailAddressOps.Insert(_Access, user, new EmailAddress { Value = "user@example.org", Default = true });

        Assert.Equal(new[] { home, work }.OrderBy(e => e.Id), EmailAddressOps.ReadAll(_Access, _Contact).OrderBy(e => e.Id));
        Assert.Equal(home, EmailAddressOps.ReadDefault(_Access, _Contact));
        Assert.Equal("user@example.org", EmailAddressOps.ReadUserDefaultEmailAddress(_Access, user.Id).Value);
        // Three entities go in, with a company that has no addresses in the middle. The expected
        // result holds only _Contact and user, in input order, so entities without a default are
        // skipped rather than returned with a null address.
        var defaults = EmailAddressOps.ReadDefault(_Access, new[] { _Contact, new Entity(EntityType.Company, Guid.NewGuid()), user });
        Assert.Equal(new[] { _Contact, user }, defaults.Select(d => d.Entity));
        Assert.Equal(home, defaults[0].EmailAddress);

        var oldId = work.Id;
        work.Value = "job@example.org";
        // The single-address overload is expected to give work a new Id, as the next assertion
        // checks, while home stays as it was.
        EmailAddressOps.Update(_Access, _Contact, work);
        Assert.NotEqual(oldId, work.Id);
        Assert.Equal(new[] { home, work }.OrderBy(e => e.Id), EmailAddressOps.ReadAll(_Access, _Contact).OrderBy(e => e.Id));

        home.Value = "house@example.org";
        var added = new EmailAddress { Value = "new@example.org" };
        // The list overload gets home, now changed, and added, which is new; work is left out and
        // is expected to be gone afterward.
        EmailAddressOps.Update(_Access, _Contact, new[] { home, added });
        Assert.Equal(new[] { home, added }.OrderBy(e => e.Id), EmailAddressOps.ReadAll(_Access, _Contact).OrderBy(e => e.Id));

        EmailAddressOps.Delete(_Access, _Contact, home.Id);
        Assert.Equal(new[] { added }, EmailAddressOps.ReadAll(_Access, _Contact));
        // home was the only default and has been deleted, so ReadDefault is expected to return
        // null rather than promote added.
        Assert.Null(EmailAddressOps.ReadDefault(_Access, _Contact));
    }

    [Fact]
    public void PhotoOpsInsertReadAllUpdateByChangeTypeDelete()
    {
        // Photos use Keep, Add, Change and Delete, where business cards use None, Create, Update
        // and Delete.
        PhotoLong Photo(ChangeType change) => new PhotoLong { Photo = new Photo(), PictureChangeType = change };
        var kept = Photo(ChangeType.Keep);
        var gone = Photo(ChangeType.Keep);
        PhotoOps.Insert(_Access, _Contact, new[] { kept, gone });
        Assert.All(PhotoOps.ReadAll(_Access, _Contact), p => { Assert.Equal(ChangeType.Keep, p.PictureChangeType); Assert.Empty(p.PictureStream); });

        var added = Photo(ChangeType.Add);
        gone.PictureChangeType = ChangeType.Delete;
        kept.PictureChangeType = ChangeType.Change;
        // The same mix as for the cards: kept changes, gone is deleted, added is new, and an
        // uninserted Keep photo is passed but is not expected to be stored.
        PhotoOps.Update(_Access, _Contact, new[] { kept, gone, added, Photo(ChangeType.Keep) });
        Assert.Equal(new[] { kept.Photo.Id, added.Photo.Id }.OrderBy(i => i), PhotoOps.ReadAll(_Access, _Contact).Select(p => p.Photo.Id).OrderBy(i => i));

        // Delete by photo Id removes only that photo and leaves added.
        PhotoOps.Delete(_Access, _Contact, kept.Photo.Id);
        Assert.Equal(new[] { added.Photo.Id }, PhotoOps.ReadAll(_Access, _Contact).Select(p => p.Photo.Id));
    }

    [Fact]
    public void PostAddressOpsInsertReadUpdateDelete()
    {
        // office has all four parts; depot has only a street and a city.
        var office = new PostAddress { Street = "Main St 1", ZipCode = "10115", City = "Berlin", Country = "DE" };
        var depot = new PostAddress { Street = "Dock 4", City = "Hamburg" };
        PostAddressOps.Insert(_Access, _Contact, new[] { office, depot });
        // Neither address was flagged as default, yet Insert is expected to mark office, the first
        // in the list, as the default.
        Assert.True(office.IsDefault);
        // FullAddress puts the street first, then the zip code and city, then the country,
        // separated by commas. The depot check further down shows that absent parts leave no
        // separators behind.
        Assert.Equal("Main St 1, 10115 Berlin, DE", office.FullAddress);
        Assert.Equal(new[] { office, depot }.OrderBy(a => a.Id), PostAddressOps.ReadAll(_Access, _Contact).OrderBy(a => a.Id));
        Assert.Equal(office, PostAddressOps.ReadDefault(_Access, _Contact));

        depot.City = "Bremen";
        // The default moves from office to depot; office is also left out of the Update list and
        // is expected to be gone afterward.
        depot.IsDefault = true;
        office.IsDefault = false;
        var added = new PostAddress { City = "Kiel" };
        PostAddressOps.Update(_Access, _Contact, new[] { depot, added });
        var read = PostAddressOps.ReadAll(_Access, _Contact).OrderBy(a => a.Id).ToList();
        Assert.Equal(new[] { depot, added }.OrderBy(a => a.Id), read);
        // depot has no zip code or country, so its FullAddress is the street and the new city
        // alone.
        Assert.Equal("Dock 4, Bremen", read.Single(a => a.Id == depot.Id).FullAddress);
        Assert.Equal(depot, PostAddressOps.ReadDefault(_Access, _Contact));

        PostAddressOps.Delete(_Access, _Contact, depot.Id);
        Assert.Equal(new[] { added }, PostAddressOps.ReadAll(_Access, _Contact));
    }

    [Fact]
    public void UserExtensionOpsThroughAnAccessAndThroughStealth()
    {
        var user = Guid.NewGuid();
        // There are Insert overloads with and without an Access. The count of three through
        // _Access below shows that both reach the same database.
        UserExtensionOps.Insert(_Access, new UserExtension { UserId = user, Extension = "100" });
        UserExtensionOps.Insert(new UserExtension { UserId = user, Extension = "101" });
        UserExtensionOps.Insert(new UserExtension { UserId = Guid.NewGuid(), Extension = "100" });

        Assert.Equal(3, UserExtensionOps.ReadAll(_Access).Count);
        Assert.Equal(new[] { "100", "101" }, UserExtensionOps.ReadAll(_Access, user).Select(e => e.Extension).OrderBy(e => e));
        // Reading by extension string: "100" is held by two different users.
        Assert.Equal(2, UserExtensionOps.ReadAll(_Access, "100").Count);
        Assert.Equal(2, UserExtensionOps.ReadAll("100").Count);
        var extension = UserExtensionOps.Read(user, "101");
        Assert.Equal(user, extension.UserId);

        extension.IsRemoved = true;
        // After this Update marks the extension as removed, Read(user) and ReadAll(_Access, user)
        // are each expected to list only "100".
        UserExtensionOps.Update(extension);
        Assert.Equal(new[] { "100" }, UserExtensionOps.Read(user).Select(e => e.Extension));
        var first = UserExtensionOps.ReadAll(_Access, user).Single();
        first.Extension = "102";
        UserExtensionOps.Update(_Access, first);
        // After "100" is renamed to "102", this user no longer has a row for "100".
        Assert.Null(UserExtensionOps.Read(user, "100"));

        UserExtensionOps.Delete(first);
        UserExtensionOps.Delete(_Access, extension);
        Assert.Empty(UserExtensionOps.Read(user));
        // Of the three rows inserted, only the other user's "100" is expected to remain.
        Assert.Single(UserExtensionOps.ReadAll(_Access));
    }

    [Fact]
    public void LoadAllByIdsRunsNoQueryForNoIds()
    {
        // The format string is not SQL, so running it would throw; with an empty Id array the call
        // is expected to return an empty result without running a query.
        Assert.Empty(EntityDao.LoadAllByIds<Guid>(_Access, "not SQL {0}", new Guid[0], new Parameters()));
        // NewAccess is expected to throw ArgumentException for a name it has no database for.
        Assert.Throws<ArgumentException>(() => Access.NewAccess("Missing"));
    }
}

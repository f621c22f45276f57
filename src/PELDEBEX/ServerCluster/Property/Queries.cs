/*
 * Holds the SQL text, as static strings grouped by kind of record, that other code runs to find
 * contacts, companies and users and their email addresses, phone numbers, business cards, photos,
 * post addresses, extensions and client settings. Each query reads named parameters, some of them
 * spelled in ParameterName, and most skip rows whose Removed or IsRemoved flag is set. The phone
 * number templates hold a {0} slot that must be filled with a condition before they can run.
 */
using System;
using System.Linq;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Property
{
    public class Queries
    {
        /// <summary>
        /// Parameter names, each spelled as the queries read it; OwnerId is the user that manages
        /// the contact or company.
        /// </summary>
        public class ParameterName
        {
            public static readonly string EntityType = "@entityType";
            public static readonly string EntityId = "@entityId";
            public static readonly string OwnerId = "@managedBy";
            public static readonly string AreaCode = "@areaCode";
            public static readonly string LocalNumber = "@localNumber";
        }

        public class BusinessCard
        {
            public static readonly string BusinessCardsFromEntityQuery =
                @"SELECT BusinessCardId FROM BusinessCard WHERE EntityId = @entityId AND Removed = 0";
        }

        public class EmailAddress
        {
            public static readonly string DefaultEmailAddressFromEntityQuery =
                @"SELECT EmailAddressId FROM EmailAddress WHERE EntityId = @entityId AND Removed=0 AND [Default] = 1";

            public static readonly string DefaultEmailAddressFromUserIdQuery =
                @"SELECT EmailAddressId FROM EmailAddress WHERE EntityId IN
                (SELECT UserId FROM [User] WHERE UserId = @userId)
                AND Removed=0 AND [Default] = 1";

            public static readonly string EmailAddressesFromEntityQuery =
                "SELECT EmailAddressId FROM EmailAddress WHERE EntityId = @entityId AND Removed=0";

            public static readonly string FindEntityFromEmailAddressQuery =
                "SELECT EntityId FROM EmailAddress WHERE [EntityId] = @entityId AND [Value] = @emailAddress AND [EmailType] = @emailAddressType AND [Removed] = 0";

            /// <summary>
            /// Same check, run against SharedEmailAddress rows.
            /// </summary>
            public static readonly string FindSharedEntityFromEmailAddressQuery =
                "SELECT [EntityId] FROM [SharedEmailAddress] WHERE [EntityId] = @entityId AND [Value] = @emailAddress AND [EmailType] = @emailAddressType AND [Removed] = 0";

            public static readonly string FindAllEmailAddressQuery =
                @"
SELECT EmailAddress.EntityId, EmailAddress.Value, EmailAddress.Removed FROM EmailAddress
JOIN Contact ON Contact.ContactId = EmailAddress.EntityId
WHERE EmailAddress.Value = @emailAddress
AND EmailAddress.EntityType = @entityType
AND Contact.ManagedById = @managedBy
AND Contact.[CompanyId] NOT IN (SELECT CV.EntityId FROM CompanyVisibility CV WHERE CV.UserId = @userId AND CV.RowFilterType = @rowType)
AND EmailAddress.Removed=0
";
            public static readonly string GetProjectMemberFromEmailAddress =
                @"
SELECT TOP 1 Contact.ContactId
  FROM EmailAddress
  JOIN Contact
  ON EmailAddress.EntityId = Contact.ContactId
  JOIN ProjectMember
  ON ProjectMember.ContactId = Contact.ContactId
  AND ProjectMember.ProjectId = @projectId
  WHERE
  EmailAddress.Value = @email
  AND Contact.ManagedById = @managedById
  AND EmailAddress.Removed = 0
  AND ProjectMember.Removed = 0
";
            /// <summary>
            /// Returns whole rows rather than ids, and applies no email type filter, unlike
            /// FindEntityFromEmailAddressQuery.
            /// </summary>
            public static readonly string FindAllContactsFromEmailAddressQuery =
                @"SELECT * FROM EmailAddress WHERE EntityId = @entityId AND Value = @emailAddress AND Removed = 0";

            public static readonly string FindAllSharedContactsFromEmailAddressQuery =
                @"SELECT * FROM SharedEmailAddress WHERE EntityId = @entityId AND Value = @emailAddress AND Removed = 0";
        }

        public class PhoneNumber
        {
            /// <summary>
            /// A row matches when it is the default or is not marked extra, so several numbers can
            /// come back for one entity.
            /// </summary>
            public static readonly string DefaultPhoneNumberFromEntityQuery =
                "SELECT [PhoneNumberId] FROM [PhoneNumber] WHERE [EntityId] = @entityId AND ([Default] = 1 OR [Extra] = 0) AND [Removed] = 0";

            public static readonly string PhoneNumbersFromEntityQuery =
                "SELECT * FROM [PhoneNumber] WHERE [EntityId] = @entityId AND [Removed] = 0";

            public static readonly string FindEntitiesByPhoneNumberQuery =
                            "SELECT [Phonenumber].[EntityId] FROM [PhoneNumber] JOIN [Entity] ON [PhoneNumber].[EntityId] = [Entity].[EntityId] INNER JOIN [CompanyVisibility] ON [Entity].[CompanyId] = [CompanyVisibility].[EntityId] WHERE [PhoneNumber].[PhoneNumber] = @phoneNumber  AND UserId = @userId AND [CompanyVisibility].[RowFilterType] = @rowType AND [Entity].[Removed] = 0 AND [PhoneNumber].[Removed] = 0";
            public static string OwnedContactIdsQueryTemplate = @"
SELECT [ContactId]
  FROM [dbo].[PhoneNumber] P
  JOIN [dbo].[Contact] C ON C.[ContactId] = P.[EntityId]
  WHERE {0}
  AND P.[EntityType] = 1
  AND P.[Removed] = 0
  AND C.[Removed] = 0
  AND C.[ManagedById] = @managedBy
  AND C.[CompanyId] NOT IN (SELECT CV.EntityId FROM CompanyVisibility CV WHERE CV.UserId = @userId AND CV.RowFilterType = @rowType)";

            public static string SharedContactIdsQueryTemplate = @"
SELECT [ContactId]
  FROM [dbo].[SharedPhoneNumber] P
  JOIN [dbo].[SharedContact] C ON C.[ContactId] = P.[EntityId]
  WHERE {0}
  AND P.[EntityType] = 1
  AND P.[Removed] = 0
  AND C.[Removed] = 0
  AND C.[UserId] = @managedBy";

            public static string OwnedCompanyIdsQueryTemplate = @"
SELECT [CompanyId]
  FROM [dbo].[PhoneNumber] P
  JOIN [dbo].[Company] C ON C.[CompanyId] = P.[EntityId]
  WHERE {0}
  AND P.[EntityType] = 0
  AND P.[Removed] = 0
  AND C.[Removed] = 0
  AND C.[ManagedById] = @managedBy
  AND C.[CompanyId] NOT IN (SELECT CV.EntityId FROM CompanyVisibility CV WHERE CV.UserId = @userId AND CV.RowFilterType = @rowType)";

            public static string SharedCompanyIdsQueryTemplate = @"
SELECT [CompanyId]
  FROM [dbo].[SharedPhoneNumber] P
  JOIN [dbo].[SharedCompany] C ON C.[CompanyId] = P.[EntityId]
  WHERE {0}
  AND P.[EntityType] = 0
  AND P.[Removed] = 0
  AND C.[Removed] = 0
  AND C.[UserId] = @managedBy";
        }

        public class Photo
        {
            public static readonly string PhotosFromEntityQuery = @"SELECT PhotoId from Photo WHERE EntityId = @entityId AND Removed=0";
        }

        public class PostAddress
        {
            public static readonly string DefaultPostAddressFromEntityQuery =
                @"SELECT PostAddressId FROM PostAddress WHERE EntityId = @entityId AND Removed=0 AND [Default] = 1";

            public static readonly string PostAddressesFromEntityQuery =
                @"SELECT PostAddressId FROM PostAddress WHERE EntityId = @entityId AND Removed=0";
        }

        public class UserExtension
        {
            /// <summary>
            /// These queries test IsRemoved rather than the Removed column used above.
            /// </summary>
            public const string LoadUserExtensionByExtension = @"
                SELECT * FROM UserExtension WHERE Extension = @extension AND IsRemoved=0";

            public const string LoadUserExtensionByUserIdAndExtension = @"
                SELECT * FROM UserExtension WHERE UserId = @userId AND Extension = @extension AND IsRemoved=0";

            public const string LoadAllExtensionByUserId = @"
                SELECT * FROM UserExtension WHERE UserId = @userId AND IsRemoved=0";
        }

        public class ClientConfig
        {
            public static string LoadQuery =
                "SELECT *" +
                " FROM [ClientConfig] WHERE ([UserId] = @userId OR @userId IS NULL) AND ([ApplicationId] = @clientId OR @clientId IS NULL)";
        }
    }
}

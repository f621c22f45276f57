/*
 * Reads and writes UserExtension records by passing them to EntityDao<UserExtension>, and the
 * filtered lookups use the SQL in Queries.UserExtension. Each operation has an overload that takes
 * an existing Database.Access, so a caller can run several calls on one access. Most operations
 * also have an overload that opens its own access with NewAccess("Stealth") and disposes it when
 * the call returns. Reads that take a user id, an extension or both skip rows flagged IsRemoved.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Property
{
    public class UserExtensionOps
    {
        public static void Insert(Database.Access access, UserExtension userExtension)
        {
            EntityDao<UserExtension>.Insert(access, userExtension);
        }

        public static void Insert(UserExtension userExtension)
        {
            using (Database.Access access = Database.Access.NewAccess("Stealth"))
            {
                Insert(access, userExtension);
            }
        }

        /// <summary>
        /// Passes no query text from Queries, so the DAO decides which rows come back; the other
        /// LoadAll calls here pass the same 120.
        /// </summary>
        public static IList<UserExtension> ReadAll(Database.Access access)
        {
            return EntityDao<UserExtension>.LoadAll(access, 120);
        }

        /// <summary>
        /// Lists every extension row of the user that is not flagged IsRemoved.
        /// </summary>
        public static IList<UserExtension> ReadAll(Database.Access access, Guid userId)
        {
            Parameters parms = new Parameters();
            parms.Add("userId", userId);

            return EntityDao<UserExtension>.LoadAll(
                access,
                Queries.UserExtension.LoadAllExtensionByUserId,
                parms, 
                120);
        }

        /// <summary>
        /// Despite its singular name, this returns a list of the user's extensions, read on a fresh
        /// access.
        /// </summary>
        public static IList<UserExtension> Read(Guid userId)
        {
            using (Database.Access access = Database.Access.NewAccess("Stealth"))
            {
                return ReadAll(access, userId);
            }
        }

        /// <summary>
        /// Matches this extension across all users, so an extension held by several users yields
        /// several entries.
        /// </summary>
        public static IList<UserExtension> ReadAll(Database.Access access, string extension)
        {
            Parameters parms = new Parameters();
            parms.Add("extension", extension);

            return EntityDao<UserExtension>.LoadAll(
                access,
                Queries.UserExtension.LoadUserExtensionByExtension,
                parms,
                120);
        }

        public static IList<UserExtension> ReadAll(string extension)
        {
            using (Database.Access access = Database.Access.NewAccess("Stealth"))
            {
                return ReadAll(access, extension);
            }
        }

        /// <summary>
        /// Returns a single record through Load rather than LoadAll, matched on both the user and
        /// the extension.
        /// </summary>
        public static UserExtension Read(Guid userId, string extension)
        {
            using (Database.Access access = Database.Access.NewAccess("Stealth"))
            {
                Parameters parms = new Parameters();
                parms.Add("extension", extension);
                parms.Add("userId", userId);
                return EntityDao<UserExtension>.Load(access, Queries.UserExtension.LoadUserExtensionByUserIdAndExtension, parms);
            }
        }

        public static void Update(Database.Access access, UserExtension extension)
        {
            EntityDao<UserExtension>.Update(access, extension);
        }

        /// <summary>
        /// Opens a dedicated access, runs the update on it and disposes it afterwards.
        /// </summary>
        public static void Update(UserExtension extension)
        {
            using (Database.Access access = Database.Access.NewAccess("Stealth"))
            {
                Update(access, extension);
            }
        }

        public static void Delete(Database.Access access, UserExtension extension)
        {
            EntityDao<UserExtension>.Delete(access, extension);
        }

        /// <summary>
        /// Opens a dedicated access, runs the delete on it and disposes it afterwards.
        /// </summary>
        public static void Delete(UserExtension extension)
        {
            using (Database.Access access = Database.Access.NewAccess("Stealth"))
            {
                Delete(access, extension);
            }
        }
    }
}

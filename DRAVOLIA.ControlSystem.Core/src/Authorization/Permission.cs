using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DRAVOLIA.ControlSystem.Core.Authorization
{
    /// <summary>
    /// Represents a permission or a set of permission.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The settings for a permission could either grant or deny access, whether restricted or unrestricted. Unrestricted can also be designated as a set of restrictions of length zero.
    /// </para>
    /// <para>
    /// Multiple permissions can be specified in a chain using this constructor
    /// A permission that is part of the user's permission store is said to grant another permission if
    /// all its permission chains are a subset of the denied permission's chain. For example with the
    /// chain a.b.c, then permission a.b.c.d is part of a.b.c, and a.b, etc. are all subsets, while not a.b.d,
    /// or z are subsets. Hence a.b.c is the most restrictive granting permission IF the user is only checked against a.b.c
    /// and does not have any a.b.d or similar permissions in her/his permission store. If the user has more relaxed permission
    /// (for example a.b.d, then access by a.b.c checks will be also allowed, since the user has at least one permission
    /// chain that is a subset of the tested chain.
    /// </para>
    /// <para>
    /// Note, that a denied permission is never one of requests arbitrary subsets and vice versa, for example checking whether
    /// a user (whose permission store is a.b) has a permission c or a doesn't make sense and will return false because
    /// c isn't a subset of a.b and a isn't a proper subset of a.b - it is only checked whether one of the a.b chains
    /// is a subset of a.
    /// </para>
    /// </remarks>

    public class Permission
    {

        public const string PERM_CHAIN_SEPARATOR    = ".";
        public const string WILDCARD_SYMBOL         = "*";

        public ReadOnlyCollection<string> Permissions { get; }

        /// <summary>
        /// The wildcard is an empty chain, which is a prefix of every chain.
        /// </summary>
        public static Permission Wildcard => new Permission();

        private Permission()
        {
            Permissions = Array.AsReadOnly(new string[]{});
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="permissions">Permissions in the permission chain.</param>
        public Permission(params string[] permissions)
        {
            // Wraps the caller's array without copying it, so later changes to that array show
            // through.
            Permissions = Array.AsReadOnly(permissions);
        }

        /// <summary>
        /// Permission chain in string representation.
        /// </summary>
        /// <returns>Permission chain joined by '.', or '*' for a wildcard.</returns>
        public override string ToString() {

            // An empty chain is written as "*", which keeps FromString round-tripping.
            if (Permissions.Count == 0) return WILDCARD_SYMBOL;

            return string.Join(PERM_CHAIN_SEPARATOR, Permissions);
        }

        /// <summary>
        /// Create a permission (chain) from a string, using a dot as a chain separator
        /// </summary>
        /// <param name="str">String in a form of a chain. For example: "debug.drawings"</param>
        /// <returns>Permission chain.</returns>
        public static Permission FromString(string str)
        {
            // "*" becomes the empty chain; any other text is split on dots, so "a..b" holds an
            // empty element and "" gives a chain of one empty element.
            return str.Equals(WILDCARD_SYMBOL) ? Permission.Wildcard : new Permission(str.Split(PERM_CHAIN_SEPARATOR.ToCharArray()));
        }

        #region Overrides of Object

        protected bool Equals(Permission other)
        {
            // Order matters: a.b and b.a are different.
            return Permissions.SequenceEqual(other.Permissions);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // A Permission and a PermissionDefinition with the same chain are never equal, so
            // HashSet lookups in a store depend on the type stored.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((Permission)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines the hash of each element in order, which matches SequenceEqual and
                // keeps equal chains on equal hashes.
                int hash = 17;
                foreach (string permission in Permissions)
                    hash = hash * 31 + (permission?.GetHashCode() ?? 0);
                return hash;
            }
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;

namespace DRAVOLIA.ControlSystem.Core.Authorization
{
    /// <summary>
    /// Represents one permission in a <see cref="PermissionStore"/>.
    /// </summary>
    /// <remarks>For further information see <see cref="Permission"/></remarks>
    public class PermissionDefinition : Permission
    {
        #region Properties

        /// <summary>
        /// Permission should not be granted by <see cref="PermissionDefinition.IsPermissionGrantedBy"/> when other permission has no restriction, but current permission has.
        /// </summary>
        public bool ExplicitlyRequired { get; set; } = false;

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="permissions">Permissions in the permission chain.</param>
        /// <remarks>For more information see <see cref="Permission"/> constructor.</remarks>
        public PermissionDefinition(params string[] permissions) : base(permissions) { }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Decides if other permissions grants this permission.
        /// </summary>
        /// <param name="permission">Other permissions.</param>
        /// <returns>True when <paramref name="permission"/> grants this permission (and thus has the same and/or more rights restrictions), false otherwise.</returns>
        public bool IsPermissionGrantedBy(Permission permission)
        {
            // Permission is denied when permission chain is not long enough
            using (IEnumerator<string> thisElem = Permissions.GetEnumerator())
            using (IEnumerator<string> otherElem = permission.Permissions.GetEnumerator())
            {
                // Walks the granting chain; each of its elements must match this chain at the same
                // position. Example: store a.b grants a.b.c, but a.b.c.d does not grant a.b.c.
                while (otherElem.MoveNext())
                {
                    // The granting chain is longer than this one, so it is more restricted and
                    // cannot grant it.
                    if (!thisElem.MoveNext()) return false;

                    // Object.Equals on the two strings, so the comparison is ordinal and
                    // case-sensitive.
                    if (!Equals(thisElem.Current, otherElem.Current)) return false;
                }
            }

            // Permission is granted when is has more or the same number of constraints
            if (Permissions.Count == permission.Permissions.Count) return true;

            // Here the granting chain is a strict prefix, the wildcard included; only non-explicit
            // definitions accept that.
            return !ExplicitlyRequired;
        }

        #endregion Public Methods

        protected bool Equals(PermissionDefinition other)
        {
            // Two definitions with the same chain but different flags are unequal.
            return base.Equals(other) && ExplicitlyRequired == other.ExplicitlyRequired;
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Exact type check, so a Permission never equals a PermissionDefinition with the same
            // chain.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((PermissionDefinition)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // 397 spreads the chain hash before the flag is mixed in.
                return (base.GetHashCode() * 397) ^ ExplicitlyRequired.GetHashCode();
            }
        }
    }
}

/*
 * Persists a permission set as one string: each chain in its dotted form, or * for a wildcard,
 * joined by semicolons.
 */
using System.Collections.Generic;
using System.Linq;

namespace DRAVOLIA.ControlSystem.Core.Authorization
{
    /// <summary> Converts a set of permissions to and from its string representation. </summary>
    public class PermissionsStringSerializer
    {
        public const string PERM_INSTANCE_SEPARATOR = ";";

        public static string ToString(ISet<Permission> permissions)
        {
            return string.Join(PERM_INSTANCE_SEPARATOR, permissions.Select(p => p.ToString()));
        }

        public static ISet<Permission> FromString(string str)
        {
            string[] parts = str.Split(PERM_INSTANCE_SEPARATOR.ToCharArray());
            var permissions = new HashSet<Permission>();

            foreach (string part in parts)
            {
                // Empty parts are skipped, so an empty string gives an empty set and "a.b;;*"
                // gives a.b plus the wildcard.
                if (string.IsNullOrWhiteSpace(part)) continue;

                permissions.Add(Permission.FromString(part));
            }

            return permissions;
        }
    }
}

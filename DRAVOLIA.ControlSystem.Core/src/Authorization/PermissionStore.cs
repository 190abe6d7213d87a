using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using DRAVOLIA.ControlSystem.Core.Database;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.Core.Authorization
{

    /// <summary> Stores user permission as a list of permission chains.</summary>
    /// <remarks><para>For more information see <see cref="Permission"/></para></remarks>
    public class PermissionStore : Entity, ICloneable
    {
        #region Properties

        /// <summary>
        /// Not mapped; the set is stored through PermissionsEf as one string column.
        /// </summary>
        [NotMapped]
        public ISet<Permission> Permissions { get; private set; } = new HashSet<Permission>();

        private string PermissionsEf
        {
            get { return PermissionsStringSerializer.ToString(Permissions); }
            // Loading from the database replaces the whole set with a new instance.
            set { Permissions = PermissionsStringSerializer.FromString(value); }
        }

        #endregion Properties

        #region Constructors

        public PermissionStore() { }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Returns this so that calls can be chained, as Wildcard does.
        /// </summary>
        public PermissionStore AddPermission(Permission permission)
        {
            Permissions.Add(permission);
            return this;
        }

        public PermissionStore RemovePermission(Permission permission)
        {
            Permissions.Remove(permission);
            return this;
        }

        /// <summary>
        /// Decides if the <see cref="PermissionStore"/> contains the permission.
        /// </summary>
        /// <param name="permission">Queried permission.</param>
        /// <returns>True if the <paramref name="permission"/> is in <see cref="PermissionStore"/>, false otherwise.</returns>
        /// <remarks><para>Note: Only subsets of permissions are checked, arbitary subset cannot accidentally grant permission. <see cref="PermissionStore"/></para></remarks>
        public bool HasPermission(PermissionDefinition permission)
        {
            // A single granting entry is enough. For example, a store with a wildcard and Service
            // passes the Service check.
            return Permissions.Any(permission.IsPermissionGrantedBy);
        }

        #endregion Public Methods
        
        internal static void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Persisted in DB, but black box

            modelBuilder.Entity<PermissionStore>()
                .Property("PermissionsEf");

        }

        public object Clone() {

            var permStore = new PermissionStore();

            // Copies the references to the entries; Permission chains are read-only, so sharing
            // them is harmless.
            Permissions.ForEach(p => permStore.Permissions.Add(p));

            return permStore;
        }

        /// <summary>
        /// Builds a new store on each access, so callers may change it freely.
        /// </summary>
        public static PermissionStore Wildcard => new PermissionStore().AddPermission(Authorization.Permission.Wildcard);
    }
}

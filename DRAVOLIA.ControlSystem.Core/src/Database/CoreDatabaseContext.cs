/*
 * EF Core context over the SQLite database for users, start configurations, module configurations,
 * licenses and materials. The connectionName constructor makes OnConfiguring look up a named
 * connection string in the application config. The options constructor receives a ready
 * configuration, as the in-memory service does, and OnConfiguring then leaves it untouched.
 */
using System.Configuration;
using Microsoft.EntityFrameworkCore;
using DRAVOLIA.ControlSystem.Core.Authorization;
using DRAVOLIA.ControlSystem.Core.Licensing;
using DRAVOLIA.ControlSystem.Core.Machine.StartConfig;
using DRAVOLIA.ControlSystem.Core.Material;
using DRAVOLIA.ControlSystem.Core.Modularity;
using DRAVOLIA.ControlSystem.Core.Properties;

namespace DRAVOLIA.ControlSystem.Core.Database {
	public class CoreDatabaseContext : DbContext
	{
		public virtual DbSet<User> Users { get; set; }
		public virtual DbSet<StartConfiguration> StartConfigurations { get; set; }
		public virtual DbSet<ModuleConfiguration> ModuleConfigurations { get; set; }
		public virtual DbSet<ModuleLicense> LicenseInfos { get; set; }
		public virtual DbSet<MaterialDefinition> Materials { get; set; }

		private readonly string connectionName = null;
		
		protected CoreDatabaseContext() { }

		internal CoreDatabaseContext( string connectionName ) {
			this.connectionName = connectionName;
		}

		internal CoreDatabaseContext( DbContextOptions options ) : base( options ) {
			
		}

		protected override void OnConfiguring( DbContextOptionsBuilder optionsBuilder ) {
			// True when the context was built from DbContextOptions; returning keeps the supplied
			// provider instead of switching to the named connection.
			if ( optionsBuilder.IsConfigured ) return;
			optionsBuilder.UseSqlite( ConfigurationManager.ConnectionStrings[connectionName].ConnectionString );
		}

		/// <summary>
		/// Model details beyond EF conventions come from static helpers on StartConfiguration and
		/// PermissionStore.
		/// </summary>
		protected override void OnModelCreating( ModelBuilder modelBuilder ) {
			StartConfiguration.OnModelCreating( modelBuilder );
			PermissionStore.OnModelCreating(modelBuilder);
		}
	}
}

/*
 * Database service whose contexts all share one open SQLite in-memory connection. Data written
 * through one context is therefore visible to the next for as long as that connection stays open.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace DRAVOLIA.ControlSystem.Core.Database {
	public class InMemoryDatabaseService : IDatabaseService {
		private readonly DbContextOptions<CoreDatabaseContext> options;

		internal InMemoryDatabaseService() {
			// In-memory database only exists while the connection is open
			SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder { DataSource = ":memory:" };
			string connectionString = builder.ToString();
			SqliteConnection connection = new SqliteConnection( connectionString );
			connection.Open();

			// The options hold the opened connection object rather than a connection string, so EF
			// reuses it instead of opening a new, empty database.
			options = new DbContextOptionsBuilder<CoreDatabaseContext>().UseSqlite( connection ).Options;
		}

		private bool created = false;
		public CoreDatabaseContext CreateDatabaseContext() {
			CoreDatabaseContext ctx = new CoreDatabaseContext( options );
			// The schema is created on the first context only; later contexts reuse it through the
			// shared connection.
			if ( !created ) {
				ctx.Database.EnsureCreated();
				created = true;
			}
			return ctx;
		}
	}
}

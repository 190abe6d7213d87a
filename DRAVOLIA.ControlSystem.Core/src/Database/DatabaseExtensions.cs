/*
 * Extension helpers for bulk deletion and for short-lived context sessions that save on
 * completion.
 */
using System;
using Microsoft.EntityFrameworkCore;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.Core.Database
{
	internal static class DatabaseExtensions
	{
		public static void DeleteAll<TEntity>(this DbContext context) where TEntity : class {
			// Only marks the entities as Deleted; the rows are removed on the next SaveChanges.
			context.Set<TEntity>().ForEach( e => context.Entry( e ).State = EntityState.Deleted );
		}

		public static void DatabaseSession( this IDatabaseService dbService, Action<CoreDatabaseContext> contextAction ) {
			// The context is disposed even if the action throws; in that case SaveChanges is
			// skipped and nothing is written.
			using ( CoreDatabaseContext ctx = dbService.CreateDatabaseContext() ) {
				contextAction.Invoke( ctx );
				ctx.SaveChanges();
			}
		}
	}
}

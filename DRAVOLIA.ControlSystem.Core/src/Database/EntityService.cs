/*
 * Base for services that keep all entities of one type in memory and write changes through one
 * long-lived context. At construction it loads every row untracked into an observable list, which
 * it exposes read-only. Each add, delete or update first stages the change and publishes the
 * resulting set as EntitiesDirty for Validate overrides. It then saves and detaches, and only
 * after that updates the in-memory list. If Validate or SaveChanges throws, the list stays as it
 * was.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using DRAVOLIA.Util;


namespace DRAVOLIA.ControlSystem.Core.Database {
	public abstract class EntityService<TEntity> : DisposableBase where TEntity : Entity {
		/// <summary>
		/// Holds the collection as it will look after the pending operation and is set just before
		/// each save; it is null until the first change.
		/// </summary>
		protected IReadOnlyCollection<TEntity> EntitiesDirty {
			get;
			private set;
		}

		protected ReadOnlyObservableCollection<TEntity> Entities { get; }

		protected CoreDatabaseContext DbContext { get; }

		private readonly ObservableCollection<TEntity> entities = new ObservableCollection<TEntity>();
		
		protected EntityChangeTracker<TEntity> changeTracker = null;

		internal EntityService( IDatabaseService dbService ) {
			DbContext = dbService.CreateDatabaseContext();
			// Rows are loaded before the list is wrapped, so no CollectionChanged fires for the
			// initial rows.
			GetEntities().ForEach( entities.Add );
			Entities = new ReadOnlyObservableCollection<TEntity>( entities );
		}

		protected virtual IQueryable<TEntity> GetEntities() {
			return DbContext.Set<TEntity>().AsNoTracking();
		}
		
		protected virtual void AddEntity( TEntity entity ) {
			AddEntityRange( entity.SingleEnumerable() );
		}

		protected virtual void AddEntityRange( IEnumerable<TEntity> entityRange ) {
			DbContext.AddRange( entityRange );
			// E.g. with A and B loaded, adding C sets EntitiesDirty to [A, B, C] while Entities
			// still holds only A and B. entityRange is enumerated several times, so pass a
			// materialized collection.
			EntitiesDirty = Entities.Concat( entityRange ).ToList();
			SaveAndDetach( entityRange );
			entityRange.ForEach( e => entities.Add( e ) );
		}

		protected virtual void DeleteEntity( TEntity entity ) {
			DeleteEntityRange( entity.SingleEnumerable() );
		}

		protected virtual void DeleteEntityRange( IEnumerable<TEntity> entityRange ) {
			DbContext.RemoveRange( entityRange );
			// Removal relies on the entities' equality; deleting B from [A, B, C] leaves
			// EntitiesDirty as {A, C}.
			HashSet<TEntity> dirty = new HashSet<TEntity>( Entities );
			entityRange.ForEach( e => dirty.Remove( e ) );
			EntitiesDirty = dirty;
			
			SaveAndDetach( entityRange );
			
			entityRange.ForEach( e => entities.Remove( e ) );
		}

		protected virtual void UpdateEntity( TEntity entity ) {
			UpdateEntityRange( entity.SingleEnumerable() );
		}

		protected virtual void UpdateEntityRange( IEnumerable<TEntity> entityRange ) {
			entityRange.Select( e => DbContext.Entry( e ) ).ForEach( e => e.State = EntityState.Modified );
			// An update changes instances already in the list, so the current collection already
			// is the final set.
			EntitiesDirty = Entities;
			SaveAndDetach( entityRange );
		}

		protected virtual void SaveEntityChanges() {
			// A throw from Validate stops the save; SaveAndDetach still detaches the staged
			// entities.
			Validate();
			DbContext.SaveChanges();
		}

		protected override void Dispose( bool disposing ) {
			DisposeObject( DbContext );
		}

		/// <summary>
		/// Hook called before every save, with EntitiesDirty already set for the pending operation.
		/// </summary>
		protected virtual void Validate() { }

		/// <summary>
		/// Detaches the entities whether the save succeeds or throws, so the context holds no stale
		/// instances and a refused change is not written by a later save.
		/// </summary>
		private void SaveAndDetach( IEnumerable<TEntity> entityRange ) {
			try {
				SaveEntityChanges();
			} finally {
				Detach( entityRange );
			}
		}

		private void Detach( IEnumerable<TEntity> entityRange ) {
			entityRange.Select( e => DbContext.Entry( e ) ).ForEach( e => e.State = EntityState.Detached );
		}
	}
}

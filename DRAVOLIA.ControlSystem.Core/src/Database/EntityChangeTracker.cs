/*
 * Turns property changes of entities in an observable collection into a single EntityChanged event
 * that carries the changed entity. It subscribes to every entity present at construction, then
 * follows the collection's add and remove notifications to attach or detach its handler. Dispose
 * drops all of those subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.Core.Database {
	public class EntityChangeTracker<TEntity> : DisposableBase where TEntity : Entity {
		public event EventHandler<TEntity> EntityChanged;

		protected ReadOnlyObservableCollection<TEntity> Entities { get; private set; }

		public EntityChangeTracker( ReadOnlyObservableCollection<TEntity> entityCollection ) {
			Entities = entityCollection;
			Entities.ForEach( e => e.PropertyChanged += EntityOnPropertyChanged );
			((INotifyCollectionChanged) entityCollection).CollectionChanged += EntityCollectionOnCollectionChanged;
		}

		private void EntityCollectionOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs ev ) {
			// A Replace notification fills both NewItems and OldItems, so both branches can run
			// for one change.
			if ( !ev.NewItems.IsEmpty() ) {
				EntitiesAdded( ev.NewItems.Cast<TEntity>() );
			}
			if ( !ev.OldItems.IsEmpty() ) {
				EntitiesRemoved( ev.OldItems.Cast<TEntity>() );
			}
		}

		/// <summary>
		/// Overrides must call the base implementation, or added entities stop being observed.
		/// </summary>
		protected virtual void EntitiesAdded(IEnumerable<TEntity> entities) {
			entities.ForEach(e => e.PropertyChanged += EntityOnPropertyChanged );
		}

		protected virtual void EntitiesRemoved( IEnumerable<TEntity> entities ) {
			entities.ForEach( e => e.PropertyChanged -= EntityOnPropertyChanged );
		}

		private void EntityOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs) {
			if(!(sender is TEntity entity)) return;
			EntityChanged.InvokeSafe( this, entity );
		}

		protected override void Dispose( bool disposing ) {
			if ( !disposing ) return;
			// Unsubscribes before Entities is cleared, since the entities can no longer be reached
			// afterwards; a second Dispose finds Entities null and does nothing.
			Entities?.ForEach( e => e.PropertyChanged -= EntityOnPropertyChanged );
			if ( Entities != null )
				((INotifyCollectionChanged) Entities).CollectionChanged -= EntityCollectionOnCollectionChanged;
			Entities = null;
			// Clearing EntityChanged releases outside subscribers, such as the save action in
			// AutoSaveEntityHandler.
			EntityChanged = null;
		}
	}
}

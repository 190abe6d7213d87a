/*
 * Change tracker that calls the given save action with an entity whenever one of its properties
 * changes. This covers entities already in the collection and ones added to it later.
 */
using System.Collections.ObjectModel;

namespace DRAVOLIA.ControlSystem.Core.Database {
	public class AutoSaveEntityHandler<TEntity> : EntityChangeTracker<TEntity> where TEntity : Entity {
		public AutoSaveEntityHandler(ReadOnlyObservableCollection<TEntity> entityCollection, System.Action<TEntity> saveAction ) : base( entityCollection ) {
			EntityChanged += ( s, entity ) => saveAction.Invoke( entity );
		}
	}
}

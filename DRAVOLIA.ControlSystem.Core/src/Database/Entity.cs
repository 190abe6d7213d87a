/*
 * Base for persisted entities: an integer primary key plus the property-change notification
 * inherited from NotifyBase.
 */
using System.ComponentModel.DataAnnotations;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.Core.Database {
	public abstract class Entity : NotifyBase {
		[Key]
		public int Id { get; protected set; }

		protected Entity() { }
		protected Entity(int id) {
			Id = id;
		}
	}
}

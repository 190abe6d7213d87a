/*
 * Persisted start point and rotation for a program run. They are stored in private locationX,
 * locationY, locationZ and rotation members, which OnModelCreating maps explicitly; the exposed
 * Vector3 and Angle properties are not mapped. TransformPoint rotates a point's XY by Rotation,
 * keeps its Z, then adds Location.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using DRAVOLIA.ControlSystem.Core.Database;
using DRAVOLIA.Geometry;
using Microsoft.EntityFrameworkCore;

namespace DRAVOLIA.ControlSystem.Core.Machine.StartConfig
{
	public class StartConfiguration : Entity
    {
		private double locationX { get; set; }
		private double locationY { get; set; }
		private double locationZ { get; set; }
		private int index;

		public int Index
		{
			get { return index; }
			internal set { SetProperty(ref index, value); }
		}

		[NotMapped]
		public Vector3 Location
		{
			get
			{
				// A new vector is built on each read, so to change the stored location, assign
				// Location itself.
				return new Vector3(locationX, locationY, locationZ);
			}
			internal set
			{
				locationX = value.X;
				locationY = value.Y;
				locationZ = value.Z;
				OnPropertyChanged(nameof(Location));
			}
		}

		private double rotation;

		[NotMapped]
		public Angle Rotation
		{
			get { return Angle.FromDeg(rotation); }
			internal set
			{
				rotation = value.Degrees;
				OnPropertyChanged(nameof(Rotation));
			}
		}

		private string name;

		public string Name
		{
			get
			{
				return name;
			}

			internal set
			{
				SetProperty(ref name, value);
			}
		}

		public StartConfiguration() : this(Vector3.Zero, Angle.Zero)
		{
		}

		public StartConfiguration(Vector3 location, Angle rotation)
		{
			Location = location;
			Rotation = rotation;
		}

		internal static void OnModelCreating(ModelBuilder modelBuilder)
		{
			// The members are named by string because they are private, so renaming one means
			// updating these names.
			modelBuilder.Entity<StartConfiguration>().Property("rotation");
			modelBuilder.Entity<StartConfiguration>().Property("locationX");
			modelBuilder.Entity<StartConfiguration>().Property("locationY");
			modelBuilder.Entity<StartConfiguration>().Property("locationZ");
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			// The rotation is applied before the offset, so Location itself is never rotated.
			Vector2 rotated = MyMath.RotateVector2(point, Rotation);
			return new Vector3(rotated, point.Z) + Location;
		}
	}
}

/*
 * Computes a program's XY bounding box by replaying it through CncProgramDiscretization. The
 * receiver folds every reported segment end into running minimum and maximum values. Arcs are
 * linearized with a maximum error of 0.25, so arc extents come from their linearized points.
 */
using System;

using DRAVOLIA.ControlSystem.Core.Cnc.Commands;
using DRAVOLIA.ControlSystem.Core.Machine;
using DRAVOLIA.ControlSystem.Core.Machine.StartConfig;
using DRAVOLIA.Geometry;

namespace DRAVOLIA.ControlSystem.Core.Cnc {

	/// <summary>
	/// Utility class working with cnc programs.
	/// </summary>
	public static class CncProgramUtils {

		/// <summary>
		/// Calculates bounding box of cnc program. In case you pass start configuration, it is taken into account.
		/// </summary>
		/// <param name="def">Cnc program definition, not compiled!</param>
		/// <param name="startConfig">Current start config</param>
		/// <returns></returns>
		public static Rectangle2D CalculateBoundingBox(CncProgramDefinition def, StartConfiguration startConfig = null) {
			double minX = double.MaxValue;
			double minY = double.MaxValue;
			double minZ = double.MaxValue;

			double maxX = double.MinValue;
			double maxY = double.MinValue;
			double maxZ = double.MinValue;

			Action<Vector3> processPoint = point => {
				minX = Math.Min( minX,  point.X );
				minY = Math.Min(minY,point.Y);
				minZ = Math.Min(minZ, point.Z);

				maxX = Math.Max(maxX, point.X);
				maxY = Math.Max(maxY,point.Y);
				maxZ = Math.Max(maxZ, point.Z);
			};

			// Only the first segment's start is added, because every later start equals the
			// previous segment's end; that start is the position set by the program's first move.
			bool fromProcessed = false;
			Action<CncProgramDiscretization.PositionInfo, CncProgramDiscretization.PositionInfo, MoveType> movement = 
				(from, to, type) => {
					if (!fromProcessed) {
						fromProcessed = true;
						processPoint(from.Position);
					}
					
					processPoint(to.Position);
				};

			var receiver = new ProgramPathBuilder(movement);

			var discretizer = new CncProgramDiscretization() {
				Linearizer = new Linearizer() {MaxError = 0.25}
			};

			
			discretizer.BuildPath(def, receiver, startConfig);

			// If no segment was reported, for example in a program with at most one move, the
			// bounds stay at double.MaxValue and double.MinValue.
			return new Rectangle2D(minX, maxX, minY, maxY);
		}

		/// <summary>
		/// This adapter forwards only Movement to the lambda; M commands fall to the base class's
		/// empty handler.
		/// </summary>
		private class ProgramPathBuilder : CncProgramDiscretization.DiscretizationReceiver {

			private Action<CncProgramDiscretization.PositionInfo, CncProgramDiscretization.PositionInfo, MoveType> movement;

			public ProgramPathBuilder(Action<CncProgramDiscretization.PositionInfo, CncProgramDiscretization.PositionInfo, MoveType> movement) {
				this.movement = movement;
			}

			public override void Movement(CncProgramDiscretization.PositionInfo from, CncProgramDiscretization.PositionInfo to, MoveType moveType) {
				movement(from, to, moveType);
			}
		}
	}
}

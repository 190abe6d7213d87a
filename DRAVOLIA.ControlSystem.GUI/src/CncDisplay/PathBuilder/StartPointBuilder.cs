/*
 * Sends an L-shaped start marker to the callback: two segments from the origin, each
 * START_POINT_SIZE long.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using DRAVOLIA.ControlSystem.Core.Cnc;
using DRAVOLIA.ControlSystem.Core.Machine;
using DRAVOLIA.Geometry;
using Double = System.Double;
using Point = System.Windows.Point;

namespace DRAVOLIA.ControlSystem.GUI.CncDisplay.PathBuilder
{
	[Export]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	class StartPointBuilder
	{
		private const int START_POINT_SIZE = 3;

		[ImportingConstructor]
		public StartPointBuilder()
		{
		}

		public void BuildPath(Action<Vector3, Vector3> addLineAction)
		{
			// With size 3 these are (0,0,0)→(3,0,0) along X and (0,0,0)→(0,3,0) along Y.
			addLineAction(Vector3.Zero, new Vector3(START_POINT_SIZE, 0, 0));
			addLineAction(Vector3.Zero, new Vector3(0, START_POINT_SIZE, 0));
		}
	}
}

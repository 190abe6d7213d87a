/*
 * Turns a CNC program into drawing callbacks: BuildPath wraps the two delegates in a receiver and
 * runs the discretisation, which reports movements and M commands to it.
 */
using System;
using System.ComponentModel.Composition;
using DRAVOLIA.ControlSystem.Core.Cnc;
using DRAVOLIA.ControlSystem.Core.Cnc.Commands;
using DRAVOLIA.Geometry;
using static DRAVOLIA.ControlSystem.Core.Cnc.CncProgramDiscretization;

namespace DRAVOLIA.ControlSystem.GUI.CncDisplay.PathBuilder
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    class ToolpathBuilder
    {
        /// <summary>
        /// One discretisation object serves every BuildPath call of this instance.
        /// </summary>
        readonly CncProgramDiscretization discretization = new CncProgramDiscretization();

        [ImportingConstructor]
        public ToolpathBuilder()
        {

        }

        public void BuildPath(CncProgramDefinition cncProgram, Action<PositionInfo, PositionInfo, MoveType> addLine, Action<MCommand, Vector3> mCommand)
        {
            // A new receiver per call, so delegates from one build never reach another.
            var discretizationReceiver = new DiscretizationReceiver(addLine, mCommand);

            discretization.BuildPath(cncProgram, discretizationReceiver, null);
        }

        /// <summary>
        /// Adapts the abstract receiver to plain delegates.
        /// </summary>
        private class DiscretizationReceiver : CncProgramDiscretization.DiscretizationReceiver
        {
            private Action<PositionInfo, PositionInfo, MoveType> addLine;
            private Action<MCommand, Vector3> mCommand;

            public DiscretizationReceiver(Action<PositionInfo, PositionInfo, MoveType> addLine, Action<MCommand, Vector3> mCommand)
            {
                this.addLine = addLine;
                this.mCommand = mCommand;
            }

            /// <summary>
            /// Null-conditional calls let a caller pass null for either delegate.
            /// </summary>
            public override void Movement(PositionInfo from, PositionInfo to, MoveType moveType)
            {
                addLine?.Invoke(from, to, moveType);
            }

            /// <summary>
            /// Pairs the command with the base receiver's LastPosition.
            /// </summary>
            public override void MCommand(MCommand command)
            {
                mCommand?.Invoke(command, LastPosition);
            }
        }
    }

}

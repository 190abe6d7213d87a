using System;
using DRAVOLIA.ControlSystem.Core.Cnc;
using DRAVOLIA.ControlSystem.Core.Cnc.Commands;
using DRAVOLIA.ControlSystem.Core.Machine.StartConfig;

namespace DRAVOLIA.ControlSystem.Core.Machine.Cnc {
    public interface ICncExecutor {
        CncProgramExecutionState ProgramExecution { get; }

        /// <summary>
        /// The run takes a start setup, but CalculateDuration needs only the program, and
        /// ProgramExecution exposes the run's state.
        /// </summary>
        void ExecuteCncProgram(CncProgram cncProgram, StartConfiguration startConfiguration);
        TimeSpan CalculateDuration(CncProgram cncProgram);
        void Stop();
        void Pause();
        void Continue();
    }
}

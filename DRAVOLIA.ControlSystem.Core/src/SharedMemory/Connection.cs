/*
 * Shared MEF part that owns the link to the PLC shared memory and takes part in two startup
 * phases. Before the shell is created it connects and builds the proxied memory layout, and after
 * modules load it asks the PLC side to load the PLC program. ManualMovement writes a command
 * through that layout, so it depends on the first phase, as SharedMemory stays null until then.
 */
using System.ComponentModel.Composition;
using DRAVOLIA.ControlSystem.Core.Lifecycle;
using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.ControlSystem.Core.Properties;
using DRAVOLIA.Geometry;
using TG.Communication;
using TG.Communication.Enums;
using UnitsNet;

namespace DRAVOLIA.ControlSystem.Core.SharedMemory
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export]
    public class Connection : IOnStartup
    {
        public const string CONNECTION_MODULE = "Connection";
        
        private readonly SharedMemoryCommunication comm = new SharedMemoryCommunication();

        private DeviceType deviceType;

        private ConnectedMemoryType mem;

        public DeviceType DeviceType => deviceType;

        public ConnectedMemoryType ConnectedMemoryType => mem;

        public SharedMemoryDefinition SharedMemory { get; private set; }

        public StartupPhase[] StartupPhases
        {
            // A new array is returned on each read.
            get { return new[] { StartupPhase.BeforeShellCreation, StartupPhase.AfterModulesLoaded }; }
        }

        public void OnStartup(StartupPhase phase)
        {
            if (phase == StartupPhase.BeforeShellCreation)
                EstablishConnection();
            if (phase == StartupPhase.AfterModulesLoaded)
                LoadPlc();
        }

        private void EstablishConnection()
        {
            // The out arguments fill the fields behind DeviceType and ConnectedMemoryType; a
            // failure throws ConnectionException before SharedMemory is set.
            comm.ConnectToSharedMemory(out deviceType, out mem);
            SharedMemory = Plc.BuildPlcMemoryDefinition();
        }

        private void LoadPlc()
        {
            comm.LoadPlc(Plc.PlcLocation);
        }

        public void ManualMovement(ManualMovementCommand.MovementType movement, Vector3 param = null, Speed? speed = null)
        {
            // A missing vector or speed becomes zero, and speed is sent as millimetres per minute.
            param = param ?? Vector3.Zero;
            var speedValue = speed ?? Speed.Zero;
            // Assigning a whole command object makes the proxy copy each of its fields into shared
            // memory at the command block's offsets.
            SharedMemory.movementCommand = new ManualMovementCommand
            {
                movementType = movement,
                speed = speedValue.MillimetersPerMinutes,
                x = param.X,
                y = param.Y,
                z = param.Z
            };
        }
    }
}

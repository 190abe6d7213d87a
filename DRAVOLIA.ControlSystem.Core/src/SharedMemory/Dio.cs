/*
 * Two plain data holders: Dio keeps a single boolean State that starts false, and DioStructure
 * groups seven public int fields with no logic of their own.
 */
using System.ComponentModel.Composition;
using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.ControlSystem.Core.Properties;
using DRAVOLIA.Geometry;
using TG.Communication;
using TG.Communication.Enums;
using UnitsNet;

namespace DRAVOLIA.ControlSystem.Core.SharedMemory
{
    public class Dio
    {
        public bool State { get; set; } = false;
    }

    public class DioStructure
    {
        public int number;
        public int node;
        public int type;
        public int control;
        public int status;
        public int error;
        public int numberIn;

    }


}

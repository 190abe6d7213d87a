using System;
using System.ComponentModel.Composition;

namespace DRAVOLIA.ControlSystem.Core.Lifecycle {
    /// <summary>
    /// Exports the class under the AutoCreate contract, so StartupProvider creates it at startup
    /// through the container, its importing constructor included.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class AutoCreateAttribute : ExportAttribute {
        public const string CONTRACT_NAME = "AutoCreate";

        public AutoCreateAttribute() : base(CONTRACT_NAME, typeof(object)) { }
    }
}

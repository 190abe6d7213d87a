using DRAVOLIA.ControlSystem.GUI.Util;

namespace DRAVOLIA.ControlSystem.GUI
{
    /// <summary>
    /// Design-time initialization of the application for Expression Blend / Visual Studio Designer.
    /// </summary>
    public class DesignTimeSetup
    {
        /// <summary>
        /// Creating the setup object has the side effect of registering the QuickConverter
        /// namespaces, so designers can evaluate expressions.
        /// </summary>
        public static void Setup()
        {
            // design time environment is initialized.
            new QuickConverterSetup();
        }
    }
}

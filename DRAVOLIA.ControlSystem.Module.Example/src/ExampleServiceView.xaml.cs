namespace DRAVOLIA.ControlSystem.Module.Example
{
    using System.Windows.Controls;
    using DRAVOLIA.ControlSystem.Core.Modularity;
    using DRAVOLIA.ControlSystem.GUI;
    using DRAVOLIA.ControlSystem.GUI.WPF;

    /// <summary>
    /// Interaction logic for ExampleServiceView.xaml
    /// </summary>
    [ViewExport(Regions.SERVICE, "ExampleServiceView")]
    public partial class ExampleServiceView : UserControl, IHeader
    {
        /// <summary>
        /// Creates the service view that the ViewExport attribute registers under "service" with
        /// the key "ExampleServiceView".
        /// </summary>
        public ExampleServiceView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets the header display string for the view.
        /// </summary>
        public string HeaderName
        {
            // Fixed title shown in the view's header; it matches the module name.
            get { return "Example"; }
        }
    }
}

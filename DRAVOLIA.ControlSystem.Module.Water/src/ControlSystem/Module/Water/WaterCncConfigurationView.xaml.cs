/*
 * Provides a WPF view in the cutting region of the CNC configuration screen for editing the water
 * cut pressure. SetCurrentCncProgram binds the view to a program's water section and fills the
 * text box. PreSave writes the text back to the section, so it must run after the view is bound.
 */
using DRAVOLIA.ControlSystem.Core.Cnc;
using DRAVOLIA.ControlSystem.Core.Modularity;
using DRAVOLIA.ControlSystem.GUI;
using DRAVOLIA.ControlSystem.GUI.View.Cnc.Configuration;
using System.Windows.Controls;

namespace DRAVOLIA.ControlSystem.Module.Water
{
    /// <summary>
    /// Interaction logic for WaterCncConfigurationView.xaml
    /// </summary>
    [ViewExport(Regions.CNC_CONFIGURATION_CUTTING, "WaterConigViewCutting")]
    public partial class WaterCncConfigurationView : UserControl, ICncConfiguration
    {
        private WaterCncConfiguration section;

        public WaterCncConfigurationView()
        {
            InitializeComponent();
        }

        public void SetCurrentCncProgram(CncProgram program)
        {
            // Leaves section null when there is no program or the program has no water section.
            section = program?.Config.GetSection<WaterCncConfiguration>();
            // Disables the view when there is no section to edit.
            IsEnabled = section != null;
            // When section is null, the Text property is set to null, which clears the box.
            CutPressureBox.Text = section?.CutPressure.ToString();
        }

        public void PreSave()
        {
            // int.Parse throws FormatException when the box holds non-numeric text.
            if (section != null)
                section.CutPressure = int.Parse(CutPressureBox.Text);
        }
    }
}

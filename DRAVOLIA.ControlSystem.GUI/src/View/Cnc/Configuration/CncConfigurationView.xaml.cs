using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Cnc;
using DRAVOLIA.ControlSystem.GUI.WPF.View;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.GUI.View.Cnc.Configuration
{
    /// <summary>
    /// Hosts the views of the cncConfiguration regions. Each of them that is an
    /// <see cref="ICncConfiguration"/> gets the current program when it arrives and whenever this
    /// view is shown; Save lets them push their edits and saves the program's configuration.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class CncConfigurationView : UserControl, IExitableView
    {
        [Import]
        private CncProgramService cncProgramService;

        public Action Exit { get; set; }

        private IEnumerable<ICncConfiguration> Configurations =>
            new[] { ConfigurationRegion, PiercingRegion, CuttingRegion }.SelectMany(r => r.Items.OfType<ICncConfiguration>());

        public CncConfigurationView()
        {
            ContainerService.SatisfyImportsOnce(this);
            InitializeComponent();

            foreach (var region in new[] { ConfigurationRegion, PiercingRegion, CuttingRegion })
                ((INotifyCollectionChanged) region.Items).CollectionChanged += (sender, e) =>
                    e.NewItems.ForEach<object>(v => (v as ICncConfiguration)?.SetCurrentCncProgram(cncProgramService.CurrentProgram));
            IsVisibleChanged += (sender, e) =>
            {
                if (IsVisible)
                    Configurations.ForEach(c => c.SetCurrentCncProgram(cncProgramService.CurrentProgram));
            };
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            Configurations.ForEach(c => c.PreSave());
            cncProgramService.CurrentProgram.Config.Save();
            Exit?.Invoke();
        }

        private void Back_Click(object sender, RoutedEventArgs e)
        {
            Exit?.Invoke();
        }
    }
}

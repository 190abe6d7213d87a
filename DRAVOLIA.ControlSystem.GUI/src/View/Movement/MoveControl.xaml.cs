/*
 * Popup content for a single move, bound to the MoveViewModel from the container. The Move button
 * runs the move and then calls Exit so the host can close the popup.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel.Composition;
using System.Windows;
using DRAVOLIA.ControlSystem.GUI.WPF.View;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Machine;
using DRAVOLIA.ControlSystem.Core.Machine.Command;
using DRAVOLIA.WPFUtil;
using DRAVOLIA.WPFUtil.Command;
using DRAVOLIA.Geometry;

namespace DRAVOLIA.ControlSystem.GUI.View.Movement
{
    /// <summary>
    /// Interaction logic for MoveControl.xaml
    /// </summary>
    public partial class MoveControl : IExitableView
    {
        public Action Exit { get; set; }

        [Import]
        public MoveViewModel ViewModel
        {
            get { return (MoveViewModel)DataContext; }
            set { DataContext = value; }
        }

        public MoveControl()
        {
            ContainerService.SatisfyImportsOnce(this);

            InitializeComponent();
        }

        private void MoveButton_OnClick(object sender, RoutedEventArgs e)
        {
            ViewModel.Move();
            // Exit runs after Move. Left null, the popup stays open.
            Exit?.Invoke();
        }
    }
}

using System;
using System.ComponentModel.Design;
using System.Windows;
using System.Windows.Controls;
using DRAVOLIA.ControlSystem.GUI.WPF.View;

namespace DRAVOLIA.ControlSystem.GUI.View.Log
{
    /// <summary>
    /// Interakční logika pro LogDetailView.xaml
    /// </summary>
    public partial class LogDetailView : UserControl, IExitableView
    {
        /// <summary>
        /// Set by the hosting view; Back does nothing while it is null.
        /// </summary>
        public Action Exit { get; set; }

        public LogDetailView()
        {
            // mandatory, because this view is part of PopupView.
            DataContext = null;

            InitializeComponent();
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            Exit?.Invoke();
        }

    }
}

/*
 * Defines a button whose click handler opens the start-configuration selection window as a modal
 * dialog.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using DRAVOLIA.WPFUtil.Command;

namespace DRAVOLIA.ControlSystem.GUI.View.StartConfig
{
    /// <summary>
    ///     Interakční logika pro StartConfigButton.xaml
    /// </summary>
    public partial class StartConfigButton
    {
        #region Constructor

        public StartConfigButton()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Event handlers

        private void SetStartConfig_Click(
            Object sender,
            RoutedEventArgs e)
        {
            SelectStartConfiguration selectStartConfiguration = new SelectStartConfiguration();
            // ShowDialog is modal, so this handler does not return until the user closes the
            // selection window.
            selectStartConfiguration.ShowDialog();
        }

        #endregion Event handlers
    }
}

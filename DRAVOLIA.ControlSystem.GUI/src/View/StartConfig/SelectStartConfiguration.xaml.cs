/*
 * Code-behind for the start-configuration window. It takes the shared view model and UI model from
 * the container, binds to the view model, and turns button clicks into view-model calls chosen by
 * the translation or rotation mode held in the UI model. While free rotation is selected, moving
 * the slider only previews the angle on the toolpath display. The angle reaches the current start
 * configuration only when the rotation is applied; cancelling, closing the window or leaving free
 * rotation puts the preview back to the configuration's rotation.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Machine.StartConfig;
using DRAVOLIA.ControlSystem.GUI.CncDisplay;
using DRAVOLIA.ControlSystem.GUI.Controls;
using DRAVOLIA.Geometry;
using MahApps.Metro.Controls;
using DRAVOLIA.ControlSystem.Core.Cnc;
using DRAVOLIA.ControlSystem.Core.Messaging;
using DRAVOLIA.ControlSystem.GUI.Util;
using DRAVOLIA.Util.Value;
using DRAVOLIA.WPFUtil;
using DRAVOLIA.WPFUtil.Command;

// ReSharper disable InconsistentNaming

namespace DRAVOLIA.ControlSystem.GUI.View.StartConfig
{
    // ReSharper disable once RedundantExtendsListEntry
    public partial class SelectStartConfiguration : MetroWindow
    {
        [Import]
        private IMessaging messaging;

        [Import]
        private SelectStartConfigurationViewModel viewModel;

        [Import]
        public SelectStartConfigurationUiModel UiModel { get; private set; }

        public SelectStartConfiguration()
        {
            ContainerService.Container.SatisfyImportsOnce(this);
            // DataContext is set before InitializeComponent so the XAML bindings resolve against
            // the view model.
            DataContext = viewModel;

            InitializeComponent();

            // Named controls exist only after InitializeComponent, so these handlers are attached
            // here.
            RotationSlider.ValueChanged += Slider_ValueChanged;
            FreeRotationRadio.Checked += RadioButton_Checked;
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // In the other rotation modes the slider has no effect on the display.
            if (UiModel.RotationState != SelectStartConfigurationUiModel.RotationStateEnum.FreeRotate) return;
            SetRotationToDrawStructure(Angle.FromDeg(e.NewValue));
        }

        private void freeRotateCancelButton_Click(object sender, RoutedEventArgs e)
        {
            ResetFreeRotation();
        }

        private void selectZeroPointWindow_Closing(object sender, CancelEventArgs e)
        {
            ResetFreeRotation();
        }

        private void ResetFreeRotation()
        {
            // Uses the rotation held by the current entry, so the slider and the preview both
            // return to the entry's angle and drop the unapplied slider value.
            var rotation = viewModel.Current.Rotation;
            RotationSlider.Value = rotation.Degrees;
            SetRotationToDrawStructure(rotation);
        }

        private void SetRotationToDrawStructure(Angle angle)
        {
            // Changes only the toolpath rotation shown by the render manager, which is fetched
            // from the container on each call; no start configuration is touched.
            ContainerService.Container.GetExportedValue<CncRenderObjectManager>().SetToolpathRotation(angle);
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // OK writes the dialog's edited fields into the model, while Cancel reloads them from
            // it.
            viewModel.Current.CommitValues();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            viewModel.Current.ReloadValues();
        }

        private void TranslationApplyButton_Click(object sender, RoutedEventArgs e)
        {
            switch (UiModel.TranslationState)
            {
                case SelectStartConfigurationUiModel.TranslationStateEnum.Head:
                    viewModel.SetCurrentLocationToHeadPosition();
                    break;
                case SelectStartConfigurationUiModel.TranslationStateEnum.MoveDelta:
                    viewModel.MoveCurrentLocation(UiModel.MoveDelta.X, UiModel.MoveDelta.Y, UiModel.MoveDelta.Z);
                    break;
                case SelectStartConfigurationUiModel.TranslationStateEnum.MovePart:
                    // MovePart values are multiples of the part's size, not distances.
                    viewModel.MoveCurrentByPartSize(UiModel.MovePart.X, UiModel.MovePart.Y);
                    break;
            }
        }

        private void RotationApplyButton_Click(object sender, RoutedEventArgs e)
        {
            // Free rotation sets an absolute angle from the slider, while Rotate adds RotateDelta
            // degrees to the current angle.
            switch (UiModel.RotationState)
            {
                case SelectStartConfigurationUiModel.RotationStateEnum.Clear:
                    viewModel.ClearCurrentRotation();
                    break;
                case SelectStartConfigurationUiModel.RotationStateEnum.Rotate:
                    viewModel.RotateCurrent(Angle.FromDeg(UiModel.RotateDelta));
                    break;
                case SelectStartConfigurationUiModel.RotationStateEnum.FreeRotate:
                    viewModel.SetCurrentRotation(Angle.FromDeg(RotationSlider.Value));
                    break;
            }
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            SetRotationToDrawStructure(Angle.FromDeg(RotationSlider.Value));
        }

        private void FreeRotationRadio_OnUnchecked(object sender, RoutedEventArgs e)
        {
            ResetFreeRotation();
        }
    }
}

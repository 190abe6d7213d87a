/*
 * Code-behind for manual jogging and the move popup. Pressing a jog button turns its Tag into a
 * direction, scales that by the view model's speed and starts movement, and releasing stops it.
 * Zero asks the view model to move to zero. Move toggles the overlay's modal content. When the
 * modal is not shown, it first rebuilds the content as a bordered MoveControl placed near the
 * button, seeded with the jog speed.
 */
using System.CodeDom.Compiler;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Machine;
using DRAVOLIA.Geometry;
using DRAVOLIA.WPFUtil.Command;
using DRAVOLIA.WPFUtil.Controls;

namespace DRAVOLIA.ControlSystem.GUI.View.Movement
{
    /// <summary>
    /// Interaction logic for ManualMovementView.xaml
    /// </summary>
    public partial class ManualMovementView
    {
        [Import]
        public ManualMovementViewModel ViewModel
        {
            get { return (ManualMovementViewModel) DataContext; }
            set { DataContext = value; }
        }

        public ManualMovementView()
        {
            ContainerService.SatisfyImportsOnce(this);

            InitializeComponent();
        }

        private void StartMovement(object sender, MouseButtonEventArgs e)
        {
            var element = (System.Windows.Controls.Button) sender;
            var direction = (string) element.Tag;

            // Tag is a six-character flag string; position 0 is X minus, 1 Y plus, 2 X plus, 3 Y
            // minus, 4 Z plus and 5 Z minus. Earlier positions win, so "110000" gives x = -1, y =
            // 1, z = 0.
            var x = direction[0] == '1' ? -1 : direction[2] == '1' ? 1 : 0;
            var y = direction[1] == '1' ? 1 : direction[3] == '1' ? -1 : 0;
            var z = direction[4] == '1' ? 1 : direction[5] == '1' ? -1 : 0;

            var speed = ViewModel.Speed;
            // For a diagonal XY jog each axis is scaled by about 1/√2: speed 100 gives 70.71 on X
            // and Y, so the combined speed stays about 100.
            if (x != 0 && y != 0)
            {
                speed *= 0.7071;
            }

            // Z runs at a tenth of the scaled speed: speed 100 with z = 1 gives 10.
            ViewModel.StartMovement(new Vector3(x*speed, y*speed, z*speed*0.1));
        }

        private void StopMovement(object sender, MouseButtonEventArgs e)
        {
            ViewModel.StopMovement();
        }

        private void SwapButton_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void Zero_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.MoveToZero();
        }

        private void Move_Click(object sender, RoutedEventArgs e)
        {
            var overlay = CncView.Overlay;
            if (!overlay.ModalShown)
            {
                // The modal content must be a Canvas, otherwise the cast throws. Clearing it
                // removes the popup built by an earlier click.
                var canvas = (System.Windows.Controls.Canvas) overlay.ModalContent;

                canvas.Children.Clear();

                var moveControl = new MoveControl();
                // The popup's move speed starts at the current jog speed.
                moveControl.ViewModel.Speed.Value = ViewModel.Speed;

                var border = new System.Windows.Controls.Border
                {
                    BorderThickness = new Thickness(0, 4, 4, 4),
                    BorderBrush = (System.Windows.Media.Brush)FindResource("AccentColorBrush"),
                    Padding = new Thickness(10),
                    Child = moveControl,
                    Background = System.Windows.Media.Brushes.White,
                    CornerRadius = new CornerRadius(0, 8, 8, 0)
                };
                
                var frameworkElement = sender as FrameworkElement;
                // Only Top is set. The popup is placed 120 units above the button's top-left point
                // in main-window coordinates.
                var point = frameworkElement.TransformToAncestor(Application.Current.MainWindow).Transform(new Point(0, 0));
                border.SetValue(System.Windows.Controls.Canvas.TopProperty, point.Y - 120);

                canvas.Children.Add(border);

                // Moving from the popup hides the overlay through Exit.
                moveControl.Exit = () => overlay.HideModalContent();
            }
            // A click while shown just hides the popup. A click while hidden shows the content
            // built above.
            overlay.ModalShown = !overlay.ModalShown;
        }
    }
}

/*
 * Code-behind for the CNC display: its buttons turn the renderer's camera to a preset viewing
 * direction, zoom it, or focus it on the part or the machine, and its mouse handlers push the
 * pointer's world position into the view model. The view model is created and set as DataContext
 * before InitializeComponent, so XAML bindings find it while the control loads. The displayPlane
 * field is set by ChangeDisplayPlane and read by the mouse handler, which shows the pointer
 * readout only while the XY plane is chosen.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DRAVOLIA.Geometry;
using System.Windows.Controls;
using System.Diagnostics;

namespace DRAVOLIA.ControlSystem.GUI.CncDisplay
{
    /// <summary>
    /// Interaction logic for CncDisplayView.xaml
    /// </summary>
    public partial class CncDisplayView : UserControl
    {
        /// <summary>
        /// Typed view over DataContext; the hard cast throws InvalidCastException if DataContext is
        /// later replaced by an object of another type.
        /// </summary>
        private CncDisplayViewModel ViewModel
        {
            get { return (CncDisplayViewModel)DataContext; }
            set { DataContext = value; }
        }

        private string displayPlane = "XY";
       
        public CncDisplayView()
        {
            ViewModel = new CncDisplayViewModel();
            InitializeComponent();
        }

        /// <summary>
        /// Reads the plane name from the clicked button's Tag; an unknown tag fails a debug
        /// assertion and returns without moving the camera, but displayPlane already holds that tag
        /// by then.
        /// </summary>
        private void ChangeDisplayPlane(object sender, RoutedEventArgs e)
        {
            ButtonBase btn = (ButtonBase)sender;
            displayPlane = (string)btn.Tag;
            Vector3 eye;
            Vector3 up;
            switch (displayPlane)
            {
                case "XY":
                    eye = new Vector3(0, 0, -1);
                    up = new Vector3(0, 1, 0);
                    break;
                case "XZ":
                    eye = new Vector3(0, 1, 0);
                    up = new Vector3(0, 0, 1);
                    break;
                case "YZ":
                    eye = new Vector3(-1, 0, 0);
                    up = new Vector3(0, 0, 1);
                    break;
                case "3D":
                    eye = new Vector3(1, 1, -1);
                    up = new Vector3(1, 1, 1);
                    break;
                default:
                    Debug.Fail("Unknown tag: " + displayPlane);
                    return;
            }

            CncRendererUserControl.Renderer.Camera.SetRotation(eye, up);
        }

        private void FocusPart(object sender, RoutedEventArgs e)
        {
            CncRendererUserControl.FocusPart();
        }

        private void FocusMachine(object sender, RoutedEventArgs e)
        {
            CncRendererUserControl.FocusMachine();
        }

        private void CncRendererUserControl_OnMouseMove(object sender, MouseEventArgs e)
        {
            // The world position comes back as a two-component Vector2, and the readout is shown
            // only in the XY plane; any other plane hides it on every move.
            if (displayPlane != "XY")
            {
                ViewModel.PointerVisibility = Visibility.Collapsed;
            }
            else
            {
                Point mousePos = e.GetPosition(CncRendererUserControl);
                Vector2 loc = CncRendererUserControl.GetWorldCoordsForMousePosition(mousePos);
                ViewModel.PointerLoc = loc;
                ViewModel.PointerVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Hides the readout once the pointer leaves, so no stale position stays visible.
        /// </summary>
        private void CncRendererUserControl_OnMouseLeave(object sender, MouseEventArgs e)
        {
            ViewModel.PointerVisibility = Visibility.Collapsed;
        }

        private void ZoomOut(object sender, RoutedEventArgs e)
        {
            CncRendererUserControl.ZoomOut();
        }

        private void ZoomIn(object sender, RoutedEventArgs e)
        {
            CncRendererUserControl.ZoomIn();
        }
    }
}

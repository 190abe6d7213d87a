/*
 * Hosts the main 3D view of the loaded CNC program and turns mouse, wheel, touch and context-menu
 * input into camera actions. The constructor composes imports and creates a renderer with a wide
 * near and far range. It hands the renderer's device to a CncRenderObjectManager that draws the
 * scene, and listens for program changes to refocus. Dragging with the left button pans from the
 * stored last mouse point, wheel and pinch zoom. Menu items reset or focus the camera or move the
 * start location to the right-clicked world point. In design mode only the XAML is loaded.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Cnc;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Machine.StartConfig;
using DRAVOLIA.ControlSystem.Core.Util;
using DRAVOLIA.ControlSystem.GUI.CncDisplay.Camera;
using DRAVOLIA.Geometry;
using Vector = System.Windows.Vector;
using Point = System.Windows.Point;
using Rectangle2D = DRAVOLIA.Geometry.Rectangle2D;
using MenuItem = System.Windows.Controls.MenuItem;

namespace DRAVOLIA.ControlSystem.GUI.CncDisplay
{
    /// <summary>
    /// Interaction logic for CncRendererUserControl.xaml
    /// </summary>
    [Export]
    public partial class CncRendererUserControl : UserControlBase
    {
        internal Renderer Renderer { get; }

        [Import]
        private IFormatter formatter;

        [Import]
        private CncProgramService cncProgramService;

        [Import]
        private ICurrentStartConfigurationService currentStartConfigService;

        [Import]
        private IEventDispatcher eventDispatcher;

        [Import]
        private Core.Machine.Machine machine;

        /// <summary>
        /// Two listeners react to program changes: this one refocuses the camera, the one inside
        /// cncRenderObjectManager rebuilds the toolpath.
        /// </summary>
        private DelegateEventListener<CurrentCncProgramChangedEvent> eventListener;
        private CncRenderObjectManager cncRenderObjectManager;

        /// <summary>
        /// Zoom multiplier for touch events
        /// </summary>
        private const float MANIPULATION_SCALE_MULTIPLIER = 2f;

        /// <summary>
        /// Percentage of the screen to fill when focusing part.
        /// </summary>
        private const float FOCUS_SCREEN_PERCENT = 0.95f;

        /// <summary>
        /// Last position when left mouse button is down for a move step.
        /// </summary>
        private Point? lastMouseMovePoint;

        /// <summary>
        /// Captured on the right-button preview so Start Here uses the point where the menu was
        /// opened, not where the item was clicked.
        /// </summary>
        private Point rightClickMousePosition;

        private readonly Camera3D camera;

        public CncRendererUserControl()
        {
            InitializeComponent();

            // Design mode stops here, leaving imports, renderer, camera and object manager unset.
            if (IsInDesignMode()) return;

            ContainerService.SatisfyImportsOnce(this);

            var renderContainer = new RenderContainer();
            Renderer = new Renderer(renderContainer)
            {
                Camera =
                {
                    ZNear = -1000,
                    ZFar = 10000
                }
            };
            // The field points at the renderer's current camera; assigning a new Renderer.Camera
            // later would not update it.
            camera = Renderer.Camera;

            // Created after imports are satisfied so the shared eventDispatcher is available to
            // the object manager.
            cncRenderObjectManager = new CncRenderObjectManager(renderContainer, eventDispatcher, Renderer.Device);
            eventListener = new DelegateEventListener<CurrentCncProgramChangedEvent>(eventDispatcher, OnCncProgramLoad);
            DrawWindow.Renderer = Renderer;
        }

        private void OnCncProgramLoad(CurrentCncProgramChangedEvent ev)
        {
            // A null program is ignored; otherwise FocusPart reads the program from
            // cncProgramService, not from the event.
            if (ev.CurrentProgram == null)
            {
                return;
            }

            FocusPart();
        }

        protected override void DesignModeSetup()
        {
            Background = System.Windows.Media.Brushes.AliceBlue;
        }

        private void DrawWindow_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Any positive delta zooms in by one step and any negative delta zooms out by one,
            // whatever the magnitude; a zero delta only marks the event handled.
            if (e.Delta > 0)
                ZoomIn();

            if (e.Delta < 0)
                ZoomOut();

            e.Handled = true;
        }
        private void DrawWindow_MouseMove(object sender, MouseEventArgs e)
        {
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                // No pan happens unless a left-button press inside the window set a start point,
                // so drags begun elsewhere or after leaving are skipped.
                if (!lastMouseMovePoint.HasValue) return;

                Point newMousePoint = e.GetPosition(DrawWindow);
                Vector delta = newMousePoint - lastMouseMovePoint.Value;
                lastMouseMovePoint = newMousePoint;
                // Example: dragging 10 px right and 5 px down calls MoveLocal(-10, 5, 0) in screen
                // coordinates.
                camera.MoveLocal(-delta.X, delta.Y, 0, Camera3D.Coordinates.Screen);
            }
        }


        private void drawWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            lastMouseMovePoint = e.GetPosition(DrawWindow);
        }

        private void DrawWindow_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clearing ends the drag so the next move does not jump from a stale point.
            lastMouseMovePoint = null;
        }

        private void DrawWindow_OnMouseLeave(object sender, MouseEventArgs e)
        {
            lastMouseMovePoint = null;
        }

        private void ResetMenuItem_Click(object sender, RoutedEventArgs e)
        {
            camera.Reset();
        }

        private void StartHereMenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            Vector2 mouseMachineCoordinates = GetWorldCoordsForMousePosition(rightClickMousePosition);
            Vector3 currentStartConfigLocation = currentStartConfigService.Current.Location;
            // Only X and Y are replaced; the start location keeps its Z.
            currentStartConfigService.Current.Location = new Vector3(mouseMachineCoordinates, currentStartConfigLocation.Z);
        }

        public Vector2 GetWorldCoordsForMousePosition(Point position)
        {
            //The axis of the mouse coordinates are diffrent (y axis down; x to the right). Convert the y component of mouse coords
            var correctedMouseCoords = new Vector2(position.X, ActualHeight - position.Y);
            // Example: in a control 600 px high, a click at Y 100 becomes Y 500 before the camera
            // maps it to world coordinates.
            return camera.GetCoordinatesForMousePosition(correctedMouseCoords);
        }

        private void DrawWindow_OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            rightClickMousePosition = e.GetPosition(DrawWindow);
        }

        private void FocusMenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            FocusPart();
        }

        public void FocusPart()
        {
            if (cncProgramService.CurrentProgram == null)
            {
                return;
            }

            // The box is computed from the program definition together with the current start
            // configuration, so focus follows where the program is placed.
            Rectangle2D boundingBox = CncProgramUtils.CalculateBoundingBox(cncProgramService.CurrentProgram.Definition, currentStartConfigService.Current);
            camera.Focus(boundingBox, FOCUS_SCREEN_PERCENT);
        }

        public void FocusMachine()
        {
            // The machine area is taken to start at the origin and span WorkingDimensions.
            Rectangle2D machineBound = new Rectangle2D(Vector2.Zero, machine.WorkingDimensions);
            camera.Focus(machineBound, FOCUS_SCREEN_PERCENT);
        }

        public void ZoomIn()
        {
            camera.Zoom(1);
        }

        public void ZoomOut()
        {
            camera.Zoom(-1);
        }

        private void DrawWindow_OnManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            // Setting the container makes manipulation deltas relative to DrawWindow.
            e.ManipulationContainer = DrawWindow;
            e.Handled = true;
        }

        private void DrawWindow_OnManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            //mouse wheel = ZoomIn() / ZoomOut()
            double scale = e.DeltaManipulation.Scale.X;
            // Any scale other than 1 is treated as a pinch and the translation of that delta is
            // ignored; only the X scale is read. Example: scale 1.1 gives Zoom(0.2), scale 0.9
            // gives Zoom(-0.2).
            if (scale != 1.0)
            {
                double zoomIn = (scale - 1) * MANIPULATION_SCALE_MULTIPLIER;
                camera.Zoom((float) zoomIn);
            }
            else
            {
                //Moving finger
                Vector delta = e.DeltaManipulation.Translation;
                // Uses the same sign handling as mouse-drag panning.
                camera.MoveLocal(-delta.X, delta.Y, 0, Camera3D.Coordinates.Screen);
            }

            e.Handled = true;
        }
    }
}

/*
 * Renders CNC program text as a small preview in its own Direct3D renderer, apart from the main
 * display. The constructor fills the imported parser factory. It then wires a renderer, with an
 * autofocus camera and a trigger-based render director, to a render container that the thumbnail
 * object manager draws into. SetProgramAsync runs on a worker task: it hides the old drawing and
 * requests a frame, parses the code with the Cnc886 parser and draws it. It then focuses the
 * camera on the drawing's bounding box and requests another frame. Success or failure is reported
 * only through the optional callbacks.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.GUI.CncDisplay.Camera;
using DRAVOLIA.ControlSystem.Core.Cnc;
using DRAVOLIA.ControlSystem.Core.Cnc.Cnc886;
using DRAVOLIA.Geometry;
using Rectangle2D = DRAVOLIA.Geometry.Rectangle2D;
using System.ComponentModel.Composition;

namespace DRAVOLIA.ControlSystem.GUI.CncDisplay
{
    /// <summary>
    /// Interaction logic for CncProgramThumbnail.xaml
    /// </summary>
    public partial class CncProgramThumbnail : UserControl
    {
        internal Renderer Renderer { get; }
        private readonly ThumbnailRenderObjectManager renderObjectManager;
        private readonly TriggerRenderDirector renderDirector = new TriggerRenderDirector();


        [Import]
        private CncParserFactory parserFactory;

        public CncProgramThumbnail()
        {
            ContainerService.SatisfyImportsOnce(this);
            InitializeComponent();

            RenderContainer renderContainer = new RenderContainer();
            Renderer = new Renderer(renderContainer)
            {
                Camera = new Camera3DAutofocus(),
                RenderDirector = renderDirector
            };

            renderObjectManager = new ThumbnailRenderObjectManager(renderContainer, Renderer.Device);
            DrawWindow.Renderer = Renderer;
        }

        public async Task SetProgramAsync(string code, Action successAction = null, Action<Exception> exceptionAction = null)
        {
            await Task.Run(() =>
            {
                // Missing callbacks become no-ops so the calls below need no null checks.
                successAction = successAction ?? (() => { });
                exceptionAction = exceptionAction ?? (a => { });

                try
                {
                    renderObjectManager.HideRenderedObject();
                    renderDirector.TriggerRender();

                    using (var textReader = new System.IO.StringReader(code))
                    {
                        var cncParser = parserFactory.CreateParser(Cnc886Parser.CNC_TYPE);
                        var programDef = cncParser.ProduceProgramDefinition(textReader);
                        renderObjectManager.RenderCncProgram(programDef);
                    }

                    // Focus runs only while the camera is still a Camera3DAutofocus; for any other
                    // camera the cast yields null and this step is skipped.
                    Rectangle2D boundingBox = renderObjectManager.CalculateBoundingBox();
                    (Renderer.Camera as Camera3DAutofocus)?.Focus(boundingBox);

                    renderDirector.TriggerRender();

                    successAction();
                }
                catch (Exception e)
                {
                    // Errors from parsing or rendering are caught here and passed to the callback
                    // instead of faulting the task returned to the caller.
                    exceptionAction(e);
                }
            });
        }
    }
}

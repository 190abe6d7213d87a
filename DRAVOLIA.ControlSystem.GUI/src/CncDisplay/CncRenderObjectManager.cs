/*
 * Keeps the main CNC view's vertex buffers in step with the machine, the loaded program and the
 * start configuration. Three line structures share one shader and go into the render container in
 * this order: machine edges built once, the toolpath rebuilt whenever the current program changes,
 * and tool and approach lines rebuilt on every PreRender event. The toolpath structure carries the
 * start configuration's location and rotation as its transformation. Toolpath vertices carry
 * command ids as indices, and during execution the structure's Position is set from the executor's
 * progress; both reach the shader.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Cnc;
using DRAVOLIA.ControlSystem.Core.Cnc.Commands;
using static DRAVOLIA.ControlSystem.Core.Cnc.CncProgramDiscretization;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Machine;
using DRAVOLIA.ControlSystem.Core.Machine.Cnc;
using DRAVOLIA.ControlSystem.GUI.CncDisplay.PathBuilder;
using DRAVOLIA.ControlSystem.GUI.CncDisplay.Shader;
using DRAVOLIA.Geometry;
using DRAVOLIA.Util;
using SharpDX.Direct3D11;
using DRAVOLIA.ControlSystem.Core.Machine.StartConfig;

namespace DRAVOLIA.ControlSystem.GUI.CncDisplay
{
    [Export]
    internal class CncRenderObjectManager : DisposableBase
    {
        /// <summary>
        /// Size of pricing circle
        /// </summary>
        private const float PIERCING_CIRCLE_SIZE = 1.5f;

        /// <summary>
        /// Supplies the list the three structures are appended to and the PreRender event that
        /// drives the dynamic rebuild.
        /// </summary>
        private readonly RenderContainer renderContainer;

        /// <summary>
        /// Loaded program
        /// </summary>
        private CncProgram cncProgram;

        /// <summary>
        /// V-buffer of the static objedts.
        /// </summary>
        private readonly LineDrawStructure staticDrawStructure;

        /// <summary>
        /// V-buffer of the Toolpath objects.
        /// </summary>
        private readonly LineDrawStructure toolpathDrawStructure;

        /// <summary>
        /// V-buffer of the dynamic objects.
        /// </summary>
        private readonly LineDrawStructure dynamicDrawStructure;
      

        [Import]
        private ICurrentStartConfigurationService currentStartConfigService;

        [Import]
        private MachineEdgeBuilder machineEdgeBuilder;

        [Import]
        private PathToStartBuilder pathToStartBuilder;

        [Import]
        private StartPointBuilder startPointBuilder;

        [Import]
        private ToolBuilder toolBuilder;

        [Import]
        private ToolpathBuilder toolpathBuilder;

        [Import]
        private HeadService headService;

        [Import]
        private ICncExecutor cncExecutor;

        /// <summary>
        /// The program listener calls SetCncProgram and the start configuration listener only
        /// resets the toolpath transformation.
        /// </summary>
        private DelegateEventListener<CurrentCncProgramChangedEvent> programChangedListener;
        private DelegateEventListener<CurrentStartConfigurationChangedEvent> startConfigChangedListener;

        public CncRenderObjectManager(RenderContainer renderContainer, IEventDispatcher eventDispatcher, Device device)
        {
            // Imports are composed first because HandleStaticObjects and SetCncProgram below use
            // the imported builders and services.
            ContainerService.Container.ComposeParts(this);
            this.renderContainer = renderContainer;

            renderContainer.PreRender += RenderContainer_PreRender;

            // Object creation
            var shader = new CncProgramShader(device);
            // Creation order is also the order in which the structures are appended to the
            // container's list: static, toolpath, dynamic.
            staticDrawStructure = CreateDrawStructure(shader);
            toolpathDrawStructure = CreateDrawStructure(shader);
            dynamicDrawStructure = CreateDrawStructure(shader);

            // With depth testing off, overlapping lines are not hidden by depth, so which line
            // shows is decided by draw order.
            DisableDepthTest(device);

            HandleStaticObjects();
            programChangedListener = new DelegateEventListener<CurrentCncProgramChangedEvent>(eventDispatcher, SetCncProgram);
            startConfigChangedListener = new DelegateEventListener<CurrentStartConfigurationChangedEvent>(eventDispatcher, CurrentStartConfigChanged);

            // no program to start with
            SetCncProgram(new CurrentCncProgramChangedEvent(CncProgram.Empty));
        }

        private void DisableDepthTest(Device device)
        {
            var depthStencilDesc = new DepthStencilStateDescription()
            {
                IsDepthEnabled = false
            };
            var depthStencilState = new DepthStencilState(device, depthStencilDesc);
            device.ImmediateContext.OutputMerger.SetDepthStencilState(depthStencilState);
        }

        private void CurrentStartConfigChanged(
            CurrentStartConfigurationChangedEvent currentStartConfigurationChangedEvent)
        {
            // Only the transformation is replaced and the toolpath vertices are not rebuilt, so a
            // new start location or rotation moves the existing drawing.
            ToolpathSetTransformation();
        }

        /// <summary>
        /// Static objects are objects that aren't change anymore
        /// in first RenderStructure is deference structure V-Buffer
        /// </summary>
        private void HandleStaticObjects()
        {
            // Runs only from the constructor; machine edges use float.MaxValue as both vertex
            // indices, the same value used for tool and start point lines.
            staticDrawStructure.Clear();
            machineEdgeBuilder.BuildPath(
                (from, to) =>
                    staticDrawStructure.AddLine(
                        from, 
                        to,
                        CncProgramShader.ColorPalette.Color.MachineEdge,
                        float.MaxValue,
                        float.MaxValue));

            staticDrawStructure.BuildBuffer();
        }

        private LineDrawStructure CreateDrawStructure(CncProgramShader shader)
        {
            var drawStructure = new LineDrawStructure(shader);
            renderContainer.RenderStructures.Add(drawStructure);
            return drawStructure;
        }

        /// <summary>
        /// Event before render
        /// </summary>
        private void RenderContainer_PreRender(object sender, System.EventArgs e)
        {
            HandleDynamicObjects();
        }

        /// <summary>
        /// Dynamic objects are objects which are changed often
        /// In third RenderStructure is Machine structure V-Buffer
        /// </summary>
        private void HandleDynamicObjects()
        {
            // Cleared and rebuilt on every PreRender event, so tool and approach lines reflect the
            // state at that moment.
            dynamicDrawStructure.Clear();
            headService.UpdateHeadPositions();

            toolBuilder.BuildPath(
                (from, to) =>
                    dynamicDrawStructure.AddLine(
                        from, 
                        to,
                        CncProgramShader.ColorPalette.Color.Tool,
                        float.MaxValue, 
                        float.MaxValue));

            // While a program executes, no approach line is drawn and toolpath progress is
            // advanced instead.
            if (cncExecutor.ProgramExecution != null)
            {
                var programExecution = cncExecutor.ProgramExecution;
                // Example: command index 12 plus a percentage value of 0.4 gives Position 12.4, on
                // the same scale as the command ids written into the toolpath vertices.
                toolpathDrawStructure.Position = programExecution.CurrentCommandIndex +
                                                 programExecution.CurrentCommandPercentage;
            }
            else
            {
                // Only the end point goes through the toolpath transformation, so the line joins
                // an untransformed start point to the program start as placed by the start
                // configuration; both vertices get index 0.
                pathToStartBuilder.BuildPath(
                    cncProgram.Definition,
                    (from, to) =>
                        dynamicDrawStructure.AddLine(
                            from,
                            toolpathDrawStructure.Transformation.Transform(to),
                            CncProgramShader.ColorPalette.Color.QuickMove,
                            0f,
                            0f));
            }

            dynamicDrawStructure.BuildBuffer();
        }

        /// <summary>
        /// Set Vector store V-Buffer by Cnc program
        /// </summary>
        private void SetCncProgram(CurrentCncProgramChangedEvent ev)
        {
            // Also reached directly from the constructor with the empty program.
            cncProgram = ev.CurrentProgram;
             
            BuildToolpathObjects();
        }

        private void BuildToolpathObjects()
        {
            toolpathDrawStructure.Clear();
            // The transformation is refreshed here as well, so a new program uses the current
            // start configuration even if a rotation was set by hand before.
            ToolpathSetTransformation();

            toolpathBuilder.BuildPath(
                cncProgram.Definition, 
                (from, to, type) =>
                {
                    // Each segment keeps its endpoints' ids as vertex indices, which reach the
                    // shader together with Position; quick moves and cuts get different colors.
                    toolpathDrawStructure.AddLine(
                        from.Position,
                        to.Position,
                        type == MoveType.QuickMove
                            ? CncProgramShader.ColorPalette.Color.QuickMove
                            : CncProgramShader.ColorPalette.Color.Cut,
                        from.Id,
                        to.Id);
                },
                (mCommand, lastPos) =>
                {
                    // Only piercing M-commands produce geometry, drawn at the last position
                    // reached before the command.
                    if (mCommand is PiercingCommand)
                        DrawPiercing(lastPos);
                }
            );

            // Start point lines go into the toolpath structure, so they move with the same
            // transformation as the program.
            startPointBuilder.BuildPath(
                (from, to) =>
                    toolpathDrawStructure.AddLine(
                        from, 
                        to,
                        CncProgramShader.ColorPalette.Color.StartPoint,
                        float.MaxValue,
                        float.MaxValue));

            // Position returns to 0 so progress from an earlier execution is not carried into the
            // new program.
            toolpathDrawStructure.ResetPosition();
            toolpathDrawStructure.BuildBuffer();
        }

        /// <summary>
        /// The cricling for piercing
        /// </summary>
        private void DrawPiercing(Vector3 pos)
        {
            // With n points this joins n-1 consecutive segments at the piercing point's Z; a list
            // of zero or one point draws nothing.
            IList<Vector2> circPoints = new Linearizer().LinearizeCircle(new Circle(pos, PIERCING_CIRCLE_SIZE));
            for (int i = 1; i < circPoints.Count; i++)
                toolpathDrawStructure.AddLine(
                    new Vector3(circPoints[i - 1], pos.Z),
                    new Vector3(circPoints[i], pos.Z),
                    CncProgramShader.ColorPalette.Color.StartPoint,
                    float.MaxValue,
                    float.MaxValue);
        }

        /// <summary>
        /// Sets the current matrix ToolpathCoordinator(grid, start position)
        /// </summary>
        private void ToolpathSetTransformation()
        {
            // A new Transformation object is created each time, so a rotation set through
            // SetToolpathRotation lasts only until the next program or start configuration change.
            toolpathDrawStructure.Transformation = new Transformation(
                currentStartConfigService.Current.Location,
                currentStartConfigService.Current.Rotation);
        }
        public void SetToolpathRotation(Angle angle)
        {
            // Changes the current transformation in place; the start configuration itself is left
            // unchanged.
            toolpathDrawStructure.Transformation.Rotation = angle;
        }
    }
}

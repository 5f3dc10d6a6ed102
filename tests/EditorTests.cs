/*
 * Checks how the flooding module opens its editors inside the shell. Loading the module must
 * register its services and share its undo manager. Each named editor must open once in its own
 * titled window and open afresh after closing. Further tests cover single-editor style, unknown
 * names, the map-extent button, and grid and mesh generation. Each test starts its own shell and
 * gets editors through Shells.Editor, which opens a view by name and then looks it up through
 * IFloodingEditorAccessor.
 */
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using LANNOLOR.Amelia.Flooding;
using LANNOLOR.Amelia.Flooding.Interface.Services;
using LANNOLOR.Flooding.GUI.MeshGridDefinitionEditor;
using Xunit;

namespace FloodingTests
{
    public class EditorTests
    {
        [Fact]
        public void LoadingTheModuleRegistersItsServicesAndUndoManager()
        {
            using (var shell = Shells.Start())
            {
                var service = shell.RootWorkItem.Services.Get<IFloodingService>();
                Assert.NotNull(service);
                Assert.NotNull(shell.RootWorkItem.Services.Get<IFloodingEditorAccessor>());
                // The service's undo manager must be the shell's common one; this sharing lets the
                // shell's Undo in the map-extent test revert the editor's change.
                Assert.Same(service.FloodingUndoManager, shell.DataTableContainer.UndoRedoManager.CommonUndoManager);
            }
        }

        /// <summary>
        /// Each row gives the view name passed to OpenEditor, the type of control the accessor must
        /// return and the title of the window holding it.
        /// </summary>
        [Theory]
        [InlineData("MeshDefinitionEditorView", typeof(MeshDefinitionEditor), "Mesh editor")]
        [InlineData("Result2DMapsEditorView", typeof(Result2DMapsEditorView), "Result 2D maps")]
        [InlineData("Result2DTimeSeriesEditorView", typeof(Result2DTimeSeriesEditorView), "Result 2D time series")]
        [InlineData("Result2DDischargeEditorView", typeof(Result2DDischargeEditorView), "Result 2D discharge")]
        [InlineData("Flow2DBoundaryEditorView", typeof(Flow2DBoundaryEditor), "Flow2D Boundary editor")]
        public void EachEditorOpensInItsOwnWindowOnceAndAgainAfterClosing(string viewName, System.Type viewType, string title)
        {
            using (var shell = Shells.Start())
            {
                var editor = shell.Editor<Control>(viewName);
                Assert.IsType(viewType, editor);
                Assert.Equal(title, editor.FindForm().Text);
                Assert.NotNull(editor.Shown());

                // Opening the name again while its window is open must not add a second MDI child.
                shell.OpenEditor(viewName);
                Assert.Single(shell.MdiChildren);

                editor.FindForm().Close();
                // DoEvents lets the close finish, so the next open creates a new control and
                // window instead of finding the old ones.
                Application.DoEvents();
                var reopened = shell.Editor<Control>(viewName);
                Assert.NotSame(editor, reopened);
                Assert.Equal(title, reopened.FindForm().Text);
                Assert.NotNull(reopened.Shown());
            }
        }

        [Fact]
        public void SingleEditorStyleShowsEditorsInOneWindowTitledByTheLast()
        {
            using (var shell = Shells.Start())
            {
                // The option is set before opening, so both editors go into one MDI child.
                shell.ProjectFileOperations.ProjectRootNodeData.GlobalOptions.SingleEditorStyle = true;
                var mesh = shell.Editor<Control>("MeshDefinitionEditorView");
                var maps = shell.Editor<Control>("Result2DMapsEditorView");

                Form window = shell.MdiChildren.Single();
                // The shared window takes the title of the editor opened last, and only that
                // editor is visible.
                Assert.Equal("Result 2D maps", window.Text);
                Assert.Same(window, maps.FindForm());
                Assert.True(maps.Visible);
                Assert.False(mesh.Visible);
            }
        }

        [Fact]
        public void UnknownOrEmptyNameOpensNothingAndAnUnknownOneIsLogged()
        {
            using (var shell = Shells.Start())
            {
                shell.OpenEditor("NoSuchEditor");
                shell.OpenEditor("");

                Assert.Empty(shell.MdiChildren);
                // Only the unknown name is logged, as a Warning entry. The empty name adds
                // nothing, or Single would throw.
                Assert.Equal(TraceEventType.Warning + ": Flooding editor 'NoSuchEditor' has not been implemented yet.", shell.Log.Items.Cast<string>().Single());
            }
        }

        [Fact]
        public void ApplyMapExtentSetsTheCornersAndOneUndoRestoresThem()
        {
            // Uses NewProject so the map extent comes from its nodes: smallest X 100 and Y 200
            // from N1, largest X 350.5 from N2 and largest Y 480 from N3.
            using (var shell = Shells.Start(Shells.NewProject()))
            {
                var editor = shell.Editor<MeshDefinitionEditor>("MeshDefinitionEditorView");
                var grid = shell.Service().GridContainer.GridDefinition;
                // The corners are first set to 1 to 4 so that the button's change shows.
                grid.Easting = 1;
                grid.Northing = 2;
                grid.UpperRightEasting = 3;
                grid.UpperRightNorthing = 4;

                editor.All<Button>().Single(b => b.Text == "Apply map extent").PerformClick();
                Assert.Equal(new[] { 100, 200, 350.5, 480 }, new[] { grid.Easting, grid.Northing, grid.UpperRightEasting, grid.UpperRightNorthing });

                // One Undo restores all four corners, so the button's four changes form a single
                // undo step.
                shell.DataTableContainer.UndoRedoManager.Undo();
                Assert.Equal(new double[] { 1, 2, 3, 4 }, new[] { grid.Easting, grid.Northing, grid.UpperRightEasting, grid.UpperRightNorthing });
            }
        }

        [Fact]
        public void GeneratedGridAndMeshReachTheMapLayers()
        {
            using (var shell = Shells.Start())
            {
                var view = shell.Editor<Control>("MeshDefinitionEditorView").All<MeshGridDefinitionView>().Single();
                var data = shell.Service().FloodingDataContainer;
                data.GridContainer.GridDefinition.UpperRightEasting = 200;
                data.GridContainer.GridDefinition.UpperRightNorthing = 145;
                data.MdfContainer.X1 = 100;
                data.MdfContainer.Y1 = 100;

                view.All<Button>().Single(b => b.Text == "Generate grid").PerformClick();
                view.All<Button>().Single(b => b.Text == "Generate mesh").PerformClick();

                // Both layers are checked through their ToString text. They follow the grid
                // definition's upper right corner and the MdfContainer corner set above.
                Assert.Equal("grid 20 x 15 cells", shell.Map.GridLayer.ToString());
                Assert.Equal("mesh 121 nodes, 200 triangles", shell.Map.MeshLayer.ToString());
                // The boundary layer is the container's own boundary list, which holds four
                // entries after mesh generation.
                Assert.Same(data.M21FMContainer.Boundaries, shell.Map.BoundaryLayer);
                Assert.Equal(4, shell.Map.BoundaryLayer.Count);
            }
        }
    }
}

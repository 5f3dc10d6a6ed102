/*
 * Drives a real ShellForm through the Shells helpers to check that flooding data moves correctly
 * between the service's data container, the editors, the map and the files on disk. Each test
 * starts its own shell in a using block, changes data or a control, and then checks the instances
 * the service holds. Assert.Same checks that those instances are shared rather than copied. Tests
 * that need files take a project from Shells.NewProject, whose three nodes reappear in the network
 * that Run2DFlooding writes. Saving and reopening go through SaveProject and a second shell
 * started on the saved path.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using LANNOLOR.Amelia.DataModule.Interface.DataType;
using LANNOLOR.Amelia.Infrastructure.Interface;
using LANNOLOR.Amelia.Infrastructure.Interface.Enum;
using LANNOLOR.Amelia.Navigator.Interface.Services;
using LANNOLOR.Flooding.GUI;
using LANNOLOR.Flooding.GUI.Flow2DBoundaryEditor;
using LANNOLOR.Flooding.GUI.Result2DFMMapsEditor;
using LANNOLOR.Flooding.GUI.Result2DFMTimeSeriesEditor;
using LANNOLOR.Flooding.GUI.Result2DMapsEditor;
using LANNOLOR.Flooding.GUI.Result2DTimeSeriesEditor;
using LANNOLOR.Flooding.Interface.DataModule;
using LANNOLOR.Flooding.Interface.DataModule.BCTypes;
using LANNOLOR.Flooding.Interface.DataModule.DomainTypes;
using Microsoft.Practices.CompositeUI.EventBroker;
using Xunit;

namespace FloodingTests
{
    public class DataTests
    {
        [Fact]
        public void ABoundaryRowChangeReachesTheMapAsTheCurrentObject()
        {
            using (var shell = Shells.Start())
            {
                // The list is the live one inside the service's container, so boundaries added
                // after the shell starts become the rows of the boundary editor's grid.
                List<M21FMBoundary> boundaries = shell.Service().M21FMContainer.Boundaries;
                boundaries.AddRange(new[] { new M21FMBoundary { Name = "A" }, new M21FMBoundary { Name = "B" } });
                var grid = shell.Editor<Control>("Flow2DBoundaryEditorView").All<DataGridView>().Single();

                // Moving the current cell to row 1 must publish boundary B, the same instance, as
                // the map's current object.
                grid.CurrentCell = grid.Rows[1].Cells[0];

                Assert.Same(boundaries[1], shell.Map.CurrentObject);
            }
        }

        [Fact]
        public void ABoundaryPickedOnTheMapSelectsItsRowAndOtherObjectsDoNot()
        {
            using (var shell = Shells.Start())
            {
                List<M21FMBoundary> boundaries = shell.Service().M21FMContainer.Boundaries;
                boundaries.AddRange(new[] { new M21FMBoundary { Name = "A" }, new M21FMBoundary { Name = "B" }, new M21FMBoundary { Name = "C" } });
                var grid = shell.Editor<Control>("Flow2DBoundaryEditorView").All<DataGridView>().Single();
                // Called after adding, so the map's list box holds the three boundaries. Picking
                // index 2 there must leave exactly one selected grid row, row 2, since Single
                // throws on none or several.
                shell.Service().ResetMapMeshBoundaries();

                shell.Map.All<ListBox>().Single().SelectedIndex = 2;
                Assert.Equal(2, grid.SelectedRows.Cast<DataGridViewRow>().Single().Index);

                // Fires the map-object topic globally with a SelectObject whose payload is a
                // string, not a boundary. The grid must keep row 2 selected rather than clear or
                // move its selection.
                shell.RootWorkItem.EventTopics[Topics.InMemMapObjOperation].Fire(shell.Map,
                    new InMemObjectOpEventArgs(InMemObjOperation.SelectObject, new object[] { "a node" }), null, PublicationScope.Global);
                Assert.Equal(2, grid.SelectedRows.Cast<DataGridViewRow>().Single().Index);
            }
        }

        [Fact]
        public void MapsAndTimeSeriesEditorsShowTheListOfTheDomainTypeAndSwapWithIt()
        {
            using (var shell = Shells.Start())
            {
                IFloodingDataContainer data = shell.Service().FloodingDataContainer;
                // Flexible selects the FM editors, and fmMaps and fmSeries keep these first
                // controls for the check after closing.
                data.Domain2DType = DomainType2D.Flexible;
                var maps = shell.Editor<Control>("Result2DMapsEditorView");
                var series = shell.Editor<Control>("Result2DTimeSeriesEditorView");
                Control fmMaps = maps.Shown(), fmSeries = series.Shown();
                Assert.IsType<Result2DFMMapsEditor>(maps.Shown());
                // Same, not Equal: the FM editor must edit the container's own result list.
                Assert.Same(data.M21FMContainer.ResultSpec.Result2DMapList, ((ResultListEditor)maps.Shown()).DataProvider.List);
                Assert.IsType<Result2DFMTimeSeriesEditor>(series.Shown());
                Assert.Same(data.M21FMContainer.ResultSpec.Result2DTimeSeriesList, ((ResultListEditor)series.Shown()).DataProvider.List);

                // Changing the type while the editors are open must swap each panel's control for
                // the rectangular editor bound to the M21Container lists.
                data.Domain2DType = DomainType2D.Rectangular;

                Assert.IsType<Result2DMapsEditor>(maps.Shown());
                Assert.Same(data.M21Container.ResultSpec.Result2DMapList, ((ResultListEditor)maps.Shown()).DataProvider.List);
                Assert.IsType<Result2DTimeSeriesEditor>(series.Shown());
                Assert.Same(data.M21Container.ResultSpec.Result2DTimeSeriesList, ((ResultListEditor)series.Shown()).DataProvider.List);

                // Closed editors no longer follow the type.
                maps.FindForm().Close();
                series.FindForm().Close();
                // DoEvents lets the forms finish closing before the type changes.
                Application.DoEvents();
                data.Domain2DType = DomainType2D.Flexible;
                // The FM controls left their panels at the swap to Rectangular. A null Parent
                // shows that switching back to Flexible did not put them back into the closed
                // windows.
                Assert.Null(fmMaps.Parent);
                Assert.Null(fmSeries.Parent);
            }
        }

        [Fact]
        public void TheDischargeEditorHoldsTheDischargeList()
        {
            using (var shell = Shells.Start())
            {
                var editor = (ResultListEditor)shell.Editor<Control>("Result2DDischargeEditorView").Shown();

                // The discharge list lives on M21FMContainer, and this test sets no domain type.
                Assert.Same(shell.Service().M21FMContainer.ResultSpec.Result2DDischargeList, editor.DataProvider.List);
            }
        }

        [Fact]
        public void ANewProjectSavedAndReopenedGivesBackItsFloodingData()
        {
            // NewProject is used only for a fresh folder. new.amp does not exist yet, so the first
            // shell starts with no project and SaveProject creates the file.
            string project = Path.Combine(Path.GetDirectoryName(Shells.NewProject()), "new.amp");
            using (var shell = Shells.Start())
            {
                IFloodingDataContainer data = shell.Service().FloodingDataContainer;
                data.Domain2DType = DomainType2D.Rectangular;
                data.GridContainer.GridDefinition.CellSize = 25;
                data.M21FMContainer.Boundaries.Add(new M21FMBoundary { Name = "Inflow", BoundaryType = "Discharge" });
                data.M21Container.ResultSpec.Result2DMapList.Add(new Result2DMapItem { Name = "Depth", Frequency = 6 });
                // The work area text holds four numbers that come back after reopening as X0, Y0,
                // X1 and Y1: 1, 2, 30 and 40.
                shell.Map.WorkArea.Text = "1 2 30 40";

                shell.SaveProject(project);
            }
            // A second shell opened on the saved file must rebuild each value from disk, not from
            // the first shell's objects.
            using (var shell = Shells.Start(project))
            {
                IFloodingDataContainer data = shell.Service().FloodingDataContainer;
                Assert.Equal(DomainType2D.Rectangular, data.Domain2DType);
                Assert.Equal(25, data.GridContainer.GridDefinition.CellSize);
                Assert.Equal("Discharge", data.M21FMContainer.Boundaries.Single().BoundaryType);
                Assert.Equal(6, data.M21Container.ResultSpec.Result2DMapList.Single().Frequency);
                Assert.Equal(new double[] { 1, 2, 30, 40 }, new[] { data.MdfContainer.X0, data.MdfContainer.Y0, data.MdfContainer.X1, data.MdfContainer.Y1 });
            }
        }

        [Fact]
        public void SavingWith2DOverlandFlowOffDeletesTheFloodingFolderAndOnAgainWritesTheData()
        {
            string project = Shells.NewProject();
            // This is the folder the save is expected to create beside net.amp; the other tests
            // look for Flooding.xml and net.m1dx in the same place.
            string folder = Path.Combine(Path.GetDirectoryName(project), "net");
            using (var shell = Shells.Start(project))
            {
                shell.SaveProject(project);
                Assert.True(Directory.Exists(folder));

                // The service sees the module switched off at once, before any save.
                shell.SetupData.Modules.Enable2DOverland = false;
                Assert.False(shell.Service().Flooding2DEnabled);
                shell.SaveProject(project);

                // Saving with 2D off removes the whole folder written by the first save.
                Assert.False(Directory.Exists(folder));

                shell.OpenProject(project);
                shell.SetupData.Modules.Enable2DOverland = true;
                // After reopening and switching 2D back on, the save must write the data again,
                // and HasElements rules out an empty root.
                shell.SaveProject(project);

                Assert.True(XElement.Load(Path.Combine(folder, "Flooding.xml")).HasElements);
            }
        }

        [Fact]
        public void WithoutAModulesNodeSavingLeavesTheFloodingFolderAnd2DIsOff()
        {
            string project = Shells.NewProject();
            using (var shell = Shells.Start(project))
            {
                shell.SaveProject(project);
                // From here the setup data gives null for every node, so there is no modules node
                // to read the 2D flag from.
                shell.RootWorkItem.Services.Add<ISetupDataAccessor>(new NoModulesNode());

                shell.SaveProject(project);

                // The file from the first save survives this second save, while the service still
                // reports 2D as off.
                Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(project), "net", "Flooding.xml")));
                Assert.False(shell.Service().Flooding2DEnabled);
            }
        }

        /// <summary>
        /// Accessor that answers null for any node id.
        /// </summary>
        private class NoModulesNode : ISetupDataAccessor
        {
            public object GetBackNodeData(string nodeId)
            {
                return null;
            }
        }

        [Fact]
        public void OnlyTheFlexibleMeshModelReloadsAndOpenEditorsShowTheReloadedData()
        {
            using (var shell = Shells.Start())
            {
                IFloodingDataContainer before = shell.Service().FloodingDataContainer;
                var ready = new List<IFloodingDataContainer>();
                // Collects every container the service announces, so reloads can be counted.
                shell.Service().FloodingDataReady += (sender, e) => ready.Add(e.Data);
                var boundaries = shell.Editor<Control>("Flow2DBoundaryEditorView").All<Flow2DBoundaryControl>().Single();
                var maps = shell.Editor<Control>("Result2DMapsEditorView");
                var series = shell.Editor<Control>("Result2DTimeSeriesEditorView");

                // Switching to the 1D model must neither raise FloodingDataReady nor replace the
                // container.
                shell.SetActiveModel(MUModelOption.Model1D);
                Assert.Empty(ready);
                Assert.Same(before, shell.Service().FloodingDataContainer);

                shell.SetActiveModel(MUModelOption.Model2DFM);
                // Single requires exactly one reload. The new container must reach the service,
                // the boundary control that is already open and the maps editor's list, without
                // reopening any of them.
                IFloodingDataContainer after = ready.Single();
                Assert.NotSame(before, after);
                Assert.Same(after, shell.Service().FloodingDataContainer);
                Assert.Same(after, boundaries.FloodingDataContainer);
                Assert.Same(after.M21FMContainer.ResultSpec.Result2DMapList, ((ResultListEditor)maps.Shown()).DataProvider.List);

                // The editor swapped in after the reload shows the reloaded data too.
                after.Domain2DType = DomainType2D.Rectangular;
                Assert.Same(after.M21Container.ResultSpec.Result2DMapList, ((ResultListEditor)maps.Shown()).DataProvider.List);
                Assert.Same(after.M21Container.ResultSpec.Result2DTimeSeriesList, ((ResultListEditor)series.Shown()).DataProvider.List);
            }
        }

        [Fact]
        public void Run2DFloodingWritesTheNetworkBesideTheProjectOrInItsFloodingFolder()
        {
            string project = Shells.NewProject();
            string folder = Path.GetDirectoryName(project);
            using (var shell = Shells.Start(project))
            {
                // Before any save there is no flooding folder, so the network goes to net.m1dx
                // next to net.amp.
                shell.Service().Run2DFlooding();
                XElement beside = XElement.Load(Path.Combine(folder, "net.m1dx"));
                // Node ids keep the order of the project file's entries, and N2's X of 350.5 comes
                // from its entry N2 350.5 260.
                Assert.Equal(new[] { "N1", "N2", "N3" }, beside.Elements("Node").Select(node => (string)node.Attribute("Id")));
                Assert.Equal(350.5, (double)beside.Elements("Node").ElementAt(1).Attribute("X"));

                // Once the save has created the net folder, the same run writes its file inside
                // that folder, still with all three nodes.
                shell.SaveProject(project);
                shell.Service().Run2DFlooding();

                Assert.Equal(3, XElement.Load(Path.Combine(folder, "net", "net.m1dx")).Elements("Node").Count());
            }
        }
    }
}

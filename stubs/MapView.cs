// Stand-in for the host's map module (MapView.Interface.Services). The map is a renderer; here it
// is a plain panel that lists what it was handed: the project's data extent, the grid, mesh and
// boundary layers, the current and selected objects, and the mesh work area typed in as numbers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using LANNOLOR.Amelia.Infrastructure.Interface;
using LANNOLOR.Amelia.Infrastructure.Interface.Enum;
using LANNOLOR.Amelia.ProjectLoaderPFS.Interface.Service;
using LANNOLOR.Amelia.SharedComponents;
using LANNOLOR.Flooding.Interface.DataModule;
using LANNOLOR.Flooding.Interface.DataModule.BCTypes;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;

namespace LANNOLOR.Amelia.MapView.Interface.Services
{
    public interface IMapViewLayers
    {
        void ResetGridLayer(GridTopoData grid, bool refresh);
        void ResetMeshLayer(MeshTopoData mesh, bool refresh);
        void ResetMeshBoundaryLayer(List<M21FMBoundary> boundaries, bool refresh);
        bool GetMeshWrokArea(ref double x0, ref double y0, ref double x1, ref double y1);
    }

    public interface IMapViewAccessor
    {
        MapExtent MapDbDataFullExtent { get; }
    }

    public class MapViewPanel : UserControl, IMapViewLayers, IMapViewAccessor
    {
        private readonly Label _layers = new Label { Dock = DockStyle.Top, AutoSize = true };
        private readonly ListBox _boundaryLayer = new ListBox { Dock = DockStyle.Fill };

        public MapViewPanel()
        {
            Controls.Add(_boundaryLayer);
            Controls.Add(WorkArea);
            Controls.Add(new Label { Text = "Mesh work area (x0 y0 x1 y1):", Dock = DockStyle.Top, AutoSize = true });
            Controls.Add(_layers);
            _boundaryLayer.SelectedIndexChanged += delegate
            {
                if (_boundaryLayer.SelectedItem != null)
                    WorkItem.EventTopics[Topics.InMemMapObjOperation].Fire(this,
                        new InMemObjectOpEventArgs(InMemObjOperation.SelectObject, new object[] { _boundaryLayer.SelectedItem }), null, PublicationScope.Global);
            };
            ShowLayers();
        }

        [ServiceDependency]
        public WorkItem WorkItem { get; set; }

        [ServiceDependency]
        public IProjectFileOperations ProjectFileOperations { get; set; }

        /// <summary>
        /// Four numbers, or empty while no work area is defined.
        /// </summary>
        public readonly TextBox WorkArea = new TextBox { Dock = DockStyle.Top };

        public GridTopoData GridLayer { get; private set; }
        public MeshTopoData MeshLayer { get; private set; }
        public List<M21FMBoundary> BoundaryLayer { get; private set; }
        public object CurrentObject { get; private set; }
        public object SelectedObject { get; private set; }

        /// <summary>
        /// The bounding box of the open project's network nodes.
        /// </summary>
        public MapExtent MapDbDataFullExtent
        {
            get
            {
                string path = ProjectFileOperations.ProjectFilePath;
                List<NetworkNode> nodes = string.IsNullOrEmpty(path) ? new List<NetworkNode>() : ProjectFile.ReadNodes(path);
                if (nodes.Count == 0)
                    return new MapExtent { LowerLeftPoint = new MapPoint(), UpperRightPoint = new MapPoint() };
                return new MapExtent
                {
                    LowerLeftPoint = new MapPoint { X = nodes.Min(n => n.X), Y = nodes.Min(n => n.Y) },
                    UpperRightPoint = new MapPoint { X = nodes.Max(n => n.X), Y = nodes.Max(n => n.Y) }
                };
            }
        }

        public void ResetGridLayer(GridTopoData grid, bool refresh)
        {
            GridLayer = grid;
            ShowLayers();
        }

        public void ResetMeshLayer(MeshTopoData mesh, bool refresh)
        {
            MeshLayer = mesh;
            ShowLayers();
        }

        public void ResetMeshBoundaryLayer(List<M21FMBoundary> boundaries, bool refresh)
        {
            BoundaryLayer = boundaries;
            _boundaryLayer.Items.Clear();
            _boundaryLayer.Items.AddRange(boundaries.ToArray());
            ShowLayers();
        }

        public bool GetMeshWrokArea(ref double x0, ref double y0, ref double x1, ref double y1)
        {
            var values = new List<double>();
            double value;
            foreach (string text in WorkArea.Text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    values.Add(value);
            if (values.Count != 4)
                return false;
            x0 = values[0];
            y0 = values[1];
            x1 = values[2];
            y1 = values[3];
            return true;
        }

        [EventSubscription(Topics.InMemMapObjOperation, ThreadOption.UserInterface)]
        public void OnInMemMapObjOperation(object sender, InMemObjectOpEventArgs e)
        {
            object shown = ((object[])e.InMemObjects)[0];
            if (e.Operation == InMemObjOperation.LoadAsCurrentObject)
                CurrentObject = shown;
            else
                SelectedObject = shown;
            ShowLayers();
        }

        private void ShowLayers()
        {
            _layers.Text = string.Join(Environment.NewLine,
                "Map", (object)GridLayer ?? "no grid", (object)MeshLayer ?? "no mesh",
                (BoundaryLayer == null ? 0 : BoundaryLayer.Count) + " boundaries",
                "current: " + CurrentObject, "selected: " + SelectedObject);
        }
    }
}

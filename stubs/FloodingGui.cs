// Stand-in for the flooding kernel's WinForms controls (LANNOLOR.Flooding.GUI.*): plain controls
// that show and edit the flooding data: the mesh and grid definition, the 2D boundaries and the
// result lists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using LANNOLOR.Flooding.Interface;
using LANNOLOR.Flooding.Interface.DataModule;
using LANNOLOR.Flooding.Interface.DataModule.BCTypes;
using LANNOLOR.Flooding.Interface.DataModule.DomainTypes;

namespace LANNOLOR.Flooding.GUI
{
    /// <summary>
    /// A result list of a flooding data container.
    /// </summary>
    public class ResultDataProvider
    {
        public ResultDataProvider(IFloodingDataContainer container, IList list)
        {
            ResetRawData(container, list);
        }

        public event EventHandler DataReset;

        public IFloodingDataContainer Container { get; private set; }
        public IList List { get; private set; }

        public void ResetRawData(IFloodingDataContainer container, IList list)
        {
            Container = container;
            List = list;
            if (DataReset != null)
                DataReset(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Edits its provider's list in a grid: rows are added, edited and deleted in the list itself.
    /// </summary>
    public class ResultListEditor : UserControl
    {
        private readonly BindingSource _rows = new BindingSource();
        private ResultDataProvider _dataProvider;

        public ResultListEditor()
        {
            Controls.Add(new DataGridView { Dock = DockStyle.Fill, DataSource = _rows });
        }

        public ResultDataProvider DataProvider
        {
            get { return _dataProvider; }
            set
            {
                _dataProvider = value;
                _rows.DataSource = value.List;
                value.DataReset += delegate { _rows.DataSource = value.List; };
            }
        }
    }
}

namespace LANNOLOR.Flooding.GUI.Result2DMapsEditor
{
    public class Result2DMapsEditor : ResultListEditor
    {
    }

    public class Result2DMapsDataProvider : ResultDataProvider
    {
        public Result2DMapsDataProvider(IFloodingDataContainer container, List<Result2DMapItem> list)
            : base(container, list)
        {
        }
    }
}

namespace LANNOLOR.Flooding.GUI.Result2DFMMapsEditor
{
    public class Result2DFMMapsEditor : ResultListEditor
    {
    }

    public class Result2DFMMapsDataProvider : ResultDataProvider
    {
        public Result2DFMMapsDataProvider(IFloodingDataContainer container, List<Result2DMapItem> list)
            : base(container, list)
        {
        }
    }
}

namespace LANNOLOR.Flooding.GUI.Result2DTimeSeriesEditor
{
    public class Result2DTimeSeriesEditor : ResultListEditor
    {
    }

    public class Result2DTimeSeriesDataProvider : ResultDataProvider
    {
        public Result2DTimeSeriesDataProvider(IFloodingDataContainer container, List<Result2DTimeSeriesItem> list)
            : base(container, list)
        {
        }
    }
}

namespace LANNOLOR.Flooding.GUI.Result2DFMTimeSeriesEditor
{
    public class Result2DFMTimeSeriesEditor : ResultListEditor
    {
    }

    public class Result2DFMTimeSeriesDataProvider : ResultDataProvider
    {
        public Result2DFMTimeSeriesDataProvider(IFloodingDataContainer container, List<Result2DTimeSeriesItem> list)
            : base(container, list)
        {
        }
    }
}

namespace LANNOLOR.Flooding.GUI.Result2DDischargeEditor
{
    public class Result2DDischargeEditor : ResultListEditor
    {
    }

    public class Result2DDischargeDataProvider : ResultDataProvider
    {
        public Result2DDischargeDataProvider(IFloodingDataContainer container, List<Result2DDischargeItem> list)
            : base(container, list)
        {
        }
    }
}

namespace LANNOLOR.Flooding.GUI.Flow2DBoundaryEditor
{
    /// <summary>
    /// A grid of the flexible mesh's boundaries.
    /// </summary>
    public class Flow2DBoundaryControl : UserControl
    {
        private readonly DataGridView _grid = new DataGridView { Dock = DockStyle.Fill, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
        private readonly BindingSource _rows = new BindingSource();
        private IFloodingDataContainer _floodingDataContainer;
        private bool _syncing;

        public Flow2DBoundaryControl()
        {
            _grid.DataSource = _rows;
            Controls.Add(_grid);
            _rows.CurrentChanged += delegate { Raise(GridCurrentRowChanged, _rows.Current); };
            _grid.SelectionChanged += delegate
            {
                if (_grid.CurrentRow != null)
                    Raise(GridSelectionChanged, _grid.CurrentRow.DataBoundItem);
            };
        }

        public event EventHandler<DataEventArgs<object>> GridCurrentRowChanged;
        public event EventHandler<DataEventArgs<object>> GridSelectionChanged;

        public IFloodingManager FloodingManager { get; set; }

        public IFloodingDataContainer FloodingDataContainer
        {
            get { return _floodingDataContainer; }
            set
            {
                _floodingDataContainer = value;
                _rows.DataSource = value.M21FMContainer.Boundaries;
            }
        }

        /// <summary>
        /// Selects the boundary's row, or no row for an object that has none, without raising the
        /// grid's events.
        /// </summary>
        public void SyncWhenBoundarySelectChanged(object obj)
        {
            int index = _rows.IndexOf(obj);
            _syncing = true;
            _grid.ClearSelection();
            if (index >= 0)
            {
                _rows.Position = index;
                _grid.Rows[index].Selected = true;
            }
            _syncing = false;
        }

        private void Raise(EventHandler<DataEventArgs<object>> handler, object row)
        {
            if (!_syncing && row != null && handler != null)
                handler(this, new DataEventArgs<object>(row));
        }
    }
}

namespace LANNOLOR.Flooding.GUI.MeshGridDefinitionEditor
{
    /// <summary>
    /// Shows and edits the 2D domain type, the grid definition, the mesh work area and the mesh
    /// definition, and generates the grid and the mesh from them.
    /// </summary>
    public class MeshGridDefinitionView : UserControl
    {
        private readonly ComboBox _domainType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly PropertyGrid _gridDefinition = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };
        private readonly PropertyGrid _workArea = new PropertyGrid { Dock = DockStyle.Bottom, Height = 200, ToolbarVisible = false };
        private IFloodingDataContainer _floodingDataContainer;

        public MeshGridDefinitionView()
        {
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            _domainType.Items.AddRange(new object[] { "Rectangular grid", "Flexible mesh" });
            _domainType.SelectedIndexChanged += delegate
            {
                _floodingDataContainer.Domain2DType = _domainType.SelectedIndex == 1 ? DomainType2D.Flexible : DomainType2D.Rectangular;
            };
            buttons.Controls.Add(_domainType);
            AddButton(buttons, "Apply map extent", delegate
            {
                if (ApplyGridExtent != null)
                    ApplyGridExtent(this, new DataEventArgs<int>(_floodingDataContainer.Domain2DType));
            });
            AddButton(buttons, "Generate grid", delegate { GenerateGrid(); });
            AddButton(buttons, "Generate mesh", delegate { GenerateMesh(); });
            Controls.AddRange(new Control[] { _gridDefinition, _workArea, buttons });
        }

        public event EventHandler<DataEventArgs<int>> ApplyGridExtent;
        public event EventHandler<DataEventArgs<IGridTopoData>> GridGenerationEnd;
        public event EventHandler<DataEventArgs<IMeshTopoData>> MeshGenerationEnd;

        public IFloodingManager FloodingManager { get; set; }
        public string ProjectFilePath { get; set; }

        public IFloodingDataContainer FloodingDataContainer
        {
            get { return _floodingDataContainer; }
            set
            {
                if (_floodingDataContainer != null)
                    _floodingDataContainer.GridContainer.GridDefinition.TransactionEnd -= RefreshValues;
                _floodingDataContainer = value;
                value.GridContainer.GridDefinition.TransactionEnd += RefreshValues;
                _domainType.SelectedIndex = value.Domain2DType == DomainType2D.Flexible ? 1 : 0;
                _gridDefinition.SelectedObject = value.GridContainer.GridDefinition;
                _workArea.SelectedObject = value.MdfContainer;
            }
        }

        private static void AddButton(Control parent, string text, EventHandler click)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += click;
            parent.Controls.Add(button);
        }

        private void RefreshValues(object sender, EventArgs e)
        {
            _gridDefinition.Refresh();
            _workArea.Refresh();
        }

        private static int Cells(double length, double size)
        {
            return size > 0 ? Math.Max(0, (int)Math.Ceiling(length / size)) : 0;
        }

        private void GenerateGrid()
        {
            GridDefinition definition = _floodingDataContainer.GridContainer.GridDefinition;
            var grid = new GridTopoData
            {
                X0 = definition.Easting,
                Y0 = definition.Northing,
                CellSize = definition.CellSize,
                Columns = Cells(definition.UpperRightEasting - definition.Easting, definition.CellSize),
                Rows = Cells(definition.UpperRightNorthing - definition.Northing, definition.CellSize)
            };
            _floodingDataContainer.GridContainer.GridTopoData = grid;
            if (GridGenerationEnd != null)
                GridGenerationEnd(this, new DataEventArgs<IGridTopoData>(grid));
        }

        /// <summary>
        /// Splits the work area into cells of about the element size, each cell into two
        /// triangles, and makes the work area's four sides the mesh boundaries.
        /// </summary>
        private void GenerateMesh()
        {
            MdfContainer area = _floodingDataContainer.MdfContainer;
            int columns = Cells(area.X1 - area.X0, area.MeshDefinition.ElementSize);
            int rows = Cells(area.Y1 - area.Y0, area.MeshDefinition.ElementSize);
            double dx = (area.X1 - area.X0) / Math.Max(columns, 1), dy = (area.Y1 - area.Y0) / Math.Max(rows, 1);
            var x = new List<double>();
            var y = new List<double>();
            var triangles = new List<int>();
            for (int j = 0; j <= rows; j++)
            {
                for (int i = 0; i <= columns; i++)
                {
                    x.Add(area.X0 + i * dx);
                    y.Add(area.Y0 + j * dy);
                    int node = j * (columns + 1) + i, above = node + columns + 1;
                    if (i < columns && j < rows)
                        triangles.AddRange(new[] { node, node + 1, above + 1, node, above + 1, above });
                }
            }
            var mesh = new MeshTopoData { X = x.ToArray(), Y = y.ToArray(), Triangles = triangles.ToArray() };
            area.MeshTopoData = mesh;
            List<M21FMBoundary> boundaries = _floodingDataContainer.M21FMContainer.Boundaries;
            boundaries.Clear();
            boundaries.Add(new M21FMBoundary { Name = "South", X0 = area.X0, Y0 = area.Y0, X1 = area.X1, Y1 = area.Y0 });
            boundaries.Add(new M21FMBoundary { Name = "East", X0 = area.X1, Y0 = area.Y0, X1 = area.X1, Y1 = area.Y1 });
            boundaries.Add(new M21FMBoundary { Name = "North", X0 = area.X1, Y0 = area.Y1, X1 = area.X0, Y1 = area.Y1 });
            boundaries.Add(new M21FMBoundary { Name = "West", X0 = area.X0, Y0 = area.Y1, X1 = area.X0, Y1 = area.Y0 });
            if (MeshGenerationEnd != null)
                MeshGenerationEnd(this, new DataEventArgs<IMeshTopoData>(mesh));
        }
    }
}

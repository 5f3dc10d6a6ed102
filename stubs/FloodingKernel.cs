// Stand-in for the flooding kernel library (LANNOLOR.Flooding.Interface, .DataModule, .BCTypes,
// .DomainTypes, .Factory) and its undo manager (LANNOLOR.UndoRedoManager.Interface): plain data
// containers, a manager that saves and loads them as XML in the project's flooding folder, and an
// undo manager with transactions.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using LANNOLOR.Flooding.Interface.DataModule;
using LANNOLOR.Flooding.Interface.DataModule.BCTypes;
using LANNOLOR.Flooding.Interface.DataModule.DomainTypes;
using LANNOLOR.UndoRedoManager.Interface;

namespace LANNOLOR.UndoRedoManager.Interface
{
    public interface IUndoRedoManager
    {
        IDisposable CreateTransaction();
        void Undo();
    }

    /// <summary>
    /// Keeps the undo steps of the flooding data; a step is one change, or all changes made while a
    /// transaction is open.
    /// </summary>
    public class UndoManager : IUndoRedoManager
    {
        public static readonly UndoManager Shared = new UndoManager();

        private readonly Stack<List<Action>> _steps = new Stack<List<Action>>();
        private List<Action> _transaction;
        private bool _undoing;

        public IDisposable CreateTransaction()
        {
            _transaction = new List<Action>();
            return new Transaction(this);
        }

        public void Record(Action undo)
        {
            if (_undoing)
                return;
            if (_transaction != null)
                _transaction.Add(undo);
            else
                _steps.Push(new List<Action> { undo });
        }

        public void Undo()
        {
            if (_steps.Count == 0)
                return;
            List<Action> step = _steps.Pop();
            _undoing = true;
            try
            {
                for (int i = step.Count - 1; i >= 0; i--)
                    step[i]();
            }
            finally
            {
                _undoing = false;
            }
        }

        public void Clear()
        {
            _steps.Clear();
        }

        private class Transaction : IDisposable
        {
            private readonly UndoManager _manager;

            public Transaction(UndoManager manager)
            {
                _manager = manager;
            }

            public void Dispose()
            {
                if (_manager._transaction.Count > 0)
                    _manager._steps.Push(_manager._transaction);
                _manager._transaction = null;
            }
        }
    }
}

namespace LANNOLOR.Flooding.Interface
{
    public interface IFloodingManager
    {
        IUndoRedoManager UndoManager { get; }
        string ProjectFilePath { get; set; }
        string FloodingFolder { get; }
        void SaveFloodingData(IFloodingDataContainer container);
        IFloodingDataContainer LoadFloodingData();
    }

    public class FloodingManager : IFloodingManager
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(FloodingDataContainer));

        public IUndoRedoManager UndoManager { get { return UndoRedoManager.Interface.UndoManager.Shared; } }

        public string ProjectFilePath { get; set; }

        /// <summary>
        /// The folder beside the project file, named after it and ending in a separator; empty
        /// while no project path is set.
        /// </summary>
        public string FloodingFolder
        {
            get
            {
                if (string.IsNullOrEmpty(ProjectFilePath))
                    return "";
                string project = Path.GetFullPath(ProjectFilePath);
                return Path.Combine(Path.GetDirectoryName(project), Path.GetFileNameWithoutExtension(project)) + Path.DirectorySeparatorChar;
            }
        }

        private string DataFile { get { return FloodingFolder + "Flooding.xml"; } }

        public void SaveFloodingData(IFloodingDataContainer container)
        {
            Directory.CreateDirectory(FloodingFolder);
            using (Stream stream = File.Create(DataFile))
                Serializer.Serialize(stream, container);
        }

        public IFloodingDataContainer LoadFloodingData()
        {
            if (FloodingFolder == "" || !File.Exists(DataFile))
                return new FloodingDataContainer();
            using (Stream stream = File.OpenRead(DataFile))
            {
                var container = (IFloodingDataContainer)Serializer.Deserialize(stream);
                // Reading sets every value, and none of that is a step to undo.
                UndoRedoManager.Interface.UndoManager.Shared.Clear();
                return container;
            }
        }
    }
}

namespace LANNOLOR.Flooding.Factory
{
    public static class FloodingFactory
    {
        public static Interface.IFloodingManager CreateFloodingManager()
        {
            return new Interface.FloodingManager();
        }

        public static IFloodingDataContainer CreateFloodingDataContainer()
        {
            return new FloodingDataContainer();
        }
    }
}

namespace LANNOLOR.Flooding.Interface.DataModule
{
    public class DataEventArgs<T> : Microsoft.Practices.CompositeUI.Utility.DataEventArgs<T>
    {
        public DataEventArgs(T data)
            : base(data)
        {
        }
    }

    public static class DomainType2D
    {
        public const int Rectangular = 0;
        public const int Flexible = 4;
    }

    public class FloodingDataChangedEventArgs : EventArgs
    {
    }

    public interface IFloodingDataContainer
    {
        int Domain2DType { get; set; }
        event EventHandler<FloodingDataChangedEventArgs> Domain2DTypeChanged;
        MdfContainer MdfContainer { get; }
        GridContainer GridContainer { get; }
        M21ParamsContainer M21Container { get; }
        M21FMParamsContainer M21FMContainer { get; }
    }

    public interface IMdfContainer
    {
        double X0 { get; set; }
        double Y0 { get; set; }
        double X1 { get; set; }
        double Y1 { get; set; }
        MeshDefinition MeshDefinition { get; }
        MeshTopoData MeshTopoData { get; }
    }

    public interface IGridContainer
    {
        GridDefinition GridDefinition { get; }
        GridTopoData GridTopoData { get; }
    }

    public interface IGridDefinition
    {
        double Easting { get; set; }
        double Northing { get; set; }
        double UpperRightEasting { get; set; }
        double UpperRightNorthing { get; set; }
        void PushTransactionEndNotification(string transactionName);
    }

    public interface IMeshDefinition
    {
    }

    public interface IGridTopoData
    {
    }

    public interface IMeshTopoData
    {
    }

    public interface IM21ParamsContainer
    {
        ResultSpec ResultSpec { get; }
    }

    public interface IM21FMParamsContainer
    {
        ResultSpec ResultSpec { get; }
        List<M21FMBoundary> Boundaries { get; }
    }

    [XmlRoot("FloodingData")]
    public class FloodingDataContainer : IFloodingDataContainer
    {
        private int _domain2DType = DomainType2D.Flexible;

        public FloodingDataContainer()
        {
            MdfContainer = new MdfContainer();
            GridContainer = new GridContainer();
            M21Container = new M21ParamsContainer();
            M21FMContainer = new M21FMParamsContainer();
        }

        public event EventHandler<FloodingDataChangedEventArgs> Domain2DTypeChanged;

        public int Domain2DType
        {
            get { return _domain2DType; }
            set
            {
                if (_domain2DType == value)
                    return;
                _domain2DType = value;
                if (Domain2DTypeChanged != null)
                    Domain2DTypeChanged(this, new FloodingDataChangedEventArgs());
            }
        }

        public MdfContainer MdfContainer { get; set; }
        public GridContainer GridContainer { get; set; }
        public M21ParamsContainer M21Container { get; set; }
        public M21FMParamsContainer M21FMContainer { get; set; }
    }

    /// <summary>
    /// The mesh work area (X0, Y0 to X1, Y1), its definition and the generated mesh.
    /// </summary>
    public class MdfContainer : IMdfContainer
    {
        public MdfContainer()
        {
            MeshDefinition = new MeshDefinition();
        }

        public double X0 { get; set; }
        public double Y0 { get; set; }
        public double X1 { get; set; }
        public double Y1 { get; set; }
        public MeshDefinition MeshDefinition { get; set; }
        public MeshTopoData MeshTopoData { get; set; }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class MeshDefinition : IMeshDefinition
    {
        public MeshDefinition()
        {
            ElementSize = 10;
        }

        public double ElementSize { get; set; }

        public override string ToString()
        {
            return "element size " + ElementSize;
        }
    }

    public class MeshTopoData : IMeshTopoData
    {
        public double[] X { get; set; }
        public double[] Y { get; set; }

        /// <summary>
        /// Three node indexes a triangle.
        /// </summary>
        public int[] Triangles { get; set; }

        public override string ToString()
        {
            return string.Format("mesh {0} nodes, {1} triangles", X.Length, Triangles.Length / 3);
        }
    }

    public class GridContainer : IGridContainer
    {
        public GridContainer()
        {
            GridDefinition = new GridDefinition();
        }

        public GridDefinition GridDefinition { get; set; }
        public GridTopoData GridTopoData { get; set; }
    }

    /// <summary>
    /// The grid's lower left and upper right corners and its cell size; each change is recorded
    /// with the undo manager.
    /// </summary>
    public class GridDefinition : IGridDefinition
    {
        private readonly double[] _values = { 0, 0, 0, 0, 10 };

        public event EventHandler TransactionEnd;

        public double Easting { get { return _values[0]; } set { Set(0, value); } }
        public double Northing { get { return _values[1]; } set { Set(1, value); } }
        public double UpperRightEasting { get { return _values[2]; } set { Set(2, value); } }
        public double UpperRightNorthing { get { return _values[3]; } set { Set(3, value); } }
        public double CellSize { get { return _values[4]; } set { Set(4, value); } }

        private void Set(int index, double value)
        {
            double old = _values[index];
            _values[index] = value;
            UndoManager.Shared.Record(delegate
            {
                Set(index, old);
                PushTransactionEndNotification("Undo");
            });
        }

        public void PushTransactionEndNotification(string transactionName)
        {
            if (TransactionEnd != null)
                TransactionEnd(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Columns and rows of square cells from the lower left corner (X0, Y0).
    /// </summary>
    public class GridTopoData : IGridTopoData
    {
        public double X0 { get; set; }
        public double Y0 { get; set; }
        public double CellSize { get; set; }
        public int Columns { get; set; }
        public int Rows { get; set; }

        public override string ToString()
        {
            return string.Format("grid {0} x {1} cells", Columns, Rows);
        }
    }

    public class M21ParamsContainer : IM21ParamsContainer
    {
        public M21ParamsContainer()
        {
            ResultSpec = new ResultSpec();
        }

        public ResultSpec ResultSpec { get; set; }
    }

    public class M21FMParamsContainer : IM21FMParamsContainer
    {
        public M21FMParamsContainer()
        {
            ResultSpec = new ResultSpec();
            Boundaries = new List<M21FMBoundary>();
        }

        public ResultSpec ResultSpec { get; set; }
        public List<M21FMBoundary> Boundaries { get; set; }
    }
}

namespace LANNOLOR.Flooding.Interface.DataModule.BCTypes
{
    public interface IM21Boundary
    {
    }

    public interface IM21FMBoundary
    {
    }

    /// <summary>
    /// A boundary of the flexible mesh: a named line with a boundary type.
    /// </summary>
    public class M21FMBoundary : IM21FMBoundary
    {
        public M21FMBoundary()
        {
            Name = "Boundary";
            BoundaryType = "Land";
        }

        public string Name { get; set; }
        public string BoundaryType { get; set; }
        public double X0 { get; set; }
        public double Y0 { get; set; }
        public double X1 { get; set; }
        public double Y1 { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}

namespace LANNOLOR.Flooding.Interface.DataModule.DomainTypes
{
    /// <summary>
    /// The output definitions of a 2D model.
    /// </summary>
    public class ResultSpec
    {
        public ResultSpec()
        {
            Result2DMapList = new List<Result2DMapItem>();
            Result2DTimeSeriesList = new List<Result2DTimeSeriesItem>();
            Result2DDischargeList = new List<Result2DDischargeItem>();
        }

        public List<Result2DMapItem> Result2DMapList { get; set; }
        public List<Result2DTimeSeriesItem> Result2DTimeSeriesList { get; set; }
        public List<Result2DDischargeItem> Result2DDischargeList { get; set; }
    }

    public class Result2DMapItem
    {
        public Result2DMapItem()
        {
            Name = "Output";
            Frequency = 1;
        }

        public string Name { get; set; }
        public int FirstTimeStep { get; set; }
        public int LastTimeStep { get; set; }
        public int Frequency { get; set; }
    }

    /// <summary>
    /// Output at the point (X, Y).
    /// </summary>
    public class Result2DTimeSeriesItem : Result2DMapItem
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    /// <summary>
    /// Discharge across the line from (X0, Y0) to (X1, Y1).
    /// </summary>
    public class Result2DDischargeItem : Result2DMapItem
    {
        public double X0 { get; set; }
        public double Y0 { get; set; }
        public double X1 { get; set; }
        public double Y1 { get; set; }
    }
}

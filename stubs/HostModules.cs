// Stand-in for the host program's other modules: the editor base (DbEditorCommon), the data
// module's undo/redo manager and model options (DataModule.Interface), the setup data
// (Navigator.Interface, ProjectNodeData.SetupCommon), the project file (ProjectLoaderPFS.Interface),
// the shared map geometry (SharedComponents) and the shell's log. Contracts with plain working
// implementations that the shell registers.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LANNOLOR.Amelia.Infrastructure.Interface.Services;
using LANNOLOR.Amelia.ProjectNodeData.SetupCommon;
using LANNOLOR.UndoRedoManager.Interface;
using Microsoft.Practices.CompositeUI.SmartParts;

namespace LANNOLOR.Amelia.DbEditorCommon.EditorBase
{
    /// <summary>
    /// Base of the host's editors: the editor's controls go into the left panel. The host clears
    /// the view data of open editors before a project reload and restores it after.
    /// </summary>
    public abstract class EditorBase : UserControl, ISmartPartInfoProvider
    {
        protected SplitContainer splitContainerLeftRight = new SplitContainer { Dock = DockStyle.Fill, Panel2Collapsed = true };

        protected EditorBase()
        {
            Controls.Add(splitContainerLeftRight);
        }

        public abstract ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType);

        public void ClearViewData()
        {
            OnClearViewData();
        }

        public void RestoreViewData()
        {
            OnRestoreViewData();
        }

        protected virtual void OnClearViewData()
        {
        }

        protected virtual void OnRestoreViewData()
        {
        }
    }
}

namespace LANNOLOR.Amelia.DataModule.Interface.DataType
{
    public enum MUModelOption
    {
        Model1D,
        Model2DFM
    }
}

namespace LANNOLOR.Amelia.DataModule.Interface.Services
{
    public interface IDataTableContainer
    {
        DataUndoRedoManager UndoRedoManager { get; }
    }

    /// <summary>
    /// The host's undo/redo manager; the undo of common data is handed to CommonUndoManager.
    /// </summary>
    public class DataUndoRedoManager
    {
        public IUndoRedoManager CommonUndoManager { get; set; }

        public void Undo()
        {
            if (CommonUndoManager != null)
                CommonUndoManager.Undo();
        }
    }

    public class DataTableContainer : IDataTableContainer
    {
        private readonly DataUndoRedoManager _undoRedoManager = new DataUndoRedoManager();

        public DataUndoRedoManager UndoRedoManager { get { return _undoRedoManager; } }
    }
}

namespace LANNOLOR.Amelia.ProjectNodeData.SetupCommon
{
    public enum StandardModuleDataNodeId
    {
        Modules
    }

    public class ProjectSimulationModule
    {
        public bool Enable2DOverland { get; set; }
    }

    public class ProjectRootNodeData
    {
        private readonly GlobalOptions _globalOptions = new GlobalOptions();

        public GlobalOptions GlobalOptions { get { return _globalOptions; } }
    }

    public class GlobalOptions
    {
        public bool SingleEditorStyle { get; set; }
    }
}

namespace LANNOLOR.Amelia.Navigator.Interface.Services
{
    public interface ISetupDataAccessor
    {
        object GetBackNodeData(string nodeId);
    }

    public class SetupDataAccessor : ISetupDataAccessor
    {
        private readonly ProjectSimulationModule _modules = new ProjectSimulationModule { Enable2DOverland = true };

        public ProjectSimulationModule Modules { get { return _modules; } }

        public object GetBackNodeData(string nodeId)
        {
            return nodeId == StandardModuleDataNodeId.Modules.ToString() ? _modules : null;
        }
    }
}

namespace LANNOLOR.Amelia.ProjectLoaderPFS.Interface.Service
{
    public interface IProjectFileOperations
    {
        string ProjectFilePath { get; }
        ProjectRootNodeData ProjectRootNodeData { get; }
    }

    public class ProjectFileOperations : IProjectFileOperations
    {
        private readonly ProjectRootNodeData _projectRootNodeData = new ProjectRootNodeData();

        public string ProjectFilePath { get; set; }
        public ProjectRootNodeData ProjectRootNodeData { get { return _projectRootNodeData; } }
    }

    public class OpenOrNewProjectEventArgs : EventArgs
    {
    }

    public class NetworkNode
    {
        public string Id { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    /// <summary>
    /// The project file: one network node a line, "id x y".
    /// </summary>
    public static class ProjectFile
    {
        public static List<NetworkNode> ReadNodes(string path)
        {
            return File.ReadAllLines(path)
                .Select(line => line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                .Where(fields => fields.Length == 3)
                .Select(fields => new NetworkNode
                {
                    Id = fields[0],
                    X = double.Parse(fields[1], CultureInfo.InvariantCulture),
                    Y = double.Parse(fields[2], CultureInfo.InvariantCulture)
                })
                .ToList();
        }
    }
}

namespace LANNOLOR.Amelia.SharedComponents
{
    public class MapPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    public class MapExtent
    {
        public MapPoint LowerLeftPoint { get; set; }
        public MapPoint UpperRightPoint { get; set; }
    }
}

namespace LANNOLOR.Amelia.Infrastructure.Interface.Services
{
    /// <summary>
    /// The shell's log: one line a message.
    /// </summary>
    public class LogView : ListBox, ILogService
    {
        public void AddToView(string message, TraceEventType eventType)
        {
            Items.Add(eventType + ": " + message);
        }
    }
}

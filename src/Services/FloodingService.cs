/*
 * Connects the flooding model data to the map view and to the project setup. A flooding manager
 * and a data container are created lazily through the factory, and the grid, mesh and parameter
 * containers are read through them. Loading and saving check the setup's Modules node: data is
 * loaded or saved only when 2D overland is enabled, and otherwise saving deletes the flooding
 * folder. WorkItem must be set before the setup-dependent members or ApplyGridExtent are used,
 * because they fetch services from it. Running writes a copy of the project under a new bridge
 * name, either in the flooding folder or beside the project file.
 */
using System;
using LANNOLOR.Amelia.Flooding.Interface.Services;
using LANNOLOR.Amelia.MapView.Interface.Services;
using LANNOLOR.Flooding.Interface;
using LANNOLOR.Flooding.Factory;
using Microsoft.Practices.CompositeUI;
using LANNOLOR.UndoRedoManager.Interface;
using LANNOLOR.Flooding.Interface.DataModule;
using LANNOLOR.Amelia.SharedComponents;
using System.IO;
using LANNOLOR.Amelia.Navigator.Interface.Services;
using LANNOLOR.Amelia.ProjectNodeData.SetupCommon;
using LANNOLOR.Mike1D.Generic;
using LANNOLOR.Mike1D.Mike1DDataAccess;
using System.Windows.Forms;
using Infra=  LANNOLOR.Amelia.Infrastructure.Interface;

namespace LANNOLOR.Amelia.Flooding.Services
{
    public class FloodingService:IFloodingService 
    {
        private IMapViewLayers _mapViewLayer;
        private IFloodingManager _floodingManager;
        /// <summary>
        /// Stays null until it is first read through FloodingDataContainer or loaded.
        /// LoadFloodingData clears it, so a fresh empty container is created when 2D overland is
        /// off.
        /// </summary>
        private IFloodingDataContainer _floodingDataContainer;
        private WorkItem _workItem;

        public WorkItem WorkItem
        {
            get { return _workItem; }
            set { _workItem = value; }
        }

        /// <summary>
        /// The CompositeUI container injects this service; the Reset methods and SaveFloodingData
        /// use the field directly and need it set.
        /// </summary>
        [ServiceDependency]
        public IMapViewLayers MapViewLayer
        {
            get { return _mapViewLayer; }
            set { _mapViewLayer = value; }
        }

        public IFloodingManager FloodingManager
        {
            // Created on first access and reused afterwards, so the undo manager, project path and
            // folder all belong to one manager instance.
            get { return _floodingManager ?? (_floodingManager = FloodingFactory.CreateFloodingManager()); }
        }

        public IUndoRedoManager FloodingUndoManager
        {
            get { return FloodingManager.UndoManager; }
        }

        /// <summary>
        /// These pass-throughs read the current data container on every call, so after
        /// LoadFloodingData replaces it they return the newly loaded data.
        /// </summary>
        public IMdfContainer MdfContainer
        {
            get { return FloodingDataContainer.MdfContainer; }
        }

        public IGridContainer GridContainer
        {
            get  { return FloodingDataContainer.GridContainer; }
        }

        public IGridDefinition GridDefinition
        {
            get { return GridContainer.GridDefinition; }
        }

        public IMeshDefinition MeshDefinition
        {
            get { return MdfContainer.MeshDefinition; }
        }

        public IM21ParamsContainer M21Container
        {
            get { return FloodingDataContainer.M21Container; }
        }

        public IM21FMParamsContainer M21FMContainer
        {
            get { return FloodingDataContainer.M21FMContainer; }
        }

        public IFloodingDataContainer FloodingDataContainer
        {
            get
            {
                // Falls back to an empty factory-made container when nothing has been loaded yet.
                return _floodingDataContainer ?? (_floodingDataContainer = FloodingFactory.CreateFloodingDataContainer());
            }
        }

        public bool Flooding2DEnabled
        {
            get
            {
                // Returns false when no setup accessor is registered or it has no Modules node.
                var setupDataAccessor = _workItem.Services.Get<ISetupDataAccessor>();
                if (setupDataAccessor == null) return false;

                var projectData = setupDataAccessor.GetBackNodeData(StandardModuleDataNodeId.Modules.ToString());
                if (projectData == null) return false;
                // The cast throws InvalidCastException if the Modules node holds data of a
                // different type.
                var projectSimulationModule = (ProjectSimulationModule) projectData;
                return projectSimulationModule.Enable2DOverland;
            }
        }

        public event EventHandler<Infrastructure.Interface.EventArgs<IFloodingDataContainer>> FloodingDataReady;

        public void ApplyGridExtent(int type)
        {
            // The type argument is not read; the grid always takes the map database's full extent.
            var mapViewAccessor = WorkItem.Services.Get<IMapViewAccessor>();
            if (mapViewAccessor != null)
            {
                var extent = mapViewAccessor.MapDbDataFullExtent;

                var lowerPoint = extent.LowerLeftPoint;
                var upperPoint = extent.UpperRightPoint;

                // The four coordinate assignments are grouped in one undo-manager transaction that
                // is disposed at the end of the using block.
                using (FloodingUndoManager.CreateTransaction())
                {
                    // The lower-left corner maps to Easting/Northing and the upper-right corner
                    // maps to the UpperRight pair.
                    GridDefinition.Easting = lowerPoint.X;
                    GridDefinition.Northing = lowerPoint.Y;
                    GridDefinition.UpperRightEasting = upperPoint.X;
                    GridDefinition.UpperRightNorthing = upperPoint.Y;
                    GridDefinition.PushTransactionEndNotification("Transaction");
                }
            }
        }

        public void ResetMapGrid()
        {
            _mapViewLayer.ResetGridLayer(GridContainer.GridTopoData, true);
        }

        public void ResetMapMesh()
        {
            _mapViewLayer.ResetMeshLayer(MdfContainer.MeshTopoData, true);
        }

        public void ResetMapMeshBoundaries()
        {
            _mapViewLayer.ResetMeshBoundaryLayer(M21FMContainer.Boundaries, true);
        }

        private void CreateM1dXFile()
        {
            // Does nothing while the project has no saved file path.
            if (String.IsNullOrEmpty(FloodingManager.ProjectFilePath)) return;
            IFilePath filePath = new FilePath(FloodingManager.ProjectFilePath);
            // ReSharper disable once UseObjectOrCollectionInitializer
            Mike1DBridge mike1DBridge = new Mike1DBridge();
            // Opens the project through the bridge, then points the same in-memory data at a new
            // path and bridge name before saving.
            var mike1DData = mike1DBridge.Open(new Connection() { FilePath = filePath, BridgeName = "amp" }, new Diagnostics());
            if (Directory.Exists(FloodingManager.FloodingFolder))
            {
                var name = Path.GetFileNameWithoutExtension(FloodingManager.ProjectFilePath);
                // The folder string is concatenated directly, so it must end with a separator. For
                // example, folder "F\" and project "model.db" give "F\model.m1dx".
                var newFile = FloodingManager.FloodingFolder + name + ".m1dx";
                mike1DData.Connection.FilePath = new FilePath(newFile);
            }
            else
            {
                // Without a flooding folder, the file goes beside the project, with only the
                // extension replaced.
                mike1DData.Connection.FilePath = new FilePath(Path.ChangeExtension(FloodingManager.ProjectFilePath, ".m1dx"));
            }
            mike1DData.Connection.BridgeName = "m1dx";
            Mike1DBridge.Save(mike1DData);

        }

        public void Run2DFlooding()
        {
            // An unsaved project shows a message box and stops here, so no file is written.
            if (String.IsNullOrEmpty(FloodingManager.ProjectFilePath))
            {
                MessageBox.Show(
                    "The project file is not saved, please save it before running the engine.");
                return;
            }

            CreateM1dXFile();
        }

        public void LoadFloodingData(string projectFilePath)
        {
            // need to get setup data
            var setupDataAccessor = _workItem.Services.Get<ISetupDataAccessor>(true);

            var projectData = setupDataAccessor.GetBackNodeData(StandardModuleDataNodeId.Modules.ToString());
            // Returning here leaves the old container in place and raises no event.
            if (projectData == null) return;
            var projectSimulationModule = (ProjectSimulationModule)projectData;

            // if not flood/dry calculation, do not load data
            _floodingDataContainer = null;
            // The path is set before loading so that the manager reads from the new project.
            FloodingManager.ProjectFilePath = projectFilePath;
            if (projectSimulationModule.Enable2DOverland)
            {
                _floodingDataContainer = FloodingManager.LoadFloodingData();
            }

            // The event argument comes from the property, which creates an empty container when 2D
            // overland is off, so subscribers never receive null.
            if (FloodingDataReady != null)
            {
                FloodingDataReady(this, new Infrastructure.Interface.EventArgs<IFloodingDataContainer>(FloodingDataContainer));
            }
        }

        public void SaveFloodingData(string projectFilePath)
        {
            // need to get setup data
            var setupDataAccessor = WorkItem.Services.Get<ISetupDataAccessor>();
            if (setupDataAccessor == null) return;

            var projectData = setupDataAccessor.GetBackNodeData(StandardModuleDataNodeId.Modules.ToString());
            if (projectData == null) return;
            var projectSimulationModule = (ProjectSimulationModule)projectData;

            if (projectSimulationModule.Enable2DOverland)
            {
                // get model work area before save
                double x0 = 0, y0 = 0, x1 = 0, y1 = 0;
                // The work area is copied only when the map layer reports success; otherwise the
                // previous X0–Y1 values are kept.
                if (_mapViewLayer.GetMeshWrokArea(ref x0, ref y0, ref x1, ref y1))
                {
                    MdfContainer.X0 = x0;
                    MdfContainer.Y0 = y0;
                    MdfContainer.X1 = x1;
                    MdfContainer.Y1 = y1;
                }
                // The project path is assigned only when the manager has no flooding folder yet,
                // so an existing folder keeps its location.
                if (String.IsNullOrEmpty(FloodingManager.FloodingFolder))
                {
                    FloodingManager.ProjectFilePath = projectFilePath;
                }
                FloodingManager.SaveFloodingData(FloodingDataContainer);
            }
            else
            {
                // When 2D overland is disabled, saving removes the whole flooding folder
                // recursively.
                if (Directory.Exists(FloodingManager.FloodingFolder))
                {
                    Directory.Delete(FloodingManager.FloodingFolder, true);
                }
            }
        }
    }
}

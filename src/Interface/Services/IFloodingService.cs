/*
 * Declares what the flooding module offers editors and other modules: its manager, undo manager
 * and data containers as read-only properties, a FloodingDataReady event that carries the flooding
 * data container, and operations on the grid extent, the map grid, mesh and mesh boundaries, and a
 * 2D flooding run.
 */
using System;
using LANNOLOR.Flooding.Interface;
using LANNOLOR.Flooding.Interface.DataModule;
using LANNOLOR.UndoRedoManager.Interface;

namespace LANNOLOR.Amelia.Flooding.Interface.Services
{
    /// <summary>
    /// The flooding data, its undo manager and the flooding operations, for the editors and other
    /// modules.
    /// </summary>
    public interface IFloodingService
    {
        IFloodingManager FloodingManager { get; }
        IUndoRedoManager FloodingUndoManager { get; }
        IFloodingDataContainer FloodingDataContainer { get; }
        IMdfContainer MdfContainer { get; }
        IGridContainer GridContainer { get; }
        IM21ParamsContainer M21Container { get; }
        IM21FMParamsContainer M21FMContainer { get; }
        bool Flooding2DEnabled { get; }

        event EventHandler<Infrastructure.Interface.EventArgs<IFloodingDataContainer>> FloodingDataReady;

        void ApplyGridExtent(int type);
        void ResetMapGrid();
        void ResetMapMesh();
        void ResetMapMeshBoundaries();
        /// <summary>
        /// The shell's Simulation menu calls this after getting the service with ensureExists true.
        /// </summary>
        void Run2DFlooding();
    }
}

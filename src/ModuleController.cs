/*
 * Wires the flooding module into the shell. Run registers a FloodingService and a
 * FloodingEditorAccessor on the root work item, points both at this controller's work item, and
 * makes the flooding undo manager the data table container's common undo manager. Event
 * subscriptions then drive the service: opening or creating a project, or switching the active
 * model to Model2DFM, reloads flooding data, and a project save first saves it. A view-activation
 * event asks the accessor for the named editor and shows it in the MDI workspace. The handlers use
 * the fields set by Run without null checks, so Run must complete before any of these events
 * arrive.
 */
using System.Collections.Generic;
using LANNOLOR.Amelia.DataModule.Interface.DataType;
using LANNOLOR.Amelia.DataModule.Interface.Services;
using LANNOLOR.Amelia.Flooding.Interface.Constants;
using LANNOLOR.Amelia.Flooding.Interface.Services;
using LANNOLOR.Amelia.Flooding.Services;
using LANNOLOR.Amelia.Infrastructure.Interface;
using LANNOLOR.Amelia.Infrastructure.Interface.Services;
using LANNOLOR.Amelia.ProjectLoaderPFS.Interface.Service;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.Utility;

namespace LANNOLOR.Amelia.Flooding
{
    public class ModuleController : WorkItemController
    {
        #region Fields

        private FloodingEditorAccessor _floodingEditorAccessor;
        private FloodingService _floodingService;

        #endregion

        #region Override functions

        public override void Run()
        {
            // Services are added first because the event handlers below dereference
            // _floodingService and _floodingEditorAccessor.
            AddServices();
            
            ExtendMenu();
            ExtendToolStrip();
            AddViews();
        }

        #endregion

        #region Initiate functions

        private void AddServices()
        {
            // Registered under IFloodingService, the key the presenter later fetches it by; its
            // WorkItem is set to this module's child work item.
            _floodingService = WorkItem.RootWorkItem.Services.AddNew<FloodingService, IFloodingService>();
            _floodingService.WorkItem = WorkItem;

            //Undo/Redo
            // ReSharper disable PossibleNullReferenceException
            var dataContainerService = WorkItem.Services.Get<IDataTableContainer>(true);
            // Common undo and redo of the data table container now go through the flooding undo
            // manager; Get with true throws if the container service is not registered.
            dataContainerService.UndoRedoManager.CommonUndoManager = _floodingService.FloodingUndoManager;
            // ReSharper restore PossibleNullReferenceException

            _floodingEditorAccessor = WorkItem.RootWorkItem.Services.AddNew<FloodingEditorAccessor, IFloodingEditorAccessor>();
            // The accessor looks up and creates editors in this child work item's SmartParts
            // collection, so the views live under it.
            _floodingEditorAccessor.WorkItem = WorkItem;
        }


        #region View
        private void ExtendMenu()
        {
        }
        
        private void ExtendToolStrip()
        {
        }
        #endregion

        private void AddViews()
        {
        }
        #endregion

        /// <summary>
        /// Only the first list entry is read, as the view name; a null list or a null or empty name
        /// does nothing.
        /// </summary>
        [EventSubscription("Flooding2DViewActive", ThreadOption.Publisher)]
        public void OnShow2DFloodingView(object sender, DataEventArgs<List<string>> eventArgs)
        {
            if (eventArgs.Data == null)
                return;

            string viewName = eventArgs.Data[0];
            if (string.IsNullOrEmpty(viewName))
                return;
                
            // Returns the existing smart part or creates it; for unknown names it returns null and
            // nothing is shown.
            object floodingEditor = _floodingEditorAccessor.GetViewFromName(viewName);
            if (floodingEditor != null)
            {
                var projectFileOperations = WorkItem.Services.Get<IProjectFileOperations>();
                var globalOptions = projectFileOperations.ProjectRootNodeData.GlobalOptions;

                // In single-editor style the editor goes into SingleEditorsWorkspace, which is
                // itself shown in the MDI workspace; otherwise the editor is shown directly in the
                // MDI workspace.
                if (globalOptions.SingleEditorStyle)
                {
	                var singleEditorsWorkspace = WorkItem.Workspaces["SingleEditorsWorkspace"];
	                
                    // Show Single Editor Workspace, or Create if it has not yet been created
					WorkItem.Workspaces["ShellMdiContentWorkspace"].Show(singleEditorsWorkspace);
                    
                    // Show Editor in the Single Editors Workspace
                    singleEditorsWorkspace.Show(floodingEditor);

                    // The editor's title and description are applied to the single-editors
                    // workspace's window, so it carries the current editor's caption; the cast
                    // requires every editor shown here to implement ISmartPartInfoProvider.
                    var smartPartInfo = ((ISmartPartInfoProvider)floodingEditor).GetSmartPartInfo(typeof(SmartPartInfo));
                    WorkItem.Workspaces["ShellMdiContentWorkspace"].ApplySmartPartInfo(singleEditorsWorkspace, smartPartInfo);
                }
                else
	                WorkItem.Workspaces["ShellMdiContentWorkspace"].Show(floodingEditor);
            }
        }

        /// <summary>
        /// Publisher method to handle the save flooding data.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arg"></param>
        [EventSubscription("BeforeProjectFileSave", ThreadOption.Publisher)]
        public void OnBeforeProjectFileSave(object sender, LANNOLOR.Amelia.Infrastructure.Interface.EventArgs<string> arg)
        {
            // Flooding data is written before the project file is saved, using the string carried
            // by the event.
            _floodingService.SaveFloodingData(arg.Data);
        }

        [EventSubscription("topic://Shell/PreProjcetUpdated", ThreadOption.Publisher)]
        public void OnPreProjectUpdated(object sender, OpenOrNewProjectEventArgs arg)
        {
            var projectFileOperations = WorkItem.Services.Get<IProjectFileOperations>(true);
            // Reloads flooding data from the current project file path when a project is opened or
            // created; Get with true throws if the file service is missing.
            _floodingService.LoadFloodingData(projectFileOperations.ProjectFilePath);
        }

        [EventSubscription("topic://Shell/ActiveModelChanged", ThreadOption.Publisher)]
        public void OnActiveModelChanged(object sender, DataEventArgs<MUModelOption> arg)
        {
            // Only a switch to Model2DFM reloads; other model options leave the loaded flooding
            // data unchanged.
            if (arg.Data == MUModelOption.Model2DFM)
            {
                var projectFileOperations = WorkItem.Services.Get<IProjectFileOperations>(true);
                _floodingService.LoadFloodingData(projectFileOperations.ProjectFilePath);
            }
        }
    }
}

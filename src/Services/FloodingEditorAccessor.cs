/*
 * Maps editor view names to smart parts in the assigned work item. GetViewFromName returns the
 * smart part already registered under the name. Otherwise CreateViewFromName builds one of five
 * known editor types and registers it under that name, so later calls reuse the same instance. An
 * unknown name logs a warning and yields null. WorkItem must be set before either method is
 * called.
 */
using System.Diagnostics;
using LANNOLOR.Amelia.Flooding.Interface.Services;
using LANNOLOR.Amelia.Infrastructure.Interface;
using LANNOLOR.Amelia.Infrastructure.Interface.Services;
using Microsoft.Practices.CompositeUI;

namespace LANNOLOR.Amelia.Flooding.Services
{
    public class FloodingEditorAccessor : IFloodingEditorAccessor, IModuleViewAccessor
    {
        private WorkItem _workItem;

        public WorkItem WorkItem
        {
            get { return _workItem; }
            set { _workItem = value; }
        }

        public object GetViewFromName(string viewName)
        {
            // Smart parts are keyed by view name, so a second request for the same name returns
            // the instance the first one created.
            return _workItem.SmartParts.Contains(viewName) ? WorkItem.SmartParts[viewName] : CreateViewFromName(viewName);
        }

        public object CreateViewFromName(string viewName)
        {
            object returnObject;
            switch (viewName)
            {
                case "MeshDefinitionEditorView":
                    returnObject = _workItem.SmartParts.AddNew<MeshDefinitionEditor>(viewName);
                    break;
                case "Result2DMapsEditorView":
                    returnObject = _workItem.SmartParts.AddNew<Result2DMapsEditorView>(viewName);
                    break;
                case "Result2DTimeSeriesEditorView":
                    returnObject = _workItem.SmartParts.AddNew<Result2DTimeSeriesEditorView>(viewName);
                    break;
                case "Result2DDischargeEditorView":
                    returnObject = _workItem.SmartParts.AddNew<Result2DDischargeEditorView>(viewName);
                    break;
                case "Flow2DBoundaryEditorView":
                    returnObject = _workItem.SmartParts.AddNew<Flow2DBoundaryEditor>(viewName);
                    break;
                // Nothing is registered here, so every request for an unknown name logs the
                // warning again.
                default:
                    returnObject = null;

                    var logService = _workItem.Services.Get<ILogService>();
                    logService.AddToView(string.Format("Flooding editor '{0}' has not been implemented yet.", viewName), TraceEventType.Warning);
                    break;
            }

            return returnObject;
        }
    }
}

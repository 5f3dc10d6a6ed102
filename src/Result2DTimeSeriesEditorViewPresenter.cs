/*
 * Presenter for the 2D time-series result editor view. When the view is attached it fetches
 * IFloodingService from the work item, throwing if it is absent. It then exposes that service's
 * manager and data container, which the view reads when building and swapping its editors. It also
 * supplies the title and description the shell shows for the view, and closes the view on request.
 */
using System;
using LANNOLOR.Amelia.Flooding.Interface.Services;
using LANNOLOR.Amelia.Flooding.Properties;
using LANNOLOR.Amelia.Infrastructure.Interface;
using LANNOLOR.Flooding.Interface;
using LANNOLOR.Flooding.Interface.DataModule;
using Microsoft.Practices.CompositeUI.SmartParts;

namespace LANNOLOR.Amelia.Flooding
{
    public class Result2DTimeSeriesEditorViewPresenter : Presenter<IResult2DTimeSeriesEditorView>
    {
        private IFloodingService _floodingService;

        public IFloodingManager FloodingManager
        {
            get { return _floodingService.FloodingManager; }
        }

        public IFloodingDataContainer FloodingDataContainer
        {
            get
            {
                return _floodingService.FloodingDataContainer;
            }
        }

        protected override void OnViewSet()
        {
            _floodingService = WorkItem.Services.Get<IFloodingService>(true);
            base.OnViewSet();
        }

        #region Internal methods

        /// <summary>
        /// Creates whatever ISmartPartInfo type the caller asks for through its parameterless
        /// constructor and fills only Title and Description.
        /// </summary>
        internal ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType)
        {
            var info = (ISmartPartInfo)Activator.CreateInstance(smartPartInfoType);
            info.Title = Resource.Result2DTimeSeriesEditor_Title;
            info.Description = Resource.Result2DTimeSeriesEditor_Description;

            return info;
        }

        #endregion

        #region Public methods

        public override void OnCloseView()
        {
            CloseView();
        }

        #endregion
    }
}

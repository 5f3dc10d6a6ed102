using System;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;
using LANNOLOR.Flooding.Interface.DataModule;
using LANNOLOR.Flooding.Interface.DataModule.DomainTypes;
using LANNOLOR.Amelia.Flooding.Interface.Services;
using LANNOLOR.Amelia.Infrastructure.Interface;
using LANNOLOR.Flooding.Interface;

namespace LANNOLOR.Amelia.Flooding
{
	/// <summary>
	/// Presenter for the 2D map result editor; it supplies the flooding service's containers to the
	/// view.
	/// </summary>
	public class Result2DMapsEditorViewPresenter : Presenter<IResult2DMapsEditorView>
	{
		#region Private Fields
		private IFloodingService _floodingService;
		#endregion

		#region Public Properties
		/// <summary>
		/// Flooding kernel manager.
		/// </summary>
		public IFloodingManager FloodingManager
		{
			get { return _floodingService.FloodingManager; }
		}

		public IFloodingDataContainer FloodingDataContainer
		{
			get { return _floodingService.FloodingDataContainer; }
		}
		#endregion

		#region Methods

		protected override void OnViewSet()
		{
			// Passing true makes a missing flooding service throw when the view is set.
			_floodingService = WorkItem.Services.Get<IFloodingService>(true);

			base.OnViewSet();
		}

		internal ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType)
		{
			// The instance is created from the requested info type; the title and description are
			// filled only if an instance is returned.
			ISmartPartInfo smartPartInfo = (ISmartPartInfo)Activator.CreateInstance(smartPartInfoType);
			if (smartPartInfo != null) {
                smartPartInfo.Title = Properties.Resource.Result2DMapsEditor_Title;
                smartPartInfo.Description = Properties.Resource.Result2DMapsEditor_Description;
			}
			return smartPartInfo;
		}

        /// <summary>
        /// Override CloseView so contents of the presenter is closed as well (disposed)
        /// Base clases CloseView removes itself from the WorkItem.SmartParts collection and results in a memory leak.
        /// </summary>
        public override void OnCloseView()
        {
            // CloseView disposes the presenter's content as well as removing the view.
            CloseView();
        }
		#endregion
	}
}

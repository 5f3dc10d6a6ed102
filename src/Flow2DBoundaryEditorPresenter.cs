using System;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;
using LANNOLOR.Amelia.Flooding.Interface.Services;
using LANNOLOR.Amelia.Infrastructure.Interface;
using LANNOLOR.Amelia.Infrastructure.Interface.Enum;
using LANNOLOR.Flooding.Interface;
using LANNOLOR.Flooding.Interface.DataModule;
using LANNOLOR.Flooding.Interface.DataModule.BCTypes;

namespace LANNOLOR.Amelia.Flooding
{
	/// <summary>
	/// Presenter for the 2D boundary editor; it relays map selections of boundary objects back into
	/// the grid.
	/// </summary>
	public class Flow2DBoundaryEditorPresenter : Presenter<IFlow2DBoundaryEditor>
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

		#region Presenter Overrides
		/// <summary>
		/// OnViewSet is invoked when the View is assigned to the Presenter and initializes the common services used by the concrete Presenters.
		/// </summary>
		protected override void OnViewSet()
		{
			// Passing true makes a missing flooding service throw here, not on the first property
			// access.
			_floodingService = WorkItem.Services.Get<IFloodingService>(true);
		
			base.OnViewSet();
		}

        #region Event Subscription
        /// <summary>
        /// ThreadOption.UserInterface marshals the handler onto the UI thread, since it touches the
        /// grid control.
        /// </summary>
        [EventSubscription(Topics.InMemMapObjOperation, ThreadOption.UserInterface)]
        public void OnInMemMapObjOperation(object sender, InMemObjectOpEventArgs e)
        {
            // Events fired by this editor's own view are ignored, so a grid selection does not
            // echo back into the grid.
            if (sender == this.View) return;
            else
            {
                switch (e.Operation)
                {
                    case InMemObjOperation.SelectObject:
                        // An empty array carries no object to select, so nothing is done.
                        if (((object[])e.InMemObjects).Length > 0)
                        {
                            // Only the two boundary types are forwarded; selections of other map
                            // objects leave the grid unchanged.
                            if (((object[])e.InMemObjects)[0] is IM21Boundary || ((object[])e.InMemObjects)[0] is IM21FMBoundary)
                                this.View.SelectionChangedOp(((object[])e.InMemObjects)[0]);
                        }     
                        break;
                    default:
                        break;
                }
            }
            
        }
        #endregion
		#endregion

		#region Methods
		internal ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType)
		{
			// The instance is created from the type the caller requests, so the title and
			// description fill whatever info type the workspace wants.
			ISmartPartInfo smartPartInfo = (ISmartPartInfo)Activator.CreateInstance(smartPartInfoType);
			if (smartPartInfo != null)
			{
                smartPartInfo.Title = Properties.Resource.Flow2DBoundaryEditor_Title;
                smartPartInfo.Description = Properties.Resource.Flow2DBoundaryEditor_Description;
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

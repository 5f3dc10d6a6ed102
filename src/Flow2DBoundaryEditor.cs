using System;
using System.Windows.Forms;
using LANNOLOR.Amelia.DbEditorCommon.EditorBase;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.ObjectBuilder;
using LANNOLOR.Amelia.Infrastructure.Interface;
using LANNOLOR.Amelia.Infrastructure.Interface.Enum;
using LANNOLOR.Amelia.ProjectLoaderPFS.Interface.Service;
using LANNOLOR.Flooding.GUI.Flow2DBoundaryEditor;
using LANNOLOR.Flooding.Interface;
using LANNOLOR.Flooding.Interface.DataModule;

namespace LANNOLOR.Amelia.Flooding
{
	[SmartPart]
	public partial class Flow2DBoundaryEditor : EditorBase, IFlow2DBoundaryEditor
	{
		#region Private Fields
		private bool _isLoaded = false;
		private Flow2DBoundaryControl _flow2DBoundaryControl;
		#endregion

		#region Constructor/Destructor
		/// <summary>
		/// Constructor.
		/// </summary>
		public Flow2DBoundaryEditor()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Disposes of the resources (other than memory) used by the editor control.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; 
		/// false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				// Dispose the presenter
				if (_presenter != null)
				{
					_presenter.Dispose();
				}

				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Presenter
		private Flow2DBoundaryEditorPresenter _presenter;

		/// <summary>
		/// Dependency injection of the presenter. Sets the View for the presenter.
		/// </summary>
		[CreateNew]
		public Flow2DBoundaryEditorPresenter Presenter
		{
			set
			{
				_presenter = value;
				_presenter.View = this;
			}
		}

		/// <summary>
		/// Gets smart part info.
		/// </summary>
		/// <param name="smartPartInfoType">Smart part info type</param>
		/// <returns>Smart part info</returns>
		public override ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType)
		{
			return _presenter.GetSmartPartInfo(smartPartInfoType);
		}
		#endregion

		#region Protected Void Methods
		/// <summary>
		/// Overrides base Load event. Loads the Flow2DBoundaryEditor control and puts it in the SmartPart.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnLoad(EventArgs e)
		{
			if (!_isLoaded)
			{
                // Requested only so a missing project file service fails here, before any child
                // control is built; the returned service is not used.
                _presenter.WorkItem.Services.Get<IProjectFileOperations>(true);
				
				
				_flow2DBoundaryControl = new Flow2DBoundaryControl();
				_flow2DBoundaryControl.Dock = DockStyle.Fill;
				// Both values are read through the presenter, so the view must already be set on
				// it, which the Presenter setter guarantees.
				_flow2DBoundaryControl.FloodingManager = _presenter.FloodingManager;
				_flow2DBoundaryControl.FloodingDataContainer = _presenter.FloodingDataContainer;
				// Grid row and selection changes are republished as global map events so the map
				// follows the grid.
				_flow2DBoundaryControl.GridCurrentRowChanged += OnGridCurrentRowChanged;
                _flow2DBoundaryControl.GridSelectionChanged += OnGridSelectionChanged;
				this.BackColor = System.Drawing.SystemColors.Control;
				this.splitContainerLeftRight.Panel1.Controls.Add(_flow2DBoundaryControl);

				// The presenter is told the view is ready only once, after the control is in
				// place; _isLoaded keeps a second load from adding a second control.
				_presenter.OnViewReady();
				_isLoaded = true;
			}

			base.OnLoad(e);
		}
		#endregion

        #region Event raisers
        /// <summary>
        /// Handles the grid current row change and publishes the row object
        /// to be loaded as the current in-memory object.
        /// </summary>
        /// <param name="sender">object the event was raised for.</param>
        /// <param name="e">Event arguments holding the row object.</param>
        private void OnGridCurrentRowChanged(object sender, DataEventArgs<object> e)
        {
            try
            {
                if (_presenter != null)
                {
                    EventTopic eTopic = this._presenter.WorkItem.EventTopics[Topics.InMemMapObjOperation];
                    // The row object is wrapped in a one-element array, the shape the
                    // presenter-side subscriber indexes with [0].
                    eTopic.Fire(this, new InMemObjectOpEventArgs(InMemObjOperation.LoadAsCurrentObject, new object[] { e.Data }), null, PublicationScope.Global);
                }
            }
            catch (EventTopicException etex)
            {
                if (etex.Exceptions.Count > 0)
                {
                    throw etex.Exceptions[0];
                }
                throw;
            }
        }
        private void OnGridSelectionChanged(object sender, DataEventArgs<object> e)
        {
            try
            {
                if (_presenter != null)
                {
                    EventTopic eTopic = this._presenter.WorkItem.EventTopics[Topics.InMemMapObjOperation];
                    // SelectObject rather than LoadAsCurrentObject, so the map highlights the
                    // object without making it current.
                    eTopic.Fire(this, new InMemObjectOpEventArgs(InMemObjOperation.SelectObject, new object[] { e.Data }), null, PublicationScope.Global);
                }
            }
            catch (EventTopicException etex)
            {
                if (etex.Exceptions.Count > 0)
                {
                    throw etex.Exceptions[0];
                }
                throw;
            }
        }

        #endregion
        #region implement

        protected override void OnRestoreViewData()
        {
            // Before the first load the control does not exist yet, and OnLoad will hand it the
            // current container anyway.
            if (_flow2DBoundaryControl != null)
            {
                // The container reference is reassigned because the service may hold a different
                // one after view data was cleared.
                this._flow2DBoundaryControl.FloodingDataContainer = _presenter.FloodingDataContainer;
            }
            base.OnRestoreViewData();
        }
        public void SelectionChangedOp(object obj)
        {
            if (_flow2DBoundaryControl != null)
                _flow2DBoundaryControl.SyncWhenBoundarySelectChanged(obj);
        }
        #endregion

    }
}

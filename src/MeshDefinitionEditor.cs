/*
 * Hosts the mesh and grid definition view inside the editor's left split panel and relays its
 * generation events to the presenter. OnLoad builds the child view once, handing it the flooding
 * manager, data container and project file path, then subscribes to its grid-extent, grid-end and
 * mesh-end events. Each handler forwards to a presenter call that refreshes map layers. The
 * injected presenter must be set before OnLoad, GetSmartPartInfo or OnRestoreViewData run, since
 * none of them check it for null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LANNOLOR.Amelia.DbEditorCommon.EditorBase;
using LANNOLOR.Amelia.ProjectLoaderPFS.Interface.Service;
using LANNOLOR.Flooding.Interface.DataModule;
using LANNOLOR.Flooding.GUI.MeshGridDefinitionEditor;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.ObjectBuilder;

namespace LANNOLOR.Amelia.Flooding
{
	/// <summary>
	/// Mesh generation editor.
	/// </summary>
	[SmartPart]
	public partial class MeshDefinitionEditor : EditorBase, IMeshDefinitionEditor
	{
		#region Private Fields
		/// <summary>
		/// Guards OnLoad so the child view is built and the presenter is told the view is ready
		/// only on the first load, even if the load event is raised again.
		/// </summary>
		private bool _isLoaded = false;
		private MeshGridDefinitionView _floodingMeshDefView;
		#endregion

		#region Constructor/Destructor

		public MeshDefinitionEditor()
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
			// The presenter is disposed even when no designer components exist; components is
			// checked on its own so either may be absent.
			if (disposing)
			{
				// Dispose the presenter
				if (_presenter != null)
				{
					_presenter.Dispose();
				}

				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}
		#endregion

		#region Protected Void Methods

		protected override void OnLoad(EventArgs e)
		{
			if (!_isLoaded)
			{
				// The true argument requires a registered project-file service rather than
				// carrying on without one; its ProjectFilePath seeds the child view below.
				IProjectFileOperations fileOperations = _presenter.WorkItem.Services.Get<IProjectFileOperations>(true);

				_floodingMeshDefView = new MeshGridDefinitionView
										   {
											   Dock = DockStyle.Fill,
											   FloodingManager = _presenter.FloodingManager,
											   ProjectFilePath = fileOperations.ProjectFilePath,
											   FloodingDataContainer = _presenter.FloodingDataContainer
										   };
				this.BackColor = SystemColors.Control;
				this.splitContainerLeftRight.Panel1.Controls.AddRange(new Control[] { _floodingMeshDefView });

				// Removing each handler before adding it keeps exactly one subscription per event.
				_floodingMeshDefView.GridGenerationEnd -= GridGenerationEnd;
				_floodingMeshDefView.GridGenerationEnd += GridGenerationEnd;
				_floodingMeshDefView.ApplyGridExtent -= ApplyGridExtent;
				_floodingMeshDefView.ApplyGridExtent += ApplyGridExtent;
				_floodingMeshDefView.MeshGenerationEnd -= MeshGenerationEnd;
				_floodingMeshDefView.MeshGenerationEnd += MeshGenerationEnd;

				_presenter.OnViewReady();
				_isLoaded = true;
			}
			base.OnLoad(e);
		}

		private void ApplyGridExtent(object sender, DataEventArgs<int> e)
		{
			_presenter.ApplyGridExtent(e.Data);
		}
		
		private void GridGenerationEnd(object sender, DataEventArgs<IGridTopoData> e)
		{
			// The generated grid in the event data is not used; the presenter refreshes the map
			// grid from the service's own state.
			_presenter.ResetMapGrid();
		}

		private void MeshGenerationEnd(object sender, DataEventArgs<IMeshTopoData> e)
		{
			// The mesh layer is reset before its boundaries.
			_presenter.ResetMapMesh();
			_presenter.ResetMapMeshBoundaries();
		}
		#endregion

		#region Presenter
		private MeshDefinitionEditorPresenter _presenter;

		/// <summary>
		/// Dependency injection of the presenter. Sets the View for the presenter.
		/// </summary>
		[CreateNew]
		public MeshDefinitionEditorPresenter Presenter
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

		protected override void OnRestoreViewData()
		{
			// Before the first load there is no child view, so restoring only runs the base step.
			if (_floodingMeshDefView != null)
			{
				_floodingMeshDefView.FloodingDataContainer = _presenter.FloodingDataContainer;
			}
			base.OnRestoreViewData();
		}
	}
}

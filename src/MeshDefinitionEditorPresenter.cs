/*
 * Presenter for the mesh definition editor that resolves the flooding service once and exposes it
 * through pass-through properties and reset commands. OnViewSet fetches the service, so every
 * member below depends on the view having been assigned first; before that they would dereference
 * a null field. The editor view calls the reset and grid-extent methods when its child view
 * reports finished generation.
 */
using System;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;
using LANNOLOR.Amelia.Flooding.Interface.Services;
using LANNOLOR.Amelia.Infrastructure.Interface;
using LANNOLOR.Flooding.Interface;
using LANNOLOR.Flooding.Interface.DataModule;
using LANNOLOR.Flooding.Interface.DataModule.DomainTypes;


namespace LANNOLOR.Amelia.Flooding
{
	public class MeshDefinitionEditorPresenter : Presenter<IMeshDefinitionEditor>
	{
		#region Private Fields
		private IFloodingService _floodingService;
		#endregion

		/// <summary>
		/// Override CloseView so contents of the presenter is closed as well (disposed)
		/// Base clases CloseView removes itself from the WorkItem.SmartParts collection and results in a memory leak.
		/// </summary>
		public override void OnCloseView()
		{
			CloseView();
		}

		protected override void OnViewSet()
		{
			_floodingService = WorkItem.Services.Get<IFloodingService>(true);

			base.OnViewSet();
		}

		internal ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType)
		{
			// Creates an instance of whatever info type the workspace asks for; a type not
			// implementing ISmartPartInfo fails at the cast.
			ISmartPartInfo smartPartInfo = (ISmartPartInfo)Activator.CreateInstance(smartPartInfoType);
			
			if (smartPartInfo != null)
			{
				// Title and description come from the module's resource strings.
				smartPartInfo.Title = Properties.Resource.MeshDefinitionEditor_Title;
			    smartPartInfo.Description = Properties.Resource.MeshDefinitionEditor_Description;
			}
			return smartPartInfo;
		}

		#region FloodingService
		
		/// <summary>
		/// Flooding kernel manager.
		/// </summary>
		public IFloodingManager FloodingManager
		{
			get { return _floodingService.FloodingManager; }
		}

		public IMdfContainer MdfContainer
		{
			get { return _floodingService.MdfContainer; }
		}

		public IGridContainer GridContainer
		{
			get { return _floodingService.GridContainer; }
		}

		public IM21ParamsContainer M21Container
		{
			get { return _floodingService.M21Container; }
		}

		public IM21FMParamsContainer M21FMContainer
		{
			get { return _floodingService.M21FMContainer; }
		}

		public IFloodingDataContainer FloodingDataContainer
		{
			get { return _floodingService.FloodingDataContainer; }
		}

		public void ResetMapGrid()
		{
			_floodingService.ResetMapGrid();
		}

		public void ResetMapMesh()
		{
			_floodingService.ResetMapMesh();
		}

		public void ResetMapMeshBoundaries()
		{
			_floodingService.ResetMapMeshBoundaries();
		}

		/// <summary>
		/// The integer is forwarded unchanged from the child view's ApplyGridExtent event data.
		/// </summary>
		public void ApplyGridExtent(int type)
		{
			_floodingService.ApplyGridExtent(type);
		}
		#endregion
	}
}

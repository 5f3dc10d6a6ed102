using System;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.ObjectBuilder;
using LANNOLOR.Amelia.DbEditorCommon.EditorBase;
using LANNOLOR.Flooding.GUI.Result2DDischargeEditor;
using LANNOLOR.Flooding.Interface.DataModule;

namespace LANNOLOR.Amelia.Flooding
{
	/// <summary>
	/// Editor view for 2D discharge results.
	/// </summary>
	[SmartPart]
	public partial class Result2DDischargeEditorView : EditorBase, IResult2DDischargeEditorView
	{
		#region Private Fields
		private bool _isLoaded;
		private Result2DDischargeEditor  _result2DDischargeEditor;
		#endregion

		#region Contructor/Destructor

		/// <summary>
		/// Constructor
		/// </summary>
		public Result2DDischargeEditorView()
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
		private Result2DDischargeEditorViewPresenter _presenter;

		/// <summary>
		/// Dependency injection of the presenter. Sets the View for the presenter.
		/// </summary>
		[CreateNew]
		public Result2DDischargeEditorViewPresenter Presenter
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


		#region Public Methods

		/// <summary>
		/// Intentionally empty; the refresh is done in OnRestoreViewData.
		/// </summary>
		public void ResetViewData()
		{
			// No implementation
		}
		#endregion

		#region Protected Void Methods

		protected override void OnLoad(EventArgs e)
		{
			if (!_isLoaded)
			{
                // The provider is bound to the flexible-mesh result spec only; this panel has no
                // alternative layout for other domain types.
                LANNOLOR.Flooding.GUI.Result2DDischargeEditor.Result2DDischargeDataProvider dataProvider = new Result2DDischargeDataProvider(_presenter.FloodingDataContainer,
                    _presenter.FloodingDataContainer.M21FMContainer.ResultSpec.Result2DDischargeList);
                _result2DDischargeEditor = new Result2DDischargeEditor();
                _result2DDischargeEditor.Dock = DockStyle.Fill;
                this._result2DDischargeEditor.DataProvider = dataProvider;

				this.splitContainerLeftRight.Panel1.Controls.AddRange(new Control[] { _result2DDischargeEditor });
				this.BackColor = System.Drawing.SystemColors.Control;

				_presenter.OnViewReady();
				_isLoaded = true;
			}
			base.OnLoad(e);
		}
		protected override void OnRestoreViewData()
		{
            // The editor is taken out of the panel while its data is swapped, then added back.
            this.splitContainerLeftRight.Panel1.Controls.Clear();
            // The cast holds because OnLoad always assigns a Result2DDischargeDataProvider; this
            // method needs OnLoad to have run first, or the field is null.
            Result2DDischargeDataProvider dataProvider = (Result2DDischargeDataProvider)this._result2DDischargeEditor.DataProvider;
            // The existing provider is reloaded in place instead of being replaced, so the editor
            // keeps its DataProvider reference.
            dataProvider.ResetRawData(_presenter.FloodingDataContainer, _presenter.FloodingDataContainer.M21FMContainer.ResultSpec.Result2DDischargeList);
            this.splitContainerLeftRight.Panel1.Controls.Add(_result2DDischargeEditor);
			base.OnRestoreViewData();
		}
		#endregion

	}
}

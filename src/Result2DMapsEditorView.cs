/*
 * Shows the 2D map result settings, choosing between two editors by the data container's 2D domain
 * type: the flexible-mesh editor when the type is Flexible and the other editor for any other
 * type. LoadEditor builds both editors once, each with a data provider over its own result-map
 * list, and places only the matching one in the left panel. A Domain2DTypeChanged subscription
 * swaps the panel's content when the type changes; OnClearViewData drops that subscription and
 * OnRestoreViewData re-adds it, reloads both providers and puts the matching editor back. Dispose
 * unsubscribes and releases both editors.
 */
using System;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.ObjectBuilder;
using LANNOLOR.Amelia.DbEditorCommon.EditorBase;
using LANNOLOR.Flooding.GUI.Result2DFMMapsEditor;
using LANNOLOR.Flooding.GUI.Result2DMapsEditor;
using LANNOLOR.Flooding.Interface.DataModule;

namespace LANNOLOR.Amelia.Flooding
{
	/// <summary>
	/// Editor view for 2D map results.
	/// </summary>
	[SmartPart]
	public partial class Result2DMapsEditorView : EditorBase, IResult2DMapsEditorView
	{
		#region Private Fields
		/// <summary>
		/// Set after the first OnLoad so the two editors are built and the subscription made only
		/// once.
		/// </summary>
		private bool _isLoaded;
        private LANNOLOR.Flooding.GUI.Result2DFMMapsEditor.Result2DFMMapsEditor _result2DFMMapsEditor;
        private LANNOLOR.Flooding.GUI.Result2DMapsEditor.Result2DMapsEditor _result2DMapsEditor;
		#endregion

		#region Contructor/Destructor

		/// <summary>
		/// Constructor
		/// </summary>
		public Result2DMapsEditorView()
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
					// Unsubscribing keeps the shared data container from calling back into this
					// disposed view.
					_presenter.FloodingDataContainer.Domain2DTypeChanged -= FloodingDataContainer_Domain2DTypeChanged;
					_presenter.Dispose();
				}
				// Both editors are disposed here, since the one not in the panel is not disposed
				// with it.
				if (_result2DMapsEditor != null)
				{
					// LoadEditor assigns the flexible-mesh editor before this one, so a non-null
					// value here means both exist.
					_result2DMapsEditor.Dispose();
					_result2DFMMapsEditor.Dispose();
				}

				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Presenter
		private Result2DMapsEditorViewPresenter _presenter;

		/// <summary>
		/// Dependency injection of the presenter. Sets the View for the presenter.
		/// </summary>
		[CreateNew]
		public Result2DMapsEditorViewPresenter Presenter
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
			    LoadEditor();
			    this.BackColor = System.Drawing.SystemColors.Control;

				_presenter.OnViewReady();
				_isLoaded = true;
			}
			base.OnLoad(e);
		}

        private void LoadEditor()
        {
            // The handler reads both editor fields, so they must be assigned before any type
            // change is raised.
            _presenter.FloodingDataContainer.Domain2DTypeChanged += FloodingDataContainer_Domain2DTypeChanged;
            Result2DFMMapsDataProvider fmProvider = new Result2DFMMapsDataProvider(_presenter.FloodingDataContainer,
                _presenter.FloodingDataContainer.M21FMContainer.ResultSpec.Result2DMapList);
            _result2DFMMapsEditor = new Result2DFMMapsEditor();
            _result2DFMMapsEditor.Dock = DockStyle.Fill;
            this._result2DFMMapsEditor.DataProvider = fmProvider;

            Result2DMapsDataProvider dataProvider = new Result2DMapsDataProvider(_presenter.FloodingDataContainer,
                _presenter.FloodingDataContainer.M21Container.ResultSpec.Result2DMapList);
            _result2DMapsEditor = new Result2DMapsEditor();
            _result2DMapsEditor.Dock = DockStyle.Fill;
            this._result2DMapsEditor.DataProvider = dataProvider;
            // Example: with a Flexible domain only the flexible-mesh editor is added, and the
            // other stays built but out of the panel until a type change.
            if (_presenter.FloodingDataContainer.Domain2DType == DomainType2D.Flexible)
            {
                this.splitContainerLeftRight.Panel1.Controls.AddRange(new Control[] { _result2DFMMapsEditor});
            }
            else
            {
                this.splitContainerLeftRight.Panel1.Controls.AddRange(new Control[] { _result2DMapsEditor });
            }
            
        }

        private void FloodingDataContainer_Domain2DTypeChanged(object sender, FloodingDataChangedEventArgs e)
        {
            // Clearing detaches the current editor without disposing it, so it can be re-added
            // later by this handler or OnRestoreViewData.
            this.splitContainerLeftRight.Panel1.Controls.Clear();
            if (_presenter.FloodingDataContainer.Domain2DType == DomainType2D.Flexible)
            {
                this.splitContainerLeftRight.Panel1.Controls.Add(_result2DFMMapsEditor);
            }
            else
            {
                this.splitContainerLeftRight.Panel1.Controls.Add(_result2DMapsEditor);
            }
        }

        protected override void OnClearViewData()
        {
            // While the view data is cleared, type changes are ignored; OnRestoreViewData
            // re-subscribes and picks the editor from the current type.
            _presenter.FloodingDataContainer.Domain2DTypeChanged -= FloodingDataContainer_Domain2DTypeChanged;
            base.OnClearViewData();
        }
		protected override void OnRestoreViewData()
		{
            // Assumes OnLoad already built both editors, since their providers are cast and reused
            // rather than recreated.
            this.splitContainerLeftRight.Panel1.Controls.Clear();
            _presenter.FloodingDataContainer.Domain2DTypeChanged += FloodingDataContainer_Domain2DTypeChanged;
            // Both providers are reloaded, so either editor shows the current lists when a later
            // type change swaps it in.
            Result2DFMMapsDataProvider fmDataProvider = (Result2DFMMapsDataProvider)this._result2DFMMapsEditor.DataProvider;
            fmDataProvider.ResetRawData(_presenter.FloodingDataContainer, _presenter.FloodingDataContainer.M21FMContainer.ResultSpec.Result2DMapList);
            Result2DMapsDataProvider dataProvider = (Result2DMapsDataProvider)this._result2DMapsEditor.DataProvider;
            dataProvider.ResetRawData(_presenter.FloodingDataContainer, _presenter.FloodingDataContainer.M21Container.ResultSpec.Result2DMapList);
            if (_presenter.FloodingDataContainer.Domain2DType == DomainType2D.Flexible)
            {
                this.splitContainerLeftRight.Panel1.Controls.Add(_result2DFMMapsEditor);
            }
            else
            {
                this.splitContainerLeftRight.Panel1.Controls.Add(_result2DMapsEditor);
            }
            
			base.OnRestoreViewData();
		}
		#endregion

	}
}

using System;
using System.Windows.Forms;
using LANNOLOR.Amelia.DbEditorCommon.EditorBase;
using LANNOLOR.Amelia.Flooding.Properties;
using LANNOLOR.Flooding.GUI.Result2DFMTimeSeriesEditor;
using LANNOLOR.Flooding.GUI.Result2DTimeSeriesEditor;
using LANNOLOR.Flooding.Interface.DataModule;
using LANNOLOR.UndoRedoManager.Interface;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.ObjectBuilder;

namespace LANNOLOR.Amelia.Flooding
{
    /// <summary>
    /// Hosts one of two editors in the left panel: the flexible-mesh editor when Domain2DType is
    /// DomainType2D.Flexible, otherwise the grid editor. Both are built once and swapped as the
    /// type changes.
    /// </summary>
    [SmartPart]
	public class Result2DTimeSeriesEditorView: EditorBase, IResult2DTimeSeriesEditorView
	{
		/// <summary>
		/// Guards OnLoad so the editors are built and the event is subscribed only on the first
		/// load.
		/// </summary>
		private bool _isLoaded;
        
        private Result2DTimeSeriesEditor _result2DTimeSeriesEditor;
        private Result2DFMTimeSeriesEditor _result2DFMTimeSeriesEditor;

        private Result2DTimeSeriesEditorViewPresenter _presenter;  

        private System.ComponentModel.IContainer components;
   
		#region Constructors
        
        public  Result2DTimeSeriesEditorView()
        {
            InitializeComponent();
        }

	    /// <summary>
	    /// The container creates a new presenter and injects it here; setting it also points the
	    /// presenter back at this view, so it must run before OnLoad.
	    /// </summary>
	    [CreateNew]
        public Result2DTimeSeriesEditorViewPresenter Presenter
        {
            set
            {
                _presenter = value;
                _presenter.View = this;
            }
        }

	    #endregion

		#region public functions

        public override ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType)
        {
            return _presenter.GetSmartPartInfo(smartPartInfoType);
        }

        public void ResetViewData()
        {
        }
        #endregion

		#region public events

        // The setup in this onLoad function only runs once.
        // The reason for doing so is the following: Whenever a background grid data is imported the users wants to check if 
        // the data seems okay and apply a color coding. If that didn't work the background grid comes back and an exception is raised
        // telling that too many rows and columns are defined in the datagridview. This indicates that the background grid gets loaded again.
        // But onLoad resets the x axis and sets it back to 0.

        // Hence this onLoad function should only be loaded once.

        protected override void OnLoad(EventArgs e)
        {
            if (!_isLoaded)
            {
                // Must run before OnViewReady, so the editors and the type-change subscription
                // exist by the time the presenter reports the view ready.
                LoadEditor();
                BackColor = System.Drawing.SystemColors.Control;

                _presenter.OnViewReady();
                _isLoaded = true;
            }
            base.OnLoad(e);
        }

	    #endregion

        #region Private functions

        private void LoadEditor()
        {
            // Event 
            _presenter.FloodingDataContainer.Domain2DTypeChanged += FloodingDataContainer_Domain2DTypeChanged;

            // Both editors are created up front even though only one is shown. That way a later
            // domain-type change just swaps controls without building new providers.
            var result2DFMTimeSeriesDataProvider = new Result2DFMTimeSeriesDataProvider(
                    _presenter.FloodingDataContainer,
                    _presenter.FloodingDataContainer.M21FMContainer.ResultSpec.Result2DTimeSeriesList);

            _result2DFMTimeSeriesEditor = new Result2DFMTimeSeriesEditor
            {
                Dock = DockStyle.Fill,
                DataProvider = result2DFMTimeSeriesDataProvider
            };

            var result2DTimeSeriesDataProvider = new Result2DTimeSeriesDataProvider(
                    _presenter.FloodingDataContainer,
                    _presenter.FloodingDataContainer.M21Container.ResultSpec.Result2DTimeSeriesList);

            _result2DTimeSeriesEditor = new Result2DTimeSeriesEditor
                                            {
                                                Dock = DockStyle.Fill,
                                                DataProvider = result2DTimeSeriesDataProvider
                                            };


            // The flexible type selects the flexible-mesh editor; any other value falls back to the
            // grid editor.
            if (_presenter.FloodingDataContainer.Domain2DType == DomainType2D.Flexible)
            {
                splitContainerLeftRight.Panel1.Controls.Add(_result2DFMTimeSeriesEditor);
            }
            else
            {
                splitContainerLeftRight.Panel1.Controls.Add(_result2DTimeSeriesEditor);
            }
        }

        private void FloodingDataContainer_Domain2DTypeChanged(object sender, FloodingDataChangedEventArgs args)
        {
            // Clearing first keeps exactly one editor in the panel; without it, each type change
            // would stack another control.
            splitContainerLeftRight.Panel1.Controls.Clear();
            if (_presenter.FloodingDataContainer.Domain2DType == DomainType2D.Flexible)
            {
                splitContainerLeftRight.Panel1.Controls.Add(_result2DFMTimeSeriesEditor);
            }
            else
            {
                splitContainerLeftRight.Panel1.Controls.Add(_result2DTimeSeriesEditor);
            }
        }

        #endregion


        #region OnClearViewData and OnRestoreViewData

        protected override void OnClearViewData()
        {
            // Unsubscribing while the view data is cleared stops type changes from swapping
            // controls on a hidden view. OnRestoreViewData subscribes again.
            _presenter.FloodingDataContainer.Domain2DTypeChanged -= FloodingDataContainer_Domain2DTypeChanged;
            base.OnClearViewData();
        }

        protected override void OnRestoreViewData()
        {
            // Restore can follow a project reload, so the panel is emptied and the shown editor's
            // provider is pointed at the current container's list before it is shown again.
            splitContainerLeftRight.Panel1.Controls.Clear();

            _presenter.FloodingDataContainer.Domain2DTypeChanged += FloodingDataContainer_Domain2DTypeChanged;

            // Both editors get fresh raw data, so either one shows the current lists when a later
            // type change swaps it in.
            (_result2DFMTimeSeriesEditor.DataProvider as Result2DFMTimeSeriesDataProvider).ResetRawData(_presenter.FloodingDataContainer, _presenter.FloodingDataContainer.M21FMContainer.ResultSpec.Result2DTimeSeriesList);
            (_result2DTimeSeriesEditor.DataProvider as Result2DTimeSeriesDataProvider).ResetRawData(_presenter.FloodingDataContainer, _presenter.FloodingDataContainer.M21Container.ResultSpec.Result2DTimeSeriesList);
            if (_presenter.FloodingDataContainer.Domain2DType == DomainType2D.Flexible)
            {
                splitContainerLeftRight.Panel1.Controls.Add(_result2DFMTimeSeriesEditor);
            }
            else
            {
                splitContainerLeftRight.Panel1.Controls.Add(_result2DTimeSeriesEditor);
            }

            base.OnRestoreViewData();
        }


        protected override void Dispose(bool disposing)
        {
            // The presenter is disposed only when components is non-null. InitializeComponent
            // always sets components, so in practice this holds whenever disposing is true.
            if (disposing && (components != null))
            {
                if (_presenter != null)
                {
                    _presenter.FloodingDataContainer.Domain2DTypeChanged -= FloodingDataContainer_Domain2DTypeChanged;
                    _presenter.Dispose();
                }
                // Both editors are disposed here, since the one not in the panel is not disposed
                // with it.
                if (_result2DTimeSeriesEditor != null)
                {
                    _result2DTimeSeriesEditor.Dispose();
                    _result2DFMTimeSeriesEditor.Dispose();
                }
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            AutoScaleMode = AutoScaleMode.Font;
        }

        #endregion
	}
}

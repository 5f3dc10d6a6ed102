// The shell that plays the module's host: it builds the root work item, registers the host's
// stand-ins, adds the workspaces, loads the flooding module and publishes the host's topics from
// its menus and its navigator.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LANNOLOR.Amelia.DataModule.Interface.DataType;
using LANNOLOR.Amelia.DataModule.Interface.Services;
using LANNOLOR.Amelia.DbEditorCommon.EditorBase;
using LANNOLOR.Amelia.Flooding;
using LANNOLOR.Amelia.Flooding.Interface.Services;
using LANNOLOR.Amelia.Infrastructure.Interface.Services;
using LANNOLOR.Amelia.MapView.Interface.Services;
using LANNOLOR.Amelia.Navigator.Interface.Services;
using LANNOLOR.Amelia.ProjectLoaderPFS.Interface.Service;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;
using Microsoft.Practices.CompositeUI.WinForms;

namespace FloodingShell
{
    /// <summary>
    /// The constructor's order matters: the host's objects go into the root work item before the
    /// module is built, because building resolves the module's dependencies from them, and a
    /// project named on the command line is opened only after the module has loaded.
    /// </summary>
    public class ShellForm : Form
    {
        public readonly WorkItem RootWorkItem = new WorkItem();
        public readonly ProjectFileOperations ProjectFileOperations = new ProjectFileOperations();
        public readonly SetupDataAccessor SetupData = new SetupDataAccessor();
        public readonly DataTableContainer DataTableContainer = new DataTableContainer();
        public readonly LogView Log = new LogView { Dock = DockStyle.Bottom, Height = 100 };
        public readonly MapViewPanel Map;

        public ShellForm(string projectFilePath)
        {
            Text = "Flooding shell";
            Width = 1100;
            Height = 750;
            ServiceCollection services = RootWorkItem.Services;
            services.Add<IProjectFileOperations>(ProjectFileOperations);
            services.Add<ISetupDataAccessor>(SetupData);
            services.Add<IDataTableContainer>(DataTableContainer);
            services.Add<ILogService>(Log);
            // AddNew builds the panel in the root work item, so its own dependencies come from the
            // services above, and registers it as IMapViewLayers; the next line registers the same
            // instance as IMapViewAccessor.
            Map = services.AddNew<MapViewPanel, IMapViewLayers>();
            services.Add<IMapViewAccessor>(Map);
            // MdiWorkspace makes this form an MDI container, so smart parts shown in it open as
            // child windows of the shell.
            RootWorkItem.Workspaces.Add(new MdiWorkspace(this), "ShellMdiContentWorkspace");
            RootWorkItem.Workspaces.Add(new DeckWorkspace(), "SingleEditorsWorkspace");
            // Building wires the module's event subscriptions to the root work item's topics
            // before Load runs, so the topics fired from the menus and the navigator reach it.
            RootWorkItem.BuildNew<Module>().Load();

            Map.Dock = DockStyle.Right;
            Map.Width = 320;
            var editorName = new ComboBox { Width = 250 };
            // The combo stays editable, so Open publishes whatever text is in it, whether or not
            // it is a listed view name.
            editorName.Items.AddRange(new object[] { "MeshDefinitionEditorView", "Result2DMapsEditorView", "Result2DTimeSeriesEditorView", "Result2DDischargeEditorView", "Flow2DBoundaryEditorView" });
            var open = new Button { Text = "Open" };
            open.Click += delegate { OpenEditor(editorName.Text); };
            var navigator = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            navigator.Controls.AddRange(new Control[] { new Label { Text = "Editor:", AutoSize = true }, editorName, open });
            MainMenuStrip = new MenuStrip();
            // Undo is bound to the UndoRedoManager the container holds at this point, and each
            // toggle starts from its flag's current value; the Simulation item looks
            // IFloodingService up on each click with ensureExists true, so the click throws if no
            // such service is registered.
            MainMenuStrip.Items.AddRange(new ToolStripItem[]
            {
                SubMenu("File", Item("New project", NewProject), Item("Open project...", OpenProjectAs), Item("Save project", SaveProject), Item("Save as...", SaveProjectAs)),
                SubMenu("Edit", Item("Undo", DataTableContainer.UndoRedoManager.Undo)),
                SubMenu("Model", Item("1D", () => SetActiveModel(MUModelOption.Model1D)), Item("2D flexible mesh", () => SetActiveModel(MUModelOption.Model2DFM))),
                SubMenu("Setup", Toggle("2D overland flow", SetupData.Modules.Enable2DOverland, on => SetupData.Modules.Enable2DOverland = on)),
                SubMenu("Options", Toggle("Single editor style", ProjectFileOperations.ProjectRootNodeData.GlobalOptions.SingleEditorStyle,
                    on => ProjectFileOperations.ProjectRootNodeData.GlobalOptions.SingleEditorStyle = on)),
                SubMenu("Simulation", Item("Run 2D flooding", () => RootWorkItem.Services.Get<IFloodingService>(true).Run2DFlooding()))
            });
            // Docking runs from the last control added back to the first: the menu takes the top
            // edge, the navigator sits below it, the log takes the bottom, the map the right side,
            // and the MDI client created earlier fills the rest.
            Controls.AddRange(new Control[] { Map, Log, navigator, MainMenuStrip });
            // A null or empty path skips opening, so no pre-update topic is published at start-up.
            if (!string.IsNullOrEmpty(projectFilePath))
                OpenProject(projectFilePath);
        }

        /// <summary>
        /// What the host's navigator does when an editor is picked.
        /// </summary>
        public void OpenEditor(string viewName)
        {
            // The view name travels as a one-item list; Fire calls every subscriber and rethrows
            // their failures together as one EventTopicException.
            RootWorkItem.EventTopics["Flooding2DViewActive"].Fire(this, new DataEventArgs<List<string>>(new List<string> { viewName }), RootWorkItem, PublicationScope.Global);
        }

        public void NewProject()
        {
            // A new project is an open with a null path, published through the same clearing and
            // restoring of editors.
            OpenProject(null);
        }

        public void OpenProject(string projectFilePath)
        {
            // The path is set before publishing, so subscribers read the new project's path from
            // ProjectFileOperations.
            ProjectFileOperations.ProjectFilePath = projectFilePath;
            PublishAroundOpenEditors("topic://Shell/PreProjcetUpdated", new OpenOrNewProjectEventArgs());
        }

        public void SetActiveModel(MUModelOption model)
        {
            PublishAroundOpenEditors("topic://Shell/ActiveModelChanged", new DataEventArgs<MUModelOption>(model));
        }

        /// <summary>
        /// Publishes the save, then writes the project file; a project saved under a new path takes
        /// its nodes along.
        /// </summary>
        public void SaveProject(string projectFilePath)
        {
            // Subscribers hear of every save, even one to the current path, which then returns
            // without touching the file.
            RootWorkItem.EventTopics["BeforeProjectFileSave"].Fire(this,
                new LANNOLOR.Amelia.Infrastructure.Interface.EventArgs<string>(projectFilePath), RootWorkItem, PublicationScope.Global);
            string oldPath = ProjectFileOperations.ProjectFilePath;
            // Paths are compared as exact strings, so another spelling of the same file counts as
            // a new path.
            if (oldPath == projectFilePath)
                return;
            // For a new path the old file's lines are copied over, or an empty file is written
            // when there was no path; saving a.prj as b.prj copies a into b, then makes b the
            // project path.
            File.WriteAllLines(projectFilePath, string.IsNullOrEmpty(oldPath) ? new string[0] : File.ReadAllLines(oldPath));
            ProjectFileOperations.ProjectFilePath = projectFilePath;
        }

        private void SaveProject()
        {
            // A project without a path yet is saved through the dialog.
            if (string.IsNullOrEmpty(ProjectFileOperations.ProjectFilePath))
                SaveProjectAs();
            else
                SaveProject(ProjectFileOperations.ProjectFilePath);
        }

        private void SaveProjectAs()
        {
            // Cancelling the dialog does nothing.
            using (var dialog = new SaveFileDialog())
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    SaveProject(dialog.FileName);
        }

        private void OpenProjectAs()
        {
            using (var dialog = new OpenFileDialog())
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    OpenProject(dialog.FileName);
        }

        /// <summary>
        /// The open editors' view data is cleared before the topic is published and restored
        /// after, so they show the data it reloads.
        /// </summary>
        private void PublishAroundOpenEditors(string topic, EventArgs args)
        {
            // The editor list is fixed before clearing, so the same editors are restored; if a
            // subscriber throws, Fire raises after calling the rest and no restore step runs.
            List<EditorBase> editors = Editors(this).ToList();
            editors.ForEach(editor => editor.ClearViewData());
            RootWorkItem.EventTopics[topic].Fire(this, args, RootWorkItem, PublicationScope.Global);
            editors.ForEach(editor => editor.RestoreViewData());
        }

        private static IEnumerable<EditorBase> Editors(Control parent)
        {
            // Searches depth first and reaches MDI child windows through the MDI client's
            // controls; it does not look inside an EditorBase, so an editor nested in another is
            // not found.
            foreach (Control control in parent.Controls)
            {
                if (control is EditorBase)
                    yield return (EditorBase)control;
                else
                    foreach (EditorBase editor in Editors(control))
                        yield return editor;
            }
        }

        private static ToolStripMenuItem SubMenu(string text, params ToolStripItem[] items)
        {
            return new ToolStripMenuItem(text, null, items);
        }

        private static ToolStripMenuItem Item(string text, Action click)
        {
            return new ToolStripMenuItem(text, null, delegate { click(); });
        }

        private static ToolStripMenuItem Toggle(string text, bool on, Action<bool> set)
        {
            var item = new ToolStripMenuItem(text) { CheckOnClick = true, Checked = on };
            // Checked is set in the initializer before this handler is attached, so the setter is
            // not called while the menu is built; afterwards each click flips Checked and passes
            // the new value.
            item.CheckedChanged += delegate { set(item.Checked); };
            return item;
        }
    }

    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // Only the first argument is read, as the project to open; with none the shell starts
            // without a project.
            Application.Run(new ShellForm(args.Length > 0 ? args[0] : null));
        }
    }
}

/*
 * Helpers through which the tests start ShellForm, make project files and reach controls. Start
 * and Editor pump the message queue with Application.DoEvents after showing or opening, so work
 * queued by the form has run before a test inspects it. All and Shown search the control tree, and
 * the assembly attribute makes the tests run one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FloodingShell;
using LANNOLOR.Amelia.Flooding.Interface.Services;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FloodingTests
{
    /// <summary>
    /// Starts the shell as the program does and finds what it shows.
    /// </summary>
    internal static class Shells
    {
        /// <summary>
        /// A null path is passed on to ShellForm, which the tests use for a shell with no project
        /// file.
        /// </summary>
        public static ShellForm Start(string projectFilePath = null)
        {
            var shell = new ShellForm(projectFilePath);
            shell.Show();
            Application.DoEvents();
            return shell;
        }

        /// <summary>
        /// A project file of three network nodes, in a folder of its own.
        /// </summary>
        public static string NewProject()
        {
            // Format N gives 32 hex digits without hyphens. Each call gets a fresh folder, so
            // projects do not share one, and nothing deletes these folders afterwards.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, "net.amp");
            // Each entry is an id followed by X and Y.
            File.WriteAllLines(path, new[] { "N1 100 200", "N2 350.5 260", "N3 300 480" });
            return path;
        }

        public static IFloodingService Service(this ShellForm shell)
        {
            return shell.RootWorkItem.Services.Get<IFloodingService>(true);
        }

        public static T Editor<T>(this ShellForm shell, string viewName)
        {
            // The view is looked up only after OpenEditor and DoEvents, and the cast to T throws
            // if the view is of another type.
            shell.OpenEditor(viewName);
            Application.DoEvents();
            return (T)shell.RootWorkItem.Services.Get<IFloodingEditorAccessor>(true).GetViewFromName(viewName);
        }

        public static IEnumerable<T> All<T>(this Control parent) where T : Control
        {
            // Walks depth-first in pre-order: a match comes before its own children, nested
            // matches are included and the parent itself is not. Enumeration is lazy, so it sees
            // the controls present when iterated.
            foreach (Control control in parent.Controls)
            {
                if (control is T)
                    yield return (T)control;
                foreach (T inner in All<T>(control))
                    yield return inner;
            }
        }

        /// <summary>
        /// The control shown in an editor's left panel.
        /// </summary>
        public static Control Shown(this Control editor)
        {
            // Takes the first SplitContainer in that order, and Single throws if its Panel1 holds
            // no control or more than one.
            return editor.All<SplitContainer>().First().Panel1.Controls.Cast<Control>().Single();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DDP.EngineeringDesktop.Tests
{
    /// <summary>
    /// Answers the next modal dialog the desktop shows, as the user would, once it is open.
    /// </summary>
    internal static class Dialogs
    {
        /// <summary>The failures of answering a dialog.</summary>
        internal static readonly List<Exception> Failures = new List<Exception>();

        internal static void AnswerNext(Action<Form> answer)
        {
            // A dialog open now (the one answering this) is not the next one.
            Form shown = null;
            foreach (Form form in Application.OpenForms)
            {
                if (form.Modal && form.Visible)
                {
                    shown = form;
                }
            }
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                // The dialog opened last is the one the user answers.
                Form open = null;
                foreach (Form form in Application.OpenForms)
                {
                    if (form.Modal && form.Visible)
                    {
                        open = form;
                    }
                }
                if (open == null || open == shown)
                {
                    return;
                }
                timer.Stop();
                timer.Dispose();
                try
                {
                    answer(open);
                }
                catch (Exception e)
                {
                    // A dialog the test cannot answer is closed, so that the test goes on and fails.
                    Failures.Add(e);
                    open.Close();
                }
            };
            timer.Start();
        }

        /// <summary>A file dialog: the file name is typed in and Open or Save is pressed.</summary>
        internal static void AnswerNextFileDialog(string fileName)
        {
            AnswerNext(delegate(Form dialog)
            {
                foreach (Control control in All(dialog))
                {
                    ComboBox box = control as ComboBox;
                    if (box != null && box.GetType() == typeof(ComboBox) && box.DropDownStyle == ComboBoxStyle.DropDown)
                    {
                        box.Text = fileName;
                    }
                }
                ((Button)dialog.AcceptButton ?? Find<Button>(dialog, b => b.Text.Contains("Open") || b.Text.Contains("Save"))).PerformClick();
            });
        }

        /// <summary>A message or modal form: its accept button is pressed.</summary>
        internal static void AcceptNext()
        {
            AnswerNext(delegate(Form dialog) { ((Button)dialog.AcceptButton ?? Find<Button>(dialog, b => b.Text.Contains("OK") || b.Text.Contains("Ok"))).PerformClick(); });
        }

        internal static T Find<T>(Control parent, Predicate<T> match) where T : Control
        {
            foreach (Control control in All(parent))
            {
                T found = control as T;
                if (found != null && match(found))
                {
                    return found;
                }
            }
            return null;
        }

        private static IEnumerable<Control> All(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                yield return control;
                foreach (Control child in All(control))
                {
                    yield return child;
                }
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SMWS.Tests
{
    /// <summary>
    /// Drives the program's forms on a thread of their own as a person would: it clicks their
    /// controls and answers each modal form that opens with the next answer given. Message boxes
    /// are closed at once and kept in Messages as "caption: text".
    /// </summary>
    public sealed class Ui
    {
        public readonly List<string> Messages = new List<string>();
        readonly Queue<Action<Form>> answers = new Queue<Action<Form>>();
        readonly HashSet<Form> seen = new HashSet<Form>();

        public static void Run(Action<Ui> job)
        {
            Ui ui = new Ui();
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 20 };
                timer.Tick += (s, e) => ui.AnswerOpenForms();
                timer.Start();
                try { job(ui); }
                catch (Exception e) { error = e; }
                timer.Dispose();
                // The program leaves its dialogs undisposed; Mono's finalizer can't dispose a form.
                foreach (Form f in Application.OpenForms.Cast<Form>().Concat(ui.seen).ToList())
                    f.Dispose();
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(120000), "the program hung");
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        void AnswerOpenForms()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!form.Modal || !form.Visible || !seen.Add(form))
                    continue;
                FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null)
                {
                    Messages.Add(form.Text + ": " + text.GetValue(form));
                    form.BeginInvoke((Action)form.Close);
                    continue;
                }
                Action<Form> answer = answers.Count > 0 ? answers.Dequeue() : null;
                form.BeginInvoke((Action)(() =>
                {
                    if (answer != null)
                        answer(form);
                    if (!form.IsDisposed && form.Visible && form.DialogResult == DialogResult.None)
                    {
                        Messages.Add("left open: " + form.Text);
                        form.Close();
                    }
                }));
            }
        }

        /// <summary>
        /// Clicks a button or menu item of owner, then checks that every answer given was taken.
        /// </summary>
        public void Click(object owner, string name, params Action<Form>[] next)
        {
            foreach (Action<Form> a in next)
                answers.Enqueue(a);
            object item = Get<object>(owner, name);
            if (item is Button button)
                button.PerformClick();
            else
                ((ToolStripItem)item).PerformClick();
            Assert.Empty(answers);
        }

        public static T Get<T>(object owner, string name)
        {
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (f != null)
                    return (T)f.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        /// <summary>
        /// Sets a text box, check box ("True") or combo box (its index) of owner.
        /// </summary>
        public static void Set(object owner, string name, string value)
        {
            Control c = Get<Control>(owner, name);
            if (c is CheckBox check)
                check.Checked = bool.Parse(value);
            else if (c is ComboBox combo)
                combo.SelectedIndex = int.Parse(value);
            else
                c.Text = value;
        }

        public static string Text(object owner, string name)
        {
            return Get<Control>(owner, name).Text;
        }

        /// <summary>
        /// Answers a form of the program: each setting is "name=value", then button is clicked.
        /// </summary>
        public static Action<Form> Fill(string button, params string[] settings)
        {
            return form =>
            {
                foreach (string s in settings)
                    Set(form, s.Split('=')[0], s.Split('=')[1]);
                Get<Button>(form, button).PerformClick();
            };
        }

        /// <summary>
        /// Answers a file dialog with a path, or cancels it when path is null.
        /// </summary>
        public static Action<Form> File(string path)
        {
            return form =>
            {
                FileDialog dialog = Get<FileDialog>(form, "owner");
                Get<ComboBox>(dialog, "fileNameComboBox").Text = path ?? "";
                Get<Button>(dialog, path == null ? "cancelButton" : "openSaveButton").PerformClick();
            };
        }

        public static string TempFile(string name, byte[] data)
        {
            string dir = Path.Combine(Path.GetTempPath(), "smws-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);
            if (data != null)
                System.IO.File.WriteAllBytes(path, data);
            return path;
        }

        /// <summary>
        /// Reads a file that the program may still hold open.
        /// </summary>
        public static byte[] Read(string path)
        {
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                byte[] data = new byte[fs.Length];
                fs.Read(data, 0, data.Length);
                return data;
            }
        }
    }
}

using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Plays the cashier at the payment dialogs: the call that shows them runs on a thread of its own,
    /// and the test acts on the open forms from its thread, as the cashier's keys and clicks would.
    /// </summary>
    static class Cashier
    {
        /// <summary>Starts the host's call on a thread of its own; Result waits for what it returns.</summary>
        public static Func<T> Start<T>(Func<T> call)
        {
            T result = default(T);
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                try { result = call(); }
                catch (Exception ex) { error = ex; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return () =>
            {
                Assert.True(thread.Join(TimeSpan.FromSeconds(90)), "the call did not return");
                if (error != null) throw new Exception("the call failed", error);
                return result;
            };
        }

        /// <summary>Waits for a shown form that matches.</summary>
        public static Form WaitFor(Func<Form, bool> match, int seconds = 30)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                try
                {
                    foreach (Form form in Application.OpenForms)
                    {
                        if (form.IsHandleCreated && form.Visible && match(form)) return form;
                    }
                }
                catch (InvalidOperationException)
                {
                    // the list changed under us: look again
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException("no such form is shown");
        }

        public static TForm WaitFor<TForm>(int seconds = 30) where TForm : Form
        {
            return (TForm)WaitFor(f => f is TForm, seconds);
        }

        /// <summary>Waits until the form is closed.</summary>
        public static void Closed(Form form, int seconds = 60)
        {
            Until(() => form.IsDisposed || !form.Visible, seconds);
        }

        public static void Until(Func<bool> condition, int seconds = 30)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(100);
            }
        }

        public static T On<T>(Form form, Func<T> read)
        {
            return (T)form.Invoke(read);
        }

        public static Control Find(Form form, string name)
        {
            return On(form, () => form.Controls.Find(name, true)[0]);
        }

        public static string Text(Form form, string control)
        {
            return On(form, () => Find(form, control).Text);
        }

        public static void Type(Form form, string control, string text)
        {
            On(form, () => Find(form, control).Text = text);
        }

        /// <summary>Presses a key on the form; what it opens may stay open, so the test does not wait for it.</summary>
        public static void Key(Form form, Keys key)
        {
            Act(form, () => Raise(form, "OnKeyDown", new KeyEventArgs(key)));
        }

        /// <summary>Clicks a control by name, like the mouse would.</summary>
        public static void Click(Form form, string control)
        {
            Act(form, () => Raise(form.Controls.Find(control, true)[0], "OnClick", EventArgs.Empty));
        }

        /// <summary>
        /// Does the action on the form's thread once the form has been shown and no dialog is open over it,
        /// as the cashier's key or click only reaches it then.
        /// </summary>
        static void Act(Form form, Action action)
        {
            form.BeginInvoke((MethodInvoker)(() =>
            {
                if (form.Enabled && (bool)typeof(Form).GetField("shown_raised", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form))
                {
                    action();
                    return;
                }
                ThreadPool.QueueUserWorkItem(state =>
                {
                    Thread.Sleep(100);
                    Act(form, action);
                });
            }));
        }

        /// <summary>Waits for a message box, answers it with the named button and returns its message.</summary>
        public static string Answer(string button, int seconds = 30)
        {
            Form box = WaitFor(f => f.GetType().Name == "MessageBoxForm", seconds);
            string text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
            box.BeginInvoke((MethodInvoker)(() =>
            {
                foreach (Control c in box.Controls)
                {
                    if (c is Button && c.Text == button) ((Button)c).PerformClick();
                }
            }));
            Closed(box);
            return text;
        }

        static void Raise(Control control, string method, EventArgs args)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { args });
        }
    }
}

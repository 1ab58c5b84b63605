// Stand-in for the toast messages of the maker's shared library Hyg.Common (not served by any registry):
// the text goes to the log and to a small window that closes itself, so the caller is never blocked.
using Hyg.Common.OtherTools;
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Hyg.Common.OtherTools.Toast
{
    public class MessageBoxExtend
    {
        public static void SuccessMessage(string text)
        {
            Show("成功", text, Color.SeaGreen);
        }

        public static void WarningMessage(string text)
        {
            Show("警告", text, Color.DarkOrange);
        }

        public static void ErrorMessage(string text)
        {
            Show("错误", text, Color.Firebrick);
        }

        private static readonly object locker = new object();

        /// <summary>
        /// Shown on the UI thread of an open window; with none, on a thread of its own, one at a
        /// time, since the text drawing under Mono must not run on two threads at once.
        /// </summary>
        private static void Show(string title, string text, Color color)
        {
            LogHelper.WriteLog(title, text);
            Form owner = Application.OpenForms.Cast<Form>().FirstOrDefault(t => t.Name != "toast" && t.IsHandleCreated);
            if (owner != null)
            {
                owner.BeginInvoke(new Action(() =>
                {
                    // Mono moves the focus to a shown window; it goes back where it was.
                    Control focused = Form.ActiveForm?.ActiveControl;
                    CreateToast(title, text, color).Show();
                    focused?.Focus();
                }));
                return;
            }
            Thread thread = new Thread(() =>
            {
                lock (locker)
                {
                    try
                    {
                        Application.Run(CreateToast(title, text, color));
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteException("toast", ex);
                    }
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        private static Form CreateToast(string title, string text, Color color)
        {
            Form toast = new Form { Name = "toast", Text = title, Size = new Size(300, 120), StartPosition = FormStartPosition.CenterScreen, TopMost = true, ShowInTaskbar = false };
            toast.Controls.Add(new Label { Text = text, ForeColor = color, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 2000 };
            // Dispose, as Close is ignored under Mono while a modal dialog is open.
            timer.Tick += (sender, e) => { timer.Dispose(); toast.Dispose(); };
            timer.Start();
            return toast;
        }
    }
}

// Stand-in for the toast messages of the maker's shared library Hyg.Common (not served by any registry):
// the text goes to the log and to a small window that closes itself, so the caller is never blocked.
using Hyg.Common.OtherTools;
using System.Drawing;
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

        private static void Show(string title, string text, Color color)
        {
            LogHelper.WriteLog(title, text);
            Thread thread = new Thread(() =>
            {
                try
                {
                Form toast = new Form { Text = title, Size = new Size(300, 120), StartPosition = FormStartPosition.CenterScreen, TopMost = true, ShowInTaskbar = false };
                toast.Controls.Add(new Label { Text = text, ForeColor = color, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 2500 };
                timer.Tick += (sender, e) => toast.Close();
                timer.Start();
                Application.Run(toast);
                }
                catch (System.Exception ex)
                {
                    LogHelper.WriteException("toast", ex);
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }
    }
}

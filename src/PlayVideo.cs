/*
 * A small window that shows the video address as a link. Clicking it hands the address to
 * Process.Start, which opens it with the program the system associates with it.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace SimpleRobot
{
    /// <summary>
    /// 播放视频：用系统播放器打开视频地址
    /// </summary>
    public class PlayVideo : Form
    {
        public PlayVideo(string location)
        {
            LinkLabel linkLabel = new LinkLabel { Text = location, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
            linkLabel.Click += (sender, e) => Process.Start(location);
            this.Controls.Add(linkLabel);
            this.ClientSize = new Size(400, 80);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "播放视频";
        }
    }
}

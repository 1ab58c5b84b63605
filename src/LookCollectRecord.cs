/*
 * Shows one group's collected messages in a scrolling chat-style window and loads further pages as
 * the user wheels upward. On load the form fetches page 1 (30 rows) for the group passed to the
 * constructor. LoadControl builds one row panel per text or image message and the view is scrolled
 * to the bottom. Wheeling up near the top fetches the next page, and LoadControl puts its rows in
 * a new block at the top, pushing earlier blocks down. The wheel handler and LoadControl share the
 * pageNo and loadFinsih fields, and each row's copy label carries its content control in Tag for
 * the clipboard handler.
 */
using Hyg.Common.OtherTools;
using Hyg.Common.OtherTools.Toast;
using SimpleRobot.Model;
using SimpleRobot.Model.ApiDataModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SimpleRobot
{
    /// <summary>
    /// 查看采集记录页面
    /// </summary>
    public class LookCollectRecord : Form
    {
        /// <summary>
        /// The group whose log is fetched; its group_id and isguanfang go to every GetCollectLog
        /// call.
        /// </summary>
        CollectQunEntity collectQunEntity;
        /// <summary>
        /// Last page number fetched; the wheel handler increments it before each request, so
        /// scrolling never asks for page 1 again.
        /// </summary>
        private int pageNo;
        /// <summary>
        /// The wheel handler clears this before a fetch and LoadControl sets it again at its end,
        /// so the wheel starts no second request while one is being handled.
        /// </summary>
        bool loadFinsih;
        /// <summary>
        /// Holds only the rows of the first page; pages fetched on scroll go straight to
        /// LoadControl and are not kept.
        /// </summary>
        List<CollectGoodsDetailEntity> CollectGoodsDetailList;
        private IContainer components;
        private Panel panel1;
        /// <summary>
        /// 查看采集记录窗口，传入需要查看的采集群信息
        /// </summary>
        /// <param name="collect_QunEntity"></param>
        public LookCollectRecord(CollectQunEntity collect_QunEntity)
        {
            collectQunEntity = null;
            pageNo = 1;
            loadFinsih = true;
            CollectGoodsDetailList = new List<CollectGoodsDetailEntity>();
            components = null;
            // InitializeComponent must run before the icon and the wheel handler are set, since it
            // creates panel1.
            InitializeComponent();
            Icon = CommonCache.softInfoEntity.SoftLogo;
            collectQunEntity = collect_QunEntity;
            // MouseWheel is not attached in InitializeComponent, so it is attached here.
            panel1.MouseWheel += new MouseEventHandler(Panel1_MouseWheel);
        }

        private void Panel1_MouseWheel(object sender, MouseEventArgs e)
        {
            // Loads a page only on a wheel-up (positive Delta) while the bar is between 1 and 120,
            // and only once the previous load has finished. For example, Value 80 triggers a load,
            // while Value 0 or 200 does not.
            if (panel1.VerticalScroll.Value != 0 && panel1.VerticalScroll.Value < 121 && e.Delta > 0 && loadFinsih)
            {
                loadFinsih = false;
                // Every page has the first load's 30 rows, starting from page 2.
                pageNo++;
                List<CollectGoodsDetailEntity> list = RequstDataOperate.GetCollectLog(pageNo, 30, collectQunEntity.group_id, collectQunEntity.isguanfang);
                LoadControl(list, false);
            }
        }

        //给窗口标签设置样式
        private void DrawRoundRect(Label label)
        {
            // Cuts each corner of the label by 2 pixels, giving an eight-point outline. Setting
            // Region clips both painting and clicks to that shape.
            float width = label.Width;
            float height = label.Height;
            PointF[] pointfArray = new PointF[]{
    new PointF(2f, 0f),
    new PointF(width - 2f, 0f),
    new PointF(width, 2f),
    new PointF(width, height - 2f),
    new PointF(width - 2f, height),
    new PointF(2f, height),
    new PointF(0f, height - 2f),
    new PointF(0f, 2f)
};
            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(pointfArray);
            label.Region = new Region(path);
        }


        private void LookCollectRecord_Load(object sender, EventArgs e)
        {
            // The first page is kept in the field so the button handler can feed it through
            // LoadControl again.
            CollectGoodsDetailList = RequstDataOperate.GetCollectLog(pageNo, 30, collectQunEntity.group_id, collectQunEntity.isguanfang);
            LoadControl(CollectGoodsDetailList, true);
            // LoadControl stacks items from the top down, so jumping to the last value the bar can
            // reach (Maximum less LargeChange, plus 1) shows the bottom of the list first.
            panel1.VerticalScroll.Value = panel1.VerticalScroll.Maximum - panel1.VerticalScroll.LargeChange + 1;
            // The wheel goes to the focused control under Mono, so the panel takes the focus.
            panel1.Focus();
        }

        //点击查看视频
        private void PictureBox_Detail_Click(object sender, EventArgs e)
        {
            // The clicked picture box's Tag, as a string, is what PlayVideo receives; the dialog
            // is modal.
            PictureBox pictureBox = (PictureBox)sender;
            PlayVideo playVideo = new PlayVideo(pictureBox.Tag.ToString());
            playVideo.ShowDialog();
        }

        /// <summary>
        /// 加载控件
        /// </summary>
        /// <param name="CollectGoodsDetailList"></param>
        /// <param name="isFirst">是否第一次打开窗口</param>
        private void LoadControl(List<CollectGoodsDetailEntity> CollectGoodsDetailList, bool isFirst = false)
        {
            // Builds every row of one page into a fresh Panel. An empty list adds nothing, but
            // loadFinsih is still reset.
            if (!DataConvertHelper.IsEmpty(CollectGoodsDetailList))
            {
                int top = 0;
                Panel panel = new Panel();
                // Walks the list from its last entry down, so the last entry sits at top 0 and the
                // first ends up lowest in the block. top sums row heights as they stack.
                for (int i = CollectGoodsDetailList.Count - 1; i >= 0; i--)
                {
                    CollectGoodsDetailEntity collectGoodsDetailEntity = CollectGoodsDetailList[i];
                    // Only message_type 1 (shown as text) and 2 (shown as an image) get a row;
                    // other types are skipped and add no height.
                    if (collectGoodsDetailEntity.message_type != 1 && collectGoodsDetailEntity.message_type != 2)
                    {
                        continue;
                    }
                    PanelEx panelex = new PanelEx();
                    switch (collectGoodsDetailEntity.message_type)
                    {
                        case 1:
                            panelex = CreateLabelTemplate(collectGoodsDetailEntity, top);
                            break;

                        case 2:
                            panelex = CreateImageTemplate(collectGoodsDetailEntity, top);
                            break;
                    }
                    panel.Controls.Add(panelex);
                    panel.Width = panel1.Width - 20;
                    top += panelex.Height;
                }
                if (panel.Controls.Count > 0)
                {
                    // A later page goes above what is already shown, so every existing block moves
                    // down by the new block's height. For example, rows 50, 70 and 60 high give
                    // top 180, and each old block moves 180 pixels down.
                    if (!isFirst)
                    {
                        foreach (Control control in panel1.Controls)
                        {
                            control.Location = new Point(control.Location.X, control.Location.Y + top);
                        }
                        panel1.VerticalScroll.Value = panel1.VerticalScroll.Minimum;
                    }
                    else
                    {
                        panel.Height = top;
                        panel1.Controls.Add(panel);
                    }
                    // The new block keeps the default location (0, 0), so it fills the space the
                    // shift freed.
                    panel.Height = top;
                    panel1.Controls.Add(panel);
                    // After a later page, the view moves to 50 pixels above the new block's
                    // bottom, so the rows just read stay near view. For example, top 180 gives
                    // Value 130. The value is set only when it is strictly between Minimum and
                    // Maximum.
                    if (!isFirst && top > 50)
                    {
                        int value = top - 50;
                        if (value > panel1.VerticalScroll.Minimum && panel1.VerticalScroll.Maximum > value)
                        {
                            panel1.VerticalScroll.Value = value;
                        }
                    }
                }
            }
            // Set back whatever the page held, so an empty or undrawn page does not stop the wheel.
            loadFinsih = true;
        }

        //文字消息模板
        private PanelEx CreateLabelTemplate(CollectGoodsDetailEntity collectGoodsDetailEntity, int marginTop)
        {
            PanelEx panelex = new PanelEx();
            // Rows take the form width less 30. The avatar, timestamp and copy label sit at fixed
            // offsets above y 24, where the content starts.
            panelex.Width = Width - 30;
            panelex.BorderColor = Color.White;
            panelex.Top = marginTop;
            panelex.Font = Font;
            panelex.Margin = new Padding(0);
            PictureBox pictureBox = new PictureBox();
            pictureBox.ImageLocation = CommonCache.softInfoEntity.logo;
            pictureBox.Location = new Point(8, 5);
            pictureBox.Size = new Size(30, 30);
            pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            panelex.Controls.Add(pictureBox);
            Label label = new Label();
            // createtime is converted through GetDateTimeFrom1970Ticks and shown to the second.
            label.Text = DateTimeHelper.GetDateTimeFrom1970Ticks(collectGoodsDetailEntity.createtime, false).ToString("yyyy-MM-dd HH:mm:ss");
            label.Location = new Point(50, 4);
            label.Size = new Size(140, 20);
            label.ForeColor = Color.FromArgb(179, 179, 184);
            label.Font = Font;
            Label label2 = new Label();
            label2.Location = new Point(190, 4);
            label2.Size = new Size(34, 19);
            label2.Text = "复制";
            label2.Font = Font;
            label2.Cursor = Cursors.Hand;
            label2.TextAlign = ContentAlignment.MiddleCenter;
            label2.ForeColor = Color.FromArgb(165, 161, 160);
            label2.Paint += new PaintEventHandler(Copy_label_Paint);
            Label label3 = CreateLabel(collectGoodsDetailEntity.message_content, new Point(50, 24));
            DrawRoundRect(label3);
            panelex.Controls.Add(label3);
            panelex.Controls.Add(label);
            // Row height is the measured bubble plus 30: the 24 pixels above the bubble and 6
            // below it.
            panelex.Height = label3.Height + 30;
            // The copy label keeps the bubble in Tag, and Copy_label_Click reads the text from
            // there.
            label2.Tag = label3;
            label2.Click += new EventHandler(Copy_label_Click);
            panelex.Controls.Add(label2);
            return panelex;
        }

        //图片消息模板
        private PanelEx CreateImageTemplate(CollectGoodsDetailEntity collectGoodsDetailEntity, int marginTop)
        {
            PanelEx panelex = new PanelEx();
            panelex.Width = Width - 30;
            panelex.BorderColor = Color.White;
            panelex.Location = new Point(0, marginTop);
            panelex.Font = Font;
            panelex.Margin = new Padding(0);
            PictureBox pictureBox = new PictureBox();
            pictureBox.ImageLocation = CommonCache.softInfoEntity.logo;
            pictureBox.Location = new Point(8, 5);
            pictureBox.Size = new Size(30, 30);
            pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            panelex.Controls.Add(pictureBox);
            Label label = new Label();
            label.Text = DateTimeHelper.GetDateTimeFrom1970Ticks(collectGoodsDetailEntity.createtime, false).ToString("yyyy-MM-dd HH:mm:ss");
            label.Location = new Point(50, 4);
            label.Size = new Size(140, 20);
            label.ForeColor = Color.FromArgb(179, 179, 184);
            label.Font = Font;
            Label label2 = new Label();
            label2.Location = new Point(190, 4);
            label2.Size = new Size(34, 19);
            label2.Text = "复制";
            label2.Font = Font;
            label2.Cursor = Cursors.Hand;
            label2.TextAlign = ContentAlignment.MiddleCenter;
            label2.ForeColor = Color.FromArgb(165, 161, 160);
            label2.Paint += new PaintEventHandler(Copy_label_Paint);
            PictureBox pictureBox2 = new PictureBox();
            // Here message_content is loaded as an image location, whereas the text template shows
            // it as text.
            pictureBox2.ImageLocation = collectGoodsDetailEntity.message_content;
            pictureBox2.Location = new Point(50, 24);
            PictureBoxSizeMode sizeMode;
            // Near-square images, where each side is at most 1.5 times the other, are stretched;
            // all others are zoomed to keep their shape. For example, 300x250 gives ratios 1.2 and
            // 0.83 and stretches, while 400x200 gives 2.0 and zooms.
            if ((float)pictureBox2.PreferredSize.Width / pictureBox2.PreferredSize.Height <= 1.5 && (float)pictureBox2.PreferredSize.Height / pictureBox2.PreferredSize.Width <= 1.5)
            {
                sizeMode = PictureBoxSizeMode.StretchImage;
            }
            else
            {
                sizeMode = PictureBoxSizeMode.Zoom;
            }
            pictureBox2.SizeMode = sizeMode;
            panelex.Controls.Add(pictureBox2);
            panelex.Controls.Add(label);
            // Tag points at the picture, so the copy click puts its Image on the clipboard.
            label2.Tag = pictureBox2;
            label2.Click += new EventHandler(Copy_label_Click);
            panelex.Controls.Add(label2);
            return panelex;
        }

        //复制消息内容
        private void Copy_label_Click(object sender, EventArgs e)
        {
            Label label = (Label)sender;
            // Chooses the clipboard call by the Tag's type. The success toast is shown after
            // either branch, and also when Tag is neither type.
            if (label.Tag is PictureBox)
            {

                PictureBox pictureBox = (PictureBox)label.Tag;
                Clipboard.SetImage(pictureBox.Image);
            }
            else if (label.Tag is Label)
            {
                Label label2 = (Label)label.Tag;
                Clipboard.SetText(label2.Text);
            }
            MessageBoxExtend.SuccessMessage("已复制");
        }

        private void Copy_label_Paint(object sender, PaintEventArgs e)
        {
            Label label = (Label)sender;
            // Draws a solid one-pixel frame around the whole copy label each time it repaints.
            DrawBorder(label, e.Graphics, Color.FromArgb(219, 214, 213), label.Width, label.Height);
        }

        //给控件绘制边框
        private void DrawBorder(Label label1, Graphics g, Color color, int x, int y)
        {
            Rectangle rect = new Rectangle(0, 0, x, y);
            ControlPaint.DrawBorder(g, rect, color, ButtonBorderStyle.Solid);
        }

        //创建标签控件
        private Label CreateLabel(string message_content, Point location)
        {
            int width = 0;
            int height = 0;
            Label label = new Label();
            // Measures the text with the form's Graphics and font, with no width limit, so the
            // bubble can be sized before it is shown.
            Graphics graphics = CreateGraphics();
            SizeF se = graphics.MeasureString(message_content, Font);
            graphics.Dispose();
            getSize(se, ref width, ref height);
            label.Size = new Size(width, height);
            label.TextAlign = ContentAlignment.MiddleLeft;
            label.Font = Font;
            label.BackColor = Color.FromArgb(158, 234, 106);
            label.ForeColor = Color.FromArgb(35, 35, 35);
            label.Text = message_content;
            label.Location = location;
            label.Padding = new Padding(5);
            return label;
        }

        //获取控件宽高大小
        private void getSize(SizeF se, ref int width, ref int height)
        {
            // Texts up to 300 pixels wide keep their width and gain 18 pixels of height. Wider
            // ones are capped at 300 and get the measured height plus 17 pixels per started
            // 300-pixel span, plus 10; both cases then add 20 to the width. For example, 120x17
            // gives 140x35, and 650x17 gives 3 spans, so 17 + 51 + 10 = 78 high and 320 wide.
            if (se.Width <= 300f)
            {
                width = Convert.ToInt32(se.Width);
                height = Convert.ToInt32(se.Height + 18f);
            }
            else
            {
                width = 300;
                height = Convert.ToInt32(se.Height + (Math.Floor(se.Width / 300f) + 1.0) * 17.0) + 10;
            }
            width = width + 20;
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            // Passes the stored first page to LoadControl as a later page, so its rows are added
            // again as a new block above the current ones.
            LoadControl(CollectGoodsDetailList, false);
        }

        protected override void Dispose(bool disposing)
        {
            // components is only ever set to null in the constructor, so in practice only the base
            // disposal runs here.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
      

        /// <summary>
        /// AutoScroll on the docked panel provides the vertical bar that the paging reads. The Load
        /// event is hooked here, so the first fetch runs when the form is shown.
        /// </summary>
        private void InitializeComponent()
        {

            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(546, 690);
            this.panel1.TabIndex = 0;
            // 
            // LookCollectRecord
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(546, 690);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LookCollectRecord";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "采集消息记录";
            this.Load += new System.EventHandler(this.LookCollectRecord_Load);
            this.ResumeLayout(false);

        }
    }
}

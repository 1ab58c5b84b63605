/*
 * A dialog that lists the current account's WeChat groups as checkboxes. A box is checked when a
 * relation links that group to the collect group passed in. Each click posts the change at once
 * and then reloads the relations from the server. If the server refuses, the box is put back. The
 * OK button only closes the dialog, since nothing is left to save.
 */
using Hyg.Common.OtherTools;
using SimpleRobot.Model;
using SimpleRobot.Model.ApiDataModel;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SimpleRobot
{
    /// <summary>
    /// 设置采集群的发送群
    /// </summary>
    public class SetSendQun : Form
    {
        private CollectQunEntity collectQunEntity;
        private Panel panel1;
        private Button button1;

        /// <summary>
        /// 设置采集群的发送群，传入采集群信息
        /// </summary>
        /// <param name="collect_QunEntity"></param>
        public SetSendQun(CollectQunEntity collect_QunEntity)
        {
            collectQunEntity = collect_QunEntity;
            // collectQunEntity must be set first, because InitializeComponent puts the group name
            // in the title. InitControl needs panel1 from InitializeComponent.
            InitializeComponent();
            this.Icon = CommonCache.softInfoEntity.SoftLogo;
            this.InitControl();
        }

        private void InitControl()
        {
            int maxColumn = 3;
            for (int i = 0; i < ManageCenter.Instance.robot_QunInfoList.Count; i++)
            {
                Robot_QunInfoEntity qunInfo = ManageCenter.Instance.robot_QunInfoList[i];
                CheckBox checkBox = new CheckBox();
                checkBox.Name = "checkBox_" + qunInfo.wxid;
                checkBox.Text = qunInfo.nickname + "(" + qunInfo.qunmembercount + ")";
                checkBox.Size = new Size(190, 24);
                // Lays the boxes out in a grid of 3 columns, 195 pixels apart, with rows 30 pixels
                // apart. For example, index 4 gives column 1 and row 1, which is point (205, 40).
                checkBox.Location = new Point(10 + (i % maxColumn) * 195, 10 + (i / maxColumn) * 30);
                checkBox.Tag = qunInfo;
                checkBox.Checked = CommonCache.collect_SendRelationEntities.Any(t => t.group_id == qunInfo.wxid && t.col_group_id == collectQunEntity.group_id);
                checkBox.Click += CheckBox_Click;
                panel1.Controls.Add(checkBox);
            }
        }

        /// <summary>
        /// 勾选加入，取消勾选移除
        /// </summary>
        private void CheckBox_Click(object sender, EventArgs e)
        {
            CheckBox checkBox = (CheckBox)sender;
            Robot_QunInfoEntity qunInfo = (Robot_QunInfoEntity)checkBox.Tag;
            string wxid = ManageCenter.Instance.weChat_UserInfo.wxid;
            // At Click time the box has already toggled, so !Checked is true when the box was just
            // unchecked.
            if (RequstDataOperate.EditSendQun(wxid, qunInfo.wxid, collectQunEntity.type, collectQunEntity.group_id, !checkBox.Checked, qunInfo.qunmembercount))
                CommonCache.collect_SendRelationEntities = RequstDataOperate.GetCollect_SendRelation(wxid, 1, 50);
            else
                checkBox.Checked = !checkBox.Checked;
        }

        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.button1 = new Button();
            this.SuspendLayout();

            this.panel1.AutoScroll = true;
            this.panel1.BackColor = Color.White;
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(605, 360);

            this.button1.BackColor = Color.FromArgb(70, 124, 255);
            this.button1.Cursor = Cursors.Hand;
            this.button1.FlatStyle = FlatStyle.Flat;
            this.button1.ForeColor = Color.White;
            this.button1.Location = new Point(510, 368);
            this.button1.Name = "button1";
            this.button1.Size = new Size(88, 32);
            this.button1.Text = "确定";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.DialogResult = DialogResult.OK;

            this.ClientSize = new Size(605, 408);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.panel1);
            this.Font = new Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetSendQun";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "设置发送群-" + collectQunEntity.group_name;
            this.ResumeLayout(false);
        }
    }
}

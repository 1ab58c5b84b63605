/*
 * Shows a dialog that lists every entry of ManageCenter.Instance.collectQunList as a bordered
 * card, four per row, and lets the user pick one as the send source. The constructor builds the
 * fixed controls, then InitControl adds one card per entry and pre-checks the card whose group_id
 * matches the value saved in the INI config. Clicks on a card, its radio button or any of its
 * labels all go to SelectQun, which keeps exactly one radio checked and records the chosen entity
 * in a field. The confirm button writes that entity's id and name back to the INI file and closes
 * with DialogResult.OK. The two links on each card open further dialogs for that entry.
 */
using Hyg.Common.OtherTools;
using Newtonsoft.Json;
using SimpleRobot.Model;
using SimpleRobot.Model.ApiDataModel;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WebSocketSharp;
using Hyg.Common.OtherTools.Toast;

namespace SimpleRobot
{
    /// <summary>
    /// 收集好友-选择推送目标对象
    /// </summary>
    public class SelectSendSource : Form
    {
        /// <summary>
        /// 当前对象
        /// </summary>
        private RadioButton current_RadioButton = null;
        /// <summary>
        /// The entity the user has picked. It stays null until a card is selected or the saved
        /// group is found, and button1_Click refuses to save while it is empty.
        /// </summary>
        private CollectQunEntity collectQunEntity = null;
        private IContainer components = null;
        private Panel panel1;
        private Button button1;
        /// <summary>
        /// 收集好友-选择推送目标对象
        /// </summary>
        public SelectSendSource()
        {
            // Must run before InitControl, because it creates panel1, which the generated cards
            // are added to.
            InitializeComponent();
            this.Icon = CommonCache.softInfoEntity.SoftLogo;
            this.InitControl();
        }
        private void InitControl()
        {
            // The group id saved by an earlier confirm. If no entry matches it, no radio starts
            // checked and collectQunEntity stays null.
            string group_id = IniHelper.GetIniKeyValue(SoftBasicInfo.configFile, "选择发送群");
            int start_X = 5;
            int start_Y = 5;
            int maxColumn = 4;
            int panelHight = 70;
            int panelWidth = 190;
            int columnWidth = 5;
            int columnHight = 5;
            for (int i = 1; i <= ManageCenter.Instance.collectQunList.Count; i++)
            {
                // This local shadows the field of the same name, so the field is only set through
                // this.collectQunEntity below.
                CollectQunEntity collectQunEntity = ManageCenter.Instance.collectQunList[i - 1];
                // With four columns, i = 6 gives row 1 and column 1. The card then sits at X = 5 +
                // 1 * (190 + 5) = 200 and Y = 5 + 1 * (70 + 5) = 80.
                int rowIndex = (i - 1) / maxColumn;
                int columnIndex = (i - 1) % maxColumn;

                PanelEx panelEx = new PanelEx();
                panelEx.BorderColor = SystemColors.ControlLight;
                panelEx.BorderSize = 1;
                panelEx.Cursor = Cursors.Hand;
                panelEx.Size = new Size(panelWidth, panelHight);
                panelEx.Location = new Point(start_X + (columnIndex * (panelWidth + columnWidth)), start_Y + (rowIndex * (panelHight + columnHight)));
                // The card's Tag carries its entity, so SelectQun can recover it from whichever
                // child control was clicked.
                panelEx.Tag = collectQunEntity;
                panelEx.Click += PanelEx_Click;

                RadioButton radioButton = new RadioButton();
                // The id in the name is the key SelectQun uses to find this radio inside its card.
                radioButton.Name = "radioButton_" + collectQunEntity.id;
                radioButton.Location = new Point(11, 22);
                radioButton.Size = new Size(14, 13);
                radioButton.Click += RadioButton_Click;
                if (group_id == collectQunEntity.group_id)
                {
                    radioButton.Checked = true;
                    this.current_RadioButton = radioButton;
                    this.collectQunEntity = collectQunEntity;
                }
                panelEx.Controls.Add(radioButton);

                Label label = new Label();
                label.AutoSize = true;
                label.Location = new Point(35, 6);
                label.Name = "label_name" + collectQunEntity.id;
                label.Size = new Size(100, 20);
                // This later assignment overrides the earlier AutoSize = true, so the fixed 100x20
                // size applies and long group names are clipped.
                label.AutoSize = false;
                label.TabIndex = 1;
                label.Text = collectQunEntity.group_name;
                label.Click += Label_Click;
                panelEx.Controls.Add(label);

                Label label_remark = new Label();
                label_remark.AutoSize = true;
                label_remark.ForeColor = SystemColors.AppWorkspace;
                label_remark.Location = new Point(35, 26);
                label_remark.Name = "label_remark" + collectQunEntity.id;
                label_remark.Size = new Size(125, 12);
                label_remark.TabIndex = 2;
                label_remark.Text = collectQunEntity.desc;
                label_remark.Click += Label_remark_Click;
                panelEx.Controls.Add(label_remark);

                Label label_type = new Label();
                label_type.AutoSize = true;
                label_type.ForeColor = Color.Tomato;
                label_type.Location = new Point(145, 6);
                label_type.Name = "label_type" + collectQunEntity.id;
                label_type.Size = new Size(40, 12);
                label_type.TabIndex = 1;
                // Maps the entry's type code to a display label; see GetPlaformName.
                label_type.Text = GetPlaformName(collectQunEntity.type);
                label_type.Click += Label_type_Click;
                panelEx.Controls.Add(label_type);

                LinkLabel set_send_qun = new LinkLabel();
                set_send_qun.AutoSize = true;
                set_send_qun.ForeColor = Color.Tomato;
                set_send_qun.Location = new Point(2, 49);
                set_send_qun.Name = "set_send_qun" + collectQunEntity.id;
                set_send_qun.Size = new Size(90, 12);
                set_send_qun.TabIndex = 1;
                set_send_qun.Text = "设为发送源";
                // Each link keeps the entity in its own Tag, so its handler reads it without going
                // through the parent card.
                set_send_qun.Tag = collectQunEntity;
                set_send_qun.Click += Set_send_qun_Click;
                panelEx.Controls.Add(set_send_qun);

                LinkLabel look_record = new LinkLabel();
                look_record.AutoSize = true;
                look_record.ForeColor = Color.Tomato;
                look_record.Location = new Point(108, 49);
                look_record.Name = "look_record" + collectQunEntity.id;
                look_record.Size = new Size(90, 12);
                look_record.TabIndex = 1;
                look_record.Text = "查看采集记录";
                look_record.Tag = collectQunEntity;
                look_record.Click += Look_record_Click;
                panelEx.Controls.Add(look_record);

                panel1.Controls.Add(panelEx);
            }
        }

        private void Set_send_qun_Click(object sender, EventArgs e)
        {
            // Configuring a send group needs a selected collecting account, so the SetSendQun
            // dialog is not opened without one.
            if (DataConvertHelper.IsEmpty(ManageCenter.Instance.weChat_UserInfo))
            {
                MessageBoxExtend.WarningMessage("请先选择采集账号!");
                return;
            }
            LinkLabel linkLabel = (LinkLabel)sender;
            CollectQunEntity collectQunEntity = linkLabel.Tag as CollectQunEntity;
            SetSendQun setSendQun = new SetSendQun(collectQunEntity);
            setSendQun.ShowDialog();
        }

        //查看采集记录
        private void Look_record_Click(object sender, EventArgs e)
        {
            LinkLabel linkLabel = (LinkLabel)sender;
            LookCollectRecord lookCollectRecord = new LookCollectRecord(linkLabel.Tag as CollectQunEntity);
            lookCollectRecord.ShowDialog();
        }

        /// <summary>
        /// 设为发送源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButton_Click(object sender, EventArgs e)
        {
            RadioButton radioButton = (RadioButton)sender;
            // The cast holds because InitControl adds every radio straight to its card's Controls.
            PanelEx panelEx = (PanelEx)radioButton.Parent;
            SelectQun(panelEx);
        }

        /// <summary>
        /// 群名点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_Click(object sender, EventArgs e)
        {
            Label label = (Label)sender;
            PanelEx panelEx = (PanelEx)label.Parent;
            SelectQun(panelEx);
        }

        /// <summary>
        /// The name, remark and type labels all delegate to SelectQun, so clicking anywhere on a
        /// card selects it.
        /// </summary>
        private void Label_remark_Click(object sender, EventArgs e)
        {
            Label label = (Label)sender;
            PanelEx panelEx = (PanelEx)label.Parent;
            SelectQun(panelEx);
        }

        private void Label_type_Click(object sender, EventArgs e)
        {
            Label label = (Label)sender;
            PanelEx panelEx = (PanelEx)label.Parent;
            SelectQun(panelEx);
        }

        private void PanelEx_Click(object sender, EventArgs e)
        {
            PanelEx panelEx = (PanelEx)sender;
            SelectQun(panelEx);
        }

        private void SelectQun(PanelEx panelEx)
        {
            this.collectQunEntity = panelEx.Tag as CollectQunEntity;
            // Looks the radio up by its key name. ControlCollection's string indexer returns null
            // when no control has that name, which the null check below handles.
            RadioButton radioButton = panelEx.Controls["radioButton_" + collectQunEntity.id] as RadioButton;
            // Each radio sits in its own card, and WinForms only groups radios that share a
            // container. The previously checked one must therefore be cleared by hand, or several
            // could appear checked at once.
            if (this.current_RadioButton != null)
                this.current_RadioButton.Checked = false;
            this.current_RadioButton = radioButton;
            if (radioButton != null)
                radioButton.Checked = true;
        }

        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click(object sender, EventArgs e)
        {
            // Blocks saving until a card has been chosen or pre-selected.
            if (DataConvertHelper.IsEmpty(this.collectQunEntity))
            {
                MessageBoxExtend.WarningMessage("请选择发送对象");
                return;
            }
            // Persists both the id and the name. The id is what InitControl reads back next time
            // to pre-check this card.
            IniHelper.WriteIniKey(SoftBasicInfo.configFile, "选择发送群", this.collectQunEntity.group_id);
            IniHelper.WriteIniKey(SoftBasicInfo.configFile, "选择发送群名称", this.collectQunEntity.group_name);
            // Setting DialogResult closes the form when it was opened with ShowDialog and lets the
            // caller see the confirmation.
            this.DialogResult = DialogResult.OK;
            // The cached relation list is refreshed only when a collecting account is set, because
            // the request needs its wxid. It passes the fixed arguments 1 and 50.
            if (DataConvertHelper.IsEmpty(ManageCenter.Instance.weChat_UserInfo) == false)
            {
                //更新中间缓存的收集记录
                CommonCache.collect_SendRelationEntities = RequstDataOperate.GetCollect_SendRelation(ManageCenter.Instance.weChat_UserInfo.wxid,1,50);
            }
        }

        private string GetPlaformName(string type)
        {
            // Any type other than "1" or "4", including null, falls through to this default label.
            string name = "监控采集";
            switch (type)
            {
                case "1":
                    name = "广告采集";
                    break;
                case "4":
                    name = "智能采集";
                    break;
            }
            return name;
        }

        protected override void Dispose(bool disposing)
        {
            // components is disposed only when it was created, alongside the base form's own
            // cleanup.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// panel1 is docked to the top and scrolls once the cards overflow its 521-pixel height.
        /// The button is placed just below it, at Y = 533.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.button1 = new Button();
            this.SuspendLayout();

            this.panel1.AutoScroll = true;
            this.panel1.BackColor = Color.White;
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(6, 7);
            this.panel1.Margin = new Padding(3, 4, 3, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(805, 521);
            this.panel1.TabIndex = 0;

            this.button1.BackColor = Color.FromArgb(70, 124, 255);
            this.button1.Cursor = Cursors.Hand;
            this.button1.FlatStyle = FlatStyle.Flat;
            this.button1.ForeColor = Color.White;
            this.button1.Location = new Point(722, 533);
            this.button1.Margin = new Padding(3, 4, 3, 4);
            this.button1.Name = "button1";
            this.button1.Size = new Size(88, 32);
            this.button1.TabIndex = 1;
            this.button1.Text = "确定";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new EventHandler(this.button1_Click);

            this.AutoScaleDimensions = new SizeF(7F, 17F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(811, 569);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.panel1);
            this.Font = new Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Margin = new Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectSendSource";
            this.Padding = new Padding(6, 7, 0, 0);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "选择发送源";
            this.ResumeLayout(false);
        }
    }
}

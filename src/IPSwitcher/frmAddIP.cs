/*
 * A modal dialog creates or edits a named network setting: the adapter, DHCP or a static IP, mask
 * and gateway, and automatic or manual DNS. ShowfrmAddIP fills the adapter list and, when editing,
 * preloads the fields from an existing Property. It then shows the form and, on OK, copies the
 * controls into a new Property. The radio-button handlers enable the static group boxes only when
 * manual entry is chosen. The key-press and leave handlers limit typing to digits, dots and
 * backspace, and check the address format when focus moves on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Net;

namespace IPSwitcher
{
    public class frmAddIP : Form
    {
        private IContainer components = null;
        private Label label1;
        private TextBox edtIP;
        private TextBox edtSubnetMask;
        private Label label2;
        private TextBox edtGateway;
        private Label label3;
        private Button btnOK;
        private Button btnCancel;
        private GroupBox gbIPSet;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private GroupBox gbDNSSet;
        private Label label4;
        private Label label5;
        private TextBox edtDns2;
        private TextBox edtDns1;
        private Label label6;
        private ComboBox cbNetCards;
        private Label label7;
        private TextBox edtName;
        private Panel panel1;
        private RadioButton rbSetIp;
        private RadioButton rbAutoIp;
        private Panel panel2;
        private RadioButton rbSetDNS;
        private RadioButton rbAutoDNS;

        /// <summary>
        /// Used only to fill cbNetCards in ShowfrmAddIP; IsIP is called on the type, not on this
        /// instance.
        /// </summary>
        IPSwitcher ipSwitcher = new IPSwitcher();
        public frmAddIP()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.edtIP = new TextBox();
            this.edtSubnetMask = new TextBox();
            this.label2 = new Label();
            this.edtGateway = new TextBox();
            this.label3 = new Label();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.gbIPSet = new GroupBox();
            this.tabControl1 = new TabControl();
            this.tabPage1 = new TabPage();
            this.panel2 = new Panel();
            this.rbSetDNS = new RadioButton();
            this.rbAutoDNS = new RadioButton();
            this.gbDNSSet = new GroupBox();
            this.label4 = new Label();
            this.label5 = new Label();
            this.edtDns2 = new TextBox();
            this.edtDns1 = new TextBox();
            this.panel1 = new Panel();
            this.rbSetIp = new RadioButton();
            this.rbAutoIp = new RadioButton();
            this.label7 = new Label();
            this.edtName = new TextBox();
            this.label6 = new Label();
            this.cbNetCards = new ComboBox();
            this.gbIPSet.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.gbDNSSet.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(17, 22);
            this.label1.Name = "label1";
            this.label1.Size = new Size(71, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "IP 地址(&I):";
            // 
            // edtIP
            // 
            this.edtIP.CausesValidation = false;
            this.edtIP.Location = new Point(185, 19);
            this.edtIP.MaxLength = 15;
            this.edtIP.Name = "edtIP";
            this.edtIP.Size = new Size(120, 21);
            this.edtIP.TabIndex = 0;
            this.edtIP.TextAlign = HorizontalAlignment.Center;
            this.edtIP.Leave += new EventHandler(this.edtIP_Leave);
            this.edtIP.KeyPress += new KeyPressEventHandler(this.edtIP_KeyPress);
            // 
            // edtSubnetMask
            // 
            this.edtSubnetMask.Location = new Point(185, 47);
            this.edtSubnetMask.Name = "edtSubnetMask";
            this.edtSubnetMask.Size = new Size(120, 21);
            this.edtSubnetMask.TabIndex = 1;
            this.edtSubnetMask.TextAlign = HorizontalAlignment.Center;
            this.edtSubnetMask.Leave += new EventHandler(this.edtSubnetMask_Leave);
            this.edtSubnetMask.KeyPress += new KeyPressEventHandler(this.edtIP_KeyPress);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(17, 50);
            this.label2.Name = "label2";
            this.label2.Size = new Size(77, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "子网掩码(&U):";
            // 
            // edtGateway
            // 
            this.edtGateway.Location = new Point(185, 75);
            this.edtGateway.Name = "edtGateway";
            this.edtGateway.Size = new Size(120, 21);
            this.edtGateway.TabIndex = 2;
            this.edtGateway.TextAlign = HorizontalAlignment.Center;
            this.edtGateway.Leave += new EventHandler(this.edtIP_Leave);
            this.edtGateway.KeyPress += new KeyPressEventHandler(this.edtIP_KeyPress);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(17, 78);
            this.label3.Name = "label3";
            this.label3.Size = new Size(77, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = "默认网关(&D):";
            // 
            // btnOK
            // 
            this.btnOK.Location = new Point(229, 394);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(310, 394);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // gbIPSet
            // 
            this.gbIPSet.Controls.Add(this.label2);
            this.gbIPSet.Controls.Add(this.label1);
            this.gbIPSet.Controls.Add(this.edtGateway);
            this.gbIPSet.Controls.Add(this.label3);
            this.gbIPSet.Controls.Add(this.edtSubnetMask);
            this.gbIPSet.Controls.Add(this.edtIP);
            this.gbIPSet.Enabled = false;
            this.gbIPSet.Location = new Point(14, 91);
            this.gbIPSet.Name = "gbIPSet";
            this.gbIPSet.Size = new Size(348, 104);
            this.gbIPSet.TabIndex = 2;
            this.gbIPSet.TabStop = false;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Location = new Point(6, 6);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(385, 380);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.TabStop = false;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.panel2);
            this.tabPage1.Controls.Add(this.gbDNSSet);
            this.tabPage1.Controls.Add(this.panel1);
            this.tabPage1.Controls.Add(this.gbIPSet);
            this.tabPage1.Controls.Add(this.label7);
            this.tabPage1.Controls.Add(this.edtName);
            this.tabPage1.Controls.Add(this.label6);
            this.tabPage1.Controls.Add(this.cbNetCards);
            this.tabPage1.Location = new Point(4, 21);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new Padding(3);
            this.tabPage1.Size = new Size(377, 355);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "常规";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.AutoSize = true;
            this.panel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.panel2.Controls.Add(this.rbSetDNS);
            this.panel2.Controls.Add(this.rbAutoDNS);
            this.panel2.Location = new Point(14, 209);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(203, 44);
            this.panel2.TabIndex = 3;
            // 
            // rbSetDNS
            // 
            this.rbSetDNS.AutoSize = true;
            this.rbSetDNS.Location = new Point(3, 25);
            this.rbSetDNS.Name = "rbSetDNS";
            this.rbSetDNS.Size = new Size(197, 16);
            this.rbSetDNS.TabIndex = 1;
            this.rbSetDNS.Text = "使用下面的 DNS 服务器地址(&E):";
            this.rbSetDNS.UseVisualStyleBackColor = false;
            // 
            // rbAutoDNS
            // 
            this.rbAutoDNS.AutoSize = true;
            this.rbAutoDNS.Checked = true;
            this.rbAutoDNS.Location = new Point(3, 3);
            this.rbAutoDNS.Name = "rbAutoDNS";
            this.rbAutoDNS.Size = new Size(185, 16);
            this.rbAutoDNS.TabIndex = 0;
            this.rbAutoDNS.TabStop = true;
            this.rbAutoDNS.Text = "自动获取 DNS 服务器地址(&B):";
            this.rbAutoDNS.UseVisualStyleBackColor = false;
            this.rbAutoDNS.CheckedChanged += new EventHandler(this.rbAutoDNS_CheckedChanged);
            // 
            // gbDNSSet
            // 
            this.gbDNSSet.Controls.Add(this.label4);
            this.gbDNSSet.Controls.Add(this.label5);
            this.gbDNSSet.Controls.Add(this.edtDns2);
            this.gbDNSSet.Controls.Add(this.edtDns1);
            this.gbDNSSet.Enabled = false;
            this.gbDNSSet.Location = new Point(14, 236);
            this.gbDNSSet.Name = "gbDNSSet";
            this.gbDNSSet.Size = new Size(348, 80);
            this.gbDNSSet.TabIndex = 4;
            this.gbDNSSet.TabStop = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(17, 50);
            this.label4.Name = "label4";
            this.label4.Size = new Size(119, 12);
            this.label4.TabIndex = 2;
            this.label4.Text = "备选 DNS 服务器(&A):";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(17, 22);
            this.label5.Name = "label5";
            this.label5.Size = new Size(119, 12);
            this.label5.TabIndex = 0;
            this.label5.Text = "首选 DNS 服务器(&P):";
            // 
            // edtDns2
            // 
            this.edtDns2.Location = new Point(185, 47);
            this.edtDns2.Name = "edtDns2";
            this.edtDns2.Size = new Size(120, 21);
            this.edtDns2.TabIndex = 1;
            this.edtDns2.TextAlign = HorizontalAlignment.Center;
            this.edtDns2.Leave += new EventHandler(this.edtIP_Leave);
            this.edtDns2.KeyPress += new KeyPressEventHandler(this.edtIP_KeyPress);
            // 
            // edtDns1
            // 
            this.edtDns1.Location = new Point(185, 19);
            this.edtDns1.Name = "edtDns1";
            this.edtDns1.Size = new Size(120, 21);
            this.edtDns1.TabIndex = 0;
            this.edtDns1.TextAlign = HorizontalAlignment.Center;
            this.edtDns1.Leave += new EventHandler(this.edtIP_Leave);
            this.edtDns1.KeyPress += new KeyPressEventHandler(this.edtIP_KeyPress);
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.panel1.Controls.Add(this.rbSetIp);
            this.panel1.Controls.Add(this.rbAutoIp);
            this.panel1.Location = new Point(23, 66);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(161, 44);
            this.panel1.TabIndex = 1;
            // 
            // rbSetIp
            // 
            this.rbSetIp.AutoSize = true;
            this.rbSetIp.Location = new Point(3, 25);
            this.rbSetIp.Name = "rbSetIp";
            this.rbSetIp.Size = new Size(155, 16);
            this.rbSetIp.TabIndex = 1;
            this.rbSetIp.Text = "使用下面的 IP 地址(&S):";
            this.rbSetIp.UseVisualStyleBackColor = false;
            // 
            // rbAutoIp
            // 
            this.rbAutoIp.AutoSize = true;
            this.rbAutoIp.Checked = true;
            this.rbAutoIp.Location = new Point(3, 3);
            this.rbAutoIp.Name = "rbAutoIp";
            this.rbAutoIp.Size = new Size(143, 16);
            this.rbAutoIp.TabIndex = 0;
            this.rbAutoIp.TabStop = true;
            this.rbAutoIp.Text = "自动获取 IP 地址(&O):";
            this.rbAutoIp.UseVisualStyleBackColor = false;
            this.rbAutoIp.CheckedChanged += new EventHandler(this.rbAutoIp_CheckedChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(18, 15);
            this.label7.Name = "label7";
            this.label7.Size = new Size(53, 12);
            this.label7.TabIndex = 15;
            this.label7.Text = "名称(&N):";
            // 
            // edtName
            // 
            this.edtName.Location = new Point(79, 12);
            this.edtName.Name = "edtName";
            this.edtName.Size = new Size(272, 21);
            this.edtName.TabIndex = 0;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(20, 42);
            this.label6.Name = "label6";
            this.label6.Size = new Size(53, 12);
            this.label6.TabIndex = 11;
            this.label6.Text = "网卡(&K):";
            // 
            // cbNetCards
            // 
            this.cbNetCards.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbNetCards.FormattingEnabled = true;
            this.cbNetCards.Location = new Point(79, 39);
            this.cbNetCards.Name = "cbNetCards";
            this.cbNetCards.Size = new Size(272, 20);
            this.cbNetCards.TabIndex = 0;
            // 
            // frmAddIP
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(397, 429);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAddIP";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "属性";
            this.gbIPSet.ResumeLayout(false);
            this.gbIPSet.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.gbDNSSet.ResumeLayout(false);
            this.gbDNSSet.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// pro is replaced by a new Property after the dialog closes, so on Cancel the caller gets
        /// an empty one, not its original. On OK each list gets the single entered value, and Dns
        /// gets both boxes even when automatic DNS is selected.
        /// </summary>
        public static DialogResult ShowfrmAddIP(bool isEdit,ref Property pro)
        {
            using (frmAddIP frm = new frmAddIP())
            {
                // 读取系统网卡
                frm.cbNetCards.Items.AddRange(frm.ipSwitcher.GetNetCards());
                if (isEdit)
                {
                    frm.edtName.Text = pro.Name;
                    // IndexOf returns -1 when the saved adapter name is not in the list, and that
                    // leaves nothing selected.
                    frm.cbNetCards.SelectedIndex= frm.cbNetCards.Items.IndexOf(pro.NetcardName);
                    // Setting these radios raises CheckedChanged, which enables or disables the
                    // matching group box before the form is shown.
                    frm.rbAutoIp.Checked = pro.DHCPEnabled;
                    frm.rbSetIp.Checked = !pro.DHCPEnabled;
                    frm.edtIP.Text =pro.Ip[0];
                    frm.edtSubnetMask.Text = pro.SubnetMask[0];
                    frm.edtGateway.Text = pro.Gateway[0];
                    frm.rbAutoDNS.Checked = pro.AutoDNS;
                    frm.rbSetDNS.Checked = !pro.AutoDNS;
                    frm.edtDns1.Text = pro.AutoDNS ? "" : pro.Dns[0];
                    frm.edtDns2.Text = pro.AutoDNS ? "" : pro.Dns[1];
                }

                DialogResult dlDialogResult = frm.ShowDialog();
                pro = new Property();
                if (dlDialogResult == DialogResult.OK)
                {
                    pro.Name= frm.edtName.Text;
                    pro.NetcardName = frm.cbNetCards.Text;
                    pro.DHCPEnabled = frm.rbAutoIp.Checked;
                    pro.Ip.Add(frm.edtIP.Text);
                    pro.SubnetMask.Add(frm.edtSubnetMask.Text);
                    pro.Gateway.Add(frm.edtGateway.Text);
                    pro.AutoDNS = frm.rbAutoDNS.Checked;
                    pro.Dns.AddRange(new string[] { frm.edtDns1.Text, frm.edtDns2.Text });
                }
                return dlDialogResult;
            }
        }

        /// <summary>
        /// Setting DialogResult closes the modal form, and the value becomes what ShowDialog
        /// returns.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void rbAutoIp_CheckedChanged(object sender, EventArgs e)
        {
            gbIPSet.Enabled = !rbAutoIp.Checked;
        }

        private void rbAutoDNS_CheckedChanged(object sender, EventArgs e)
        {
            gbDNSSet.Enabled = !rbAutoDNS.Checked;
        }

        /// <summary>
        /// Shared by all five address boxes. Setting Handled to true swallows the character; inside
        /// the class \b means backspace, so only digits, '.' and backspace reach the box.
        /// </summary>
        private void edtIP_KeyPress(object sender, KeyPressEventArgs e)
        {
            // 0-9, 退格 和 小数点
            e.Handled = !Regex.IsMatch(e.KeyChar.ToString(), @"[0-9\.\b]");
        }

        /// <summary>
        /// Shared by edtIP, edtGateway, edtDns1 and edtDns2. An empty box passes. An invalid one
        /// shows a message and takes focus back, so the user must correct or clear it.
        /// </summary>
        private void edtIP_Leave(object sender, EventArgs e)
        {
            TextBox t = (TextBox)sender;
            if (t.Text == string.Empty)
            {
                return;
            }
            if (!IPSwitcher.IsIP(t.Text))
            {
                MessageBox.Show("请输入合法的 IP 地址！", "提示", MessageBoxButtons.OK, 
                    MessageBoxIcon.Asterisk);
                t.Focus();
                t.SelectAll();
                return;
            }
            if (t.Name == "edtIP")
            {
                int first = int.Parse(t.Text.Split('.')[0]);
                if ((first >= 1) && (first <= 126))
                {
                    this.edtSubnetMask.Text = "255.0.0.0";
                }
                if ((first >= 128) && (first <= 191))
                {
                    this.edtSubnetMask.Text = "255.255.0.0";
                }
                if ((first >= 192) && (first <= 223))
                {
                    this.edtSubnetMask.Text = "255.255.255.0";
                }
            }
        }

        private void edtSubnetMask_Leave(object sender, EventArgs e)
        {
            if (edtSubnetMask.Text == string.Empty)
            {
                return;
            }

            // 匹配子网掩码正则表达式
            Regex r =new Regex(@"^(25[0-5]|2[0-4]\d|1\d\d|\d\d|\d)\.(25[0-5]|2[0-4]\d|1\d\d|\d\d|\d)"+
                @"\.(25[0-5]|2[0-4]\d|1\d\d|\d\d|\d)\.(25[0-5]|2[0-4]\d|1\d\d|\d\d|\d)$",RegexOptions.Compiled);
            if (!r.IsMatch(edtSubnetMask.Text))
            {
                MessageBox.Show("请输入合法的 IP 地址！", "提示", MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                edtSubnetMask.Focus();
                edtSubnetMask.SelectAll();
                return;
            }
        }
    }
}

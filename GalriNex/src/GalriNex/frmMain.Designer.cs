namespace GalriNex
{
    partial class FrmMain
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.pbxCancel = new System.Windows.Forms.PictureBox();
            this.btnCheckUpdate = new System.Windows.Forms.Button();
            this.picTopLeft = new System.Windows.Forms.PictureBox();
            this.btnGoQueryOrder = new System.Windows.Forms.Button();
            this.lblUpdateMsg = new System.Windows.Forms.Label();
            this.lblMessage = new System.Windows.Forms.TextBox();
            this.pnlBarcode = new System.Windows.Forms.Panel();
            this.txtBarCode = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtAmt = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.picClose = new System.Windows.Forms.PictureBox();
            this.pnlQueryOrder = new System.Windows.Forms.Panel();
            this.lblChkRst = new System.Windows.Forms.Label();
            this.btnCheckOrder = new System.Windows.Forms.Button();
            this.dgvMain = new System.Windows.Forms.DataGridView();
            this.col_out_trade_no = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_total_amount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_order_time = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_pay_way = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnGoPay = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.lblVer = new System.Windows.Forms.Label();
            this.numKeyBoard1 = new GalriNex.NumKeyBoard();
            this.pnlMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxCancel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTopLeft)).BeginInit();
            this.pnlBarcode.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picClose)).BeginInit();
            this.pnlQueryOrder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMain)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.pbxCancel);
            this.pnlMain.Controls.Add(this.btnCheckUpdate);
            this.pnlMain.Controls.Add(this.picTopLeft);
            this.pnlMain.Controls.Add(this.btnGoQueryOrder);
            this.pnlMain.Controls.Add(this.lblUpdateMsg);
            this.pnlMain.Controls.Add(this.lblMessage);
            this.pnlMain.Controls.Add(this.pnlBarcode);
            this.pnlMain.Controls.Add(this.numKeyBoard1);
            this.pnlMain.Location = new System.Drawing.Point(145, 67);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(402, 439);
            this.pnlMain.TabIndex = 31;
            // 
            // pbxCancel
            // 
            this.pbxCancel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(227)))), ((int)(((byte)(232)))));
            this.pbxCancel.Image = ((System.Drawing.Image)(resources.GetObject("pbxCancel.Image")));
            this.pbxCancel.Location = new System.Drawing.Point(291, 260);
            this.pbxCancel.Name = "pbxCancel";
            this.pbxCancel.Size = new System.Drawing.Size(59, 53);
            this.pbxCancel.TabIndex = 23;
            this.pbxCancel.TabStop = false;
            this.pbxCancel.Visible = false;
            // 
            // btnCheckUpdate
            // 
            this.btnCheckUpdate.Location = new System.Drawing.Point(43, 382);
            this.btnCheckUpdate.Name = "btnCheckUpdate";
            this.btnCheckUpdate.Size = new System.Drawing.Size(95, 23);
            this.btnCheckUpdate.TabIndex = 34;
            this.btnCheckUpdate.Text = "检查更新(F6)";
            this.btnCheckUpdate.UseVisualStyleBackColor = true;
            this.btnCheckUpdate.Visible = false;
            // 
            // picTopLeft
            // 
            this.picTopLeft.BackColor = System.Drawing.Color.Transparent;
            this.picTopLeft.Image = global::GalriNex.Properties.Resources.思迅支付logo;
            this.picTopLeft.Location = new System.Drawing.Point(90, 0);
            this.picTopLeft.Margin = new System.Windows.Forms.Padding(0);
            this.picTopLeft.Name = "picTopLeft";
            this.picTopLeft.Size = new System.Drawing.Size(250, 50);
            this.picTopLeft.TabIndex = 38;
            this.picTopLeft.TabStop = false;
            this.picTopLeft.Tag = "8";
            // 
            // btnGoQueryOrder
            // 
            this.btnGoQueryOrder.Location = new System.Drawing.Point(253, 382);
            this.btnGoQueryOrder.Name = "btnGoQueryOrder";
            this.btnGoQueryOrder.Size = new System.Drawing.Size(95, 23);
            this.btnGoQueryOrder.TabIndex = 28;
            this.btnGoQueryOrder.Text = "手工核销(F2)";
            this.btnGoQueryOrder.UseVisualStyleBackColor = true;
            this.btnGoQueryOrder.Visible = false;
            this.btnGoQueryOrder.Click += new System.EventHandler(this.btnGoQueryOrder_Click);
            // 
            // lblUpdateMsg
            // 
            this.lblUpdateMsg.AutoSize = true;
            this.lblUpdateMsg.Font = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblUpdateMsg.Location = new System.Drawing.Point(45, 413);
            this.lblUpdateMsg.Name = "lblUpdateMsg";
            this.lblUpdateMsg.Size = new System.Drawing.Size(67, 15);
            this.lblUpdateMsg.TabIndex = 31;
            this.lblUpdateMsg.Text = "更新进度";
            this.lblUpdateMsg.Visible = false;
            // 
            // lblMessage
            // 
            this.lblMessage.ForeColor = System.Drawing.Color.Red;
            this.lblMessage.Location = new System.Drawing.Point(52, 152);
            this.lblMessage.Multiline = true;
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.ReadOnly = true;
            this.lblMessage.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.lblMessage.Size = new System.Drawing.Size(296, 48);
            this.lblMessage.TabIndex = 22;
            this.lblMessage.Visible = false;
            // 
            // pnlBarcode
            // 
            this.pnlBarcode.Controls.Add(this.txtBarCode);
            this.pnlBarcode.Controls.Add(this.label4);
            this.pnlBarcode.Controls.Add(this.txtAmt);
            this.pnlBarcode.Controls.Add(this.label1);
            this.pnlBarcode.Location = new System.Drawing.Point(19, 53);
            this.pnlBarcode.Name = "pnlBarcode";
            this.pnlBarcode.Size = new System.Drawing.Size(360, 93);
            this.pnlBarcode.TabIndex = 25;
            // 
            // txtBarCode
            // 
            this.txtBarCode.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtBarCode.Location = new System.Drawing.Point(117, 51);
            this.txtBarCode.Name = "txtBarCode";
            this.txtBarCode.Size = new System.Drawing.Size(207, 26);
            this.txtBarCode.TabIndex = 0;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label4.Location = new System.Drawing.Point(26, 18);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(88, 16);
            this.label4.TabIndex = 17;
            this.label4.Text = "应付金额：";
            // 
            // txtAmt
            // 
            this.txtAmt.Enabled = false;
            this.txtAmt.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtAmt.Location = new System.Drawing.Point(117, 15);
            this.txtAmt.Name = "txtAmt";
            this.txtAmt.Size = new System.Drawing.Size(207, 26);
            this.txtAmt.TabIndex = 18;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(26, 54);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(88, 16);
            this.label1.TabIndex = 19;
            this.label1.Text = "手机条码：";
            // 
            // picClose
            // 
            this.picClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picClose.BackColor = System.Drawing.Color.Transparent;
            this.picClose.Image = global::GalriNex.Properties.Resources.win_close;
            this.picClose.Location = new System.Drawing.Point(696, 9);
            this.picClose.Margin = new System.Windows.Forms.Padding(0);
            this.picClose.Name = "picClose";
            this.picClose.Size = new System.Drawing.Size(25, 25);
            this.picClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picClose.TabIndex = 57;
            this.picClose.TabStop = false;
            this.picClose.Tag = "8";
            this.picClose.Click += new System.EventHandler(this.picClose_Click);
            // 
            // pnlQueryOrder
            // 
            this.pnlQueryOrder.Controls.Add(this.lblChkRst);
            this.pnlQueryOrder.Controls.Add(this.btnCheckOrder);
            this.pnlQueryOrder.Controls.Add(this.dgvMain);
            this.pnlQueryOrder.Controls.Add(this.btnGoPay);
            this.pnlQueryOrder.Controls.Add(this.label5);
            this.pnlQueryOrder.Location = new System.Drawing.Point(569, 138);
            this.pnlQueryOrder.Name = "pnlQueryOrder";
            this.pnlQueryOrder.Size = new System.Drawing.Size(402, 382);
            this.pnlQueryOrder.TabIndex = 58;
            this.pnlQueryOrder.Visible = false;
            // 
            // lblChkRst
            // 
            this.lblChkRst.AutoSize = true;
            this.lblChkRst.Font = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblChkRst.Location = new System.Drawing.Point(19, 43);
            this.lblChkRst.Name = "lblChkRst";
            this.lblChkRst.Size = new System.Drawing.Size(247, 15);
            this.lblChkRst.TabIndex = 33;
            this.lblChkRst.Text = "上下键选择，回车或点击核销键。";
            // 
            // btnCheckOrder
            // 
            this.btnCheckOrder.Location = new System.Drawing.Point(262, 11);
            this.btnCheckOrder.Name = "btnCheckOrder";
            this.btnCheckOrder.Size = new System.Drawing.Size(95, 23);
            this.btnCheckOrder.TabIndex = 32;
            this.btnCheckOrder.Text = "核销(F3)";
            this.btnCheckOrder.UseVisualStyleBackColor = true;
            this.btnCheckOrder.Click += new System.EventHandler(this.btnCheckOrder_Click);
            // 
            // dgvMain
            // 
            this.dgvMain.AllowUserToAddRows = false;
            this.dgvMain.AllowUserToDeleteRows = false;
            this.dgvMain.AllowUserToResizeRows = false;
            this.dgvMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvMain.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(251)))), ((int)(((byte)(227)))));
            this.dgvMain.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(204)))), ((int)(((byte)(254)))));
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(204)))), ((int)(((byte)(254)))));
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(204)))), ((int)(((byte)(254)))));
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvMain.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvMain.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvMain.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.col_out_trade_no,
            this.col_total_amount,
            this.col_order_time,
            this.col_pay_way});
            this.dgvMain.EnableHeadersVisualStyles = false;
            this.dgvMain.Location = new System.Drawing.Point(1, 65);
            this.dgvMain.MultiSelect = false;
            this.dgvMain.Name = "dgvMain";
            this.dgvMain.ReadOnly = true;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(204)))), ((int)(((byte)(254)))));
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.ControlDark;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvMain.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dgvMain.RowHeadersVisible = false;
            this.dgvMain.RowTemplate.DefaultCellStyle.Font = new System.Drawing.Font("宋体", 10F);
            this.dgvMain.RowTemplate.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
            this.dgvMain.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.dgvMain.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.dgvMain.RowTemplate.Height = 23;
            this.dgvMain.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvMain.Size = new System.Drawing.Size(399, 314);
            this.dgvMain.TabIndex = 31;
            // 
            // col_out_trade_no
            // 
            this.col_out_trade_no.DataPropertyName = "out_trade_no";
            this.col_out_trade_no.HeaderText = "商户单号";
            this.col_out_trade_no.Name = "col_out_trade_no";
            this.col_out_trade_no.ReadOnly = true;
            this.col_out_trade_no.Width = 220;
            // 
            // col_total_amount
            // 
            this.col_total_amount.DataPropertyName = "total_amount";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.col_total_amount.DefaultCellStyle = dataGridViewCellStyle3;
            this.col_total_amount.HeaderText = "金额";
            this.col_total_amount.Name = "col_total_amount";
            this.col_total_amount.ReadOnly = true;
            this.col_total_amount.Width = 65;
            // 
            // col_order_time
            // 
            this.col_order_time.DataPropertyName = "order_time";
            dataGridViewCellStyle4.Format = "MM-dd HH:mm";
            dataGridViewCellStyle4.NullValue = null;
            this.col_order_time.DefaultCellStyle = dataGridViewCellStyle4;
            this.col_order_time.HeaderText = "时间";
            this.col_order_time.Name = "col_order_time";
            this.col_order_time.ReadOnly = true;
            this.col_order_time.Width = 95;
            // 
            // col_pay_way
            // 
            this.col_pay_way.DataPropertyName = "pay_way";
            this.col_pay_way.HeaderText = "pay_way";
            this.col_pay_way.Name = "col_pay_way";
            this.col_pay_way.ReadOnly = true;
            this.col_pay_way.Visible = false;
            // 
            // btnGoPay
            // 
            this.btnGoPay.Location = new System.Drawing.Point(22, 11);
            this.btnGoPay.Name = "btnGoPay";
            this.btnGoPay.Size = new System.Drawing.Size(95, 23);
            this.btnGoPay.TabIndex = 28;
            this.btnGoPay.Text = "支付(F1)";
            this.btnGoPay.UseVisualStyleBackColor = true;
            this.btnGoPay.Click += new System.EventHandler(this.btnGoPay_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label5.ForeColor = System.Drawing.Color.Blue;
            this.label5.Location = new System.Drawing.Point(147, 12);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(76, 16);
            this.label5.TabIndex = 24;
            this.label5.Text = "手工核销";
            // 
            // lblVer
            // 
            this.lblVer.AutoSize = true;
            this.lblVer.Font = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblVer.Location = new System.Drawing.Point(651, 558);
            this.lblVer.Name = "lblVer";
            this.lblVer.Size = new System.Drawing.Size(31, 15);
            this.lblVer.TabIndex = 40;
            this.lblVer.Text = "ver";
            // 
            // numKeyBoard1
            // 
            this.numKeyBoard1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(227)))), ((int)(((byte)(232)))));
            this.numKeyBoard1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("numKeyBoard1.BackgroundImage")));
            this.numKeyBoard1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.numKeyBoard1.Location = new System.Drawing.Point(48, 206);
            this.numKeyBoard1.Name = "numKeyBoard1";
            this.numKeyBoard1.Size = new System.Drawing.Size(305, 164);
            this.numKeyBoard1.TabIndex = 39;
            // 
            // FrmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(161)))), ((int)(((byte)(233)))));
            this.ClientSize = new System.Drawing.Size(730, 582);
            this.Controls.Add(this.lblVer);
            this.Controls.Add(this.pnlQueryOrder);
            this.Controls.Add(this.picClose);
            this.Controls.Add(this.pnlMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "FrmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FrmMain";
            this.Load += new System.EventHandler(this.FrmMain_Load);
            this.Shown += new System.EventHandler(this.FrmMain_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrmMain_KeyDown);
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxCancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTopLeft)).EndInit();
            this.pnlBarcode.ResumeLayout(false);
            this.pnlBarcode.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picClose)).EndInit();
            this.pnlQueryOrder.ResumeLayout(false);
            this.pnlQueryOrder.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMain)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Button btnCheckUpdate;
        private System.Windows.Forms.PictureBox pbxCancel;
        private System.Windows.Forms.PictureBox picTopLeft;
        private System.Windows.Forms.Button btnGoQueryOrder;
        private System.Windows.Forms.Label lblUpdateMsg;
        private System.Windows.Forms.TextBox lblMessage;
        private System.Windows.Forms.Panel pnlBarcode;
        private System.Windows.Forms.TextBox txtBarCode;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtAmt;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox picClose;
        private System.Windows.Forms.Panel pnlQueryOrder;
        private System.Windows.Forms.Label lblChkRst;
        private System.Windows.Forms.Button btnCheckOrder;
        private System.Windows.Forms.DataGridView dgvMain;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_out_trade_no;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_total_amount;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_order_time;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_pay_way;
        private System.Windows.Forms.Button btnGoPay;
        private System.Windows.Forms.Label label5;
        private NumKeyBoard numKeyBoard1;
        private System.Windows.Forms.Label lblVer;

    }
}

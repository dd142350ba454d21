/*
 * A borderless, top-most form that drives one card payment or refund against a payment server and
 * hands the outcome back through the RT result object. The payinfo object is shared across all
 * methods: each operation writes a new order number into it, MakeModel turns it into a request
 * model with the sensitive fields moved into request_data, and a FrmWaitWx dialog (or a direct
 * WebClient POST) performs the call. Cashier paths run from Load and from Enter/Esc/F1/F2 key
 * handling, and headless paths (CreatePayOnly, RefundNoUI, TransCancel, TransClose,
 * ScanBarCodePay) are called directly. Every successful path ends in EnvExit, which copies results
 * into RT and closes the form; _isCancel decides the flag it reports.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Security.Cryptography;
using ThoughtWorks.QRCode.Codec;
using Newtonsoft.Json;
using Ds.Hc.HsIni;
using DalreVo.Properties;
using AliV2CR;
using GalriNex;
using System.Text;

namespace DalreVo
{
    public class FrmMain : Form
    {
        private IContainer components = null;
        private TextBox txtAmt;
        private TextBox txtBarCode;
        private TextBox lblMessage;
        private PictureBox pbxCancel;
        private LinkLabel lblDetail;
        private LinkLabel lblCopy;
        private Panel pnlMain;
        private Panel pnlQueryOrder;
        private TextBox txtOutTradeNo;
        private Button btnGoQueryOrder;
        private Button btnGoPay;
        private Panel pnlBarcode;
        private PictureBox pbxHeaderLogo;
        private NumKeyBoard numKeyBoard1;
        private TextBox txtTradeNo;
        /// <summary>
        /// Re-entry guard for the submit path: Enter, Esc and the cancel picture all return early
        /// while a submit is running; it is reset only by the callers after btnOk_Click returns.
        /// </summary>
        private bool isBusy = false;
        /// <summary>
        /// Starts true so any exit that has not proved success reports wxpay_tradeflag 0; only
        /// confirmed success branches set it to false before EnvExit.
        /// </summary>
        public bool _isCancel = true;
        /// <summary>
        /// Shared, mutable request data: btnOk_Click, CheckOrder, ScanBarCodePay and the headless
        /// methods overwrite out_trade_no, out_refund_no, auth_code and transaction_id in place,
        /// and EnvExit reads them back.
        /// </summary>
        public WxPayInfo payinfo = null;
        public string _transaction_id = string.Empty;
        public string _refund_id = string.Empty;
        /// <summary>
        /// Text shown by the detail link and placed on the clipboard by the copy link; both links
        /// do nothing while it is empty.
        /// </summary>
        private string reqExStr = "";
        /// <summary>
        /// Amount parsed from txtAmt by btnOk_Click, positive for a sale and negative for a refund,
        /// exposed through ReturnMoney.
        /// </summary>
        private decimal _returnMoney = 0;
        /// <summary>
        /// QR payload URL returned by ScanBarCodePay; EnvExit forwards it to RT when non-empty.
        /// </summary>
        public string _code_url = string.Empty;
        /// <summary>
        /// Holds the result of the last CreateQuery call.
        /// </summary>
        private WxPayReturnInfo wpriQuery = null;
        public int httpTimeOut = 30;
        /// <summary>
        /// Most recent request model built by MakeModel; the FrmWaitWx dialogs are constructed with
        /// this field.
        /// </summary>
        private WxPayInfo _copyPay = new WxPayInfo();
        private int _queryRetryCount = 0;
        public string _time_end = string.Empty;
        /// <summary>
        /// Result object supplied by the caller; this form writes trade flag, identifiers, codes
        /// and operation type into it.
        /// </summary>
        private WxReturnToProduct RT;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer layout: the query panel sits off to the right and hidden until
        /// btnGoQueryOrder_Click moves it over the barcode panel, lblMessage is a read-only
        /// multi-line TextBox so long errors can be scrolled and selected, and KeyPreview lets
        /// FrmMain_KeyDown see Enter, Esc, F1 and F2 before child controls.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
            this.lblMessage = new System.Windows.Forms.TextBox();
            this.lblDetail = new System.Windows.Forms.LinkLabel();
            this.lblCopy = new System.Windows.Forms.LinkLabel();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.btnGoQueryOrder = new System.Windows.Forms.Button();
            this.btnGoPay = new System.Windows.Forms.Button();
            this.pbxCancel = new System.Windows.Forms.PictureBox();
            this.pnlBarcode = new System.Windows.Forms.Panel();
            this.txtBarCode = new System.Windows.Forms.TextBox();
            this.txtAmt = new System.Windows.Forms.TextBox();
            this.pnlQueryOrder = new System.Windows.Forms.Panel();
            this.txtTradeNo = new System.Windows.Forms.TextBox();
            this.txtOutTradeNo = new System.Windows.Forms.TextBox();
            this.pbxHeaderLogo = new System.Windows.Forms.PictureBox();
            this.numKeyBoard1 = new DalreVo.NumKeyBoard();
            this.pnlMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxCancel)).BeginInit();
            this.pnlBarcode.SuspendLayout();
            this.pnlQueryOrder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxHeaderLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.BackColor = System.Drawing.SystemColors.Window;
            this.lblMessage.ForeColor = System.Drawing.Color.Black;
            this.lblMessage.Location = new System.Drawing.Point(90, 175);
            this.lblMessage.Multiline = true;
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.ReadOnly = true;
            this.lblMessage.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.lblMessage.Size = new System.Drawing.Size(349, 48);
            this.lblMessage.TabIndex = 22;
            this.lblMessage.Visible = false;
            this.lblMessage.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lblMessage_KeyDown);
            // 
            // lblDetail
            // 
            this.lblDetail.AutoSize = true;
            this.lblDetail.Location = new System.Drawing.Point(445, 179);
            this.lblDetail.Name = "lblDetail";
            this.lblDetail.Size = new System.Drawing.Size(29, 24);
            this.lblDetail.TabIndex = 25;
            this.lblDetail.TabStop = true;
            this.lblDetail.Text = "查看\r\n详情";
            this.lblDetail.Visible = false;
            this.lblDetail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblDetail_LinkClicked);
            // 
            // lblCopy
            // 
            this.lblCopy.AutoSize = true;
            this.lblCopy.Location = new System.Drawing.Point(445, 211);
            this.lblCopy.Name = "lblCopy";
            this.lblCopy.Size = new System.Drawing.Size(29, 12);
            this.lblCopy.TabIndex = 26;
            this.lblCopy.TabStop = true;
            this.lblCopy.Text = "复制";
            this.lblCopy.Visible = false;
            this.lblCopy.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblCopy_LinkClicked);
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.btnGoQueryOrder);
            this.pnlMain.Controls.Add(this.btnGoPay);
            this.pnlMain.Controls.Add(this.pbxCancel);
            this.pnlMain.Controls.Add(this.pnlBarcode);
            this.pnlMain.Controls.Add(this.pnlQueryOrder);
            this.pnlMain.Controls.Add(this.pbxHeaderLogo);
            this.pnlMain.Controls.Add(this.lblCopy);
            this.pnlMain.Controls.Add(this.lblDetail);
            this.pnlMain.Controls.Add(this.lblMessage);
            this.pnlMain.Controls.Add(this.numKeyBoard1);
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(551, 487);
            this.pnlMain.TabIndex = 27;
            // 
            // btnGoQueryOrder
            // 
            this.btnGoQueryOrder.BackColor = System.Drawing.Color.Transparent;
            this.btnGoQueryOrder.BackgroundImage = global::DalreVo.Properties.Resources.微信_手工核销;
            this.btnGoQueryOrder.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnGoQueryOrder.FlatAppearance.BorderSize = 0;
            this.btnGoQueryOrder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnGoQueryOrder.Location = new System.Drawing.Point(417, 18);
            this.btnGoQueryOrder.Name = "btnGoQueryOrder";
            this.btnGoQueryOrder.Size = new System.Drawing.Size(122, 40);
            this.btnGoQueryOrder.TabIndex = 27;
            this.btnGoQueryOrder.UseVisualStyleBackColor = false;
            this.btnGoQueryOrder.Visible = false;
            this.btnGoQueryOrder.Click += new System.EventHandler(this.btnGoQueryOrder_Click);
            // 
            // btnGoPay
            // 
            this.btnGoPay.BackColor = System.Drawing.Color.Transparent;
            this.btnGoPay.BackgroundImage = global::DalreVo.Properties.Resources.微信_返回;
            this.btnGoPay.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnGoPay.FlatAppearance.BorderSize = 0;
            this.btnGoPay.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnGoPay.Location = new System.Drawing.Point(294, 17);
            this.btnGoPay.Name = "btnGoPay";
            this.btnGoPay.Size = new System.Drawing.Size(89, 41);
            this.btnGoPay.TabIndex = 28;
            this.btnGoPay.UseVisualStyleBackColor = false;
            this.btnGoPay.Visible = false;
            this.btnGoPay.Click += new System.EventHandler(this.btnGoPay_Click);
            // 
            // pbxCancel
            // 
            this.pbxCancel.Image = global::DalreVo.Properties.Resources.微信_小键盘_取消;
            this.pbxCancel.Location = new System.Drawing.Point(383, 299);
            this.pbxCancel.Name = "pbxCancel";
            this.pbxCancel.Size = new System.Drawing.Size(69, 69);
            this.pbxCancel.TabIndex = 23;
            this.pbxCancel.TabStop = false;
            this.pbxCancel.Click += new System.EventHandler(this.pbxCancel_Click);
            // 
            // pnlBarcode
            // 
            this.pnlBarcode.BackgroundImage = global::DalreVo.Properties.Resources.输入框支付;
            this.pnlBarcode.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pnlBarcode.Controls.Add(this.txtBarCode);
            this.pnlBarcode.Controls.Add(this.txtAmt);
            this.pnlBarcode.Location = new System.Drawing.Point(88, 76);
            this.pnlBarcode.Name = "pnlBarcode";
            this.pnlBarcode.Size = new System.Drawing.Size(360, 94);
            this.pnlBarcode.TabIndex = 29;
            // 
            // txtBarCode
            // 
            this.txtBarCode.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtBarCode.Font = new System.Drawing.Font("宋体", 17F);
            this.txtBarCode.Location = new System.Drawing.Point(85, 57);
            this.txtBarCode.Name = "txtBarCode";
            this.txtBarCode.Size = new System.Drawing.Size(272, 30);
            this.txtBarCode.TabIndex = 0;
            // 
            // txtAmt
            // 
            this.txtAmt.BackColor = System.Drawing.SystemColors.Window;
            this.txtAmt.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtAmt.Font = new System.Drawing.Font("宋体", 21F, System.Drawing.FontStyle.Bold);
            this.txtAmt.Location = new System.Drawing.Point(86, 1);
            this.txtAmt.Name = "txtAmt";
            this.txtAmt.ReadOnly = true;
            this.txtAmt.Size = new System.Drawing.Size(270, 37);
            this.txtAmt.TabIndex = 18;
            // 
            // pnlQueryOrder
            // 
            this.pnlQueryOrder.BackColor = System.Drawing.Color.Transparent;
            this.pnlQueryOrder.BackgroundImage = global::DalreVo.Properties.Resources.输入框核销;
            this.pnlQueryOrder.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pnlQueryOrder.Controls.Add(this.txtTradeNo);
            this.pnlQueryOrder.Controls.Add(this.txtOutTradeNo);
            this.pnlQueryOrder.Location = new System.Drawing.Point(498, 170);
            this.pnlQueryOrder.Name = "pnlQueryOrder";
            this.pnlQueryOrder.Size = new System.Drawing.Size(360, 94);
            this.pnlQueryOrder.TabIndex = 28;
            this.pnlQueryOrder.Visible = false;
            // 
            // txtTradeNo
            // 
            this.txtTradeNo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtTradeNo.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Bold);
            this.txtTradeNo.Location = new System.Drawing.Point(86, 58);
            this.txtTradeNo.Name = "txtTradeNo";
            this.txtTradeNo.Size = new System.Drawing.Size(271, 32);
            this.txtTradeNo.TabIndex = 21;
            // 
            // txtOutTradeNo
            // 
            this.txtOutTradeNo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtOutTradeNo.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Bold);
            this.txtOutTradeNo.Location = new System.Drawing.Point(86, 4);
            this.txtOutTradeNo.Name = "txtOutTradeNo";
            this.txtOutTradeNo.Size = new System.Drawing.Size(271, 32);
            this.txtOutTradeNo.TabIndex = 20;
            // 
            // pbxHeaderLogo
            // 
            this.pbxHeaderLogo.Image = global::DalreVo.Properties.Resources.微信支付0;
            this.pbxHeaderLogo.Location = new System.Drawing.Point(0, 0);
            this.pbxHeaderLogo.Name = "pbxHeaderLogo";
            this.pbxHeaderLogo.Size = new System.Drawing.Size(551, 71);
            this.pbxHeaderLogo.TabIndex = 32;
            this.pbxHeaderLogo.TabStop = false;
            // 
            // numKeyBoard1
            // 
            this.numKeyBoard1.BackColor = System.Drawing.Color.Transparent;
            this.numKeyBoard1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.numKeyBoard1.Location = new System.Drawing.Point(90, 229);
            this.numKeyBoard1.Name = "numKeyBoard1";
            this.numKeyBoard1.Size = new System.Drawing.Size(360, 212);
            this.numKeyBoard1.TabIndex = 33;
            // 
            // FrmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(547, 462);
            this.Controls.Add(this.pnlMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "微信支付";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmMain_FormClosing);
            this.Load += new System.EventHandler(this.FrmMain_Load);
            this.Shown += new System.EventHandler(this.FrmMain_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrmMain_KeyDown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FrmMain_KeyPress);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FrmMain_KeyUp);
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxCancel)).EndInit();
            this.pnlBarcode.ResumeLayout(false);
            this.pnlBarcode.PerformLayout();
            this.pnlQueryOrder.ResumeLayout(false);
            this.pnlQueryOrder.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxHeaderLogo)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Read-only view of the amount validated by the last btnOk_Click, so callers can read back
        /// the signed amount after the form closes.
        /// </summary>
        public decimal ReturnMoney
        {
            get { return _returnMoney; }
        }

        /// <summary>
        /// Stores the shared request and result objects, sets the cancel flag, and centres the form
        /// on the primary screen's working area, rounding the half-pixel offset to a whole number
        /// through the "F0" format.
        /// </summary>
        public FrmMain(WxPayInfo inpayinfo, WxReturnToProduct INRT)
        {
            InitializeComponent();
            GLog.WLog("FrmMain");
            this.payinfo = inpayinfo;
            this._isCancel = true;
            this.RT = INRT;
            StartPosition = FormStartPosition.Manual;
            this.Left = int.Parse(((decimal)(Screen.PrimaryScreen.WorkingArea.Width - this.Width) / 2).ToString("F0"));
            this.Top = int.Parse(((decimal)(Screen.PrimaryScreen.WorkingArea.Height - this.Height) / 2).ToString("F0"));
            // The pay and query buttons share one spot so only one of them is visible at a time;
            // the panel switch handlers toggle their visibility.
            this.btnGoPay.Location = this.btnGoQueryOrder.Location;
        }
        /// <summary>
        /// Prepares either the sale screen or an automatic refund; any exception here is logged and
        /// ends the whole application.
        /// </summary>
        private void FrmMain_Load(object sender, EventArgs e)
        {
            this.Text = this.Text + "  [程序:" + GetAppVer() + "]";
            GLog.WLog("FrmMain_Load   this.Text:" + this.Text);
            string showMsg;
            try
            {
                if (this.payinfo.EnableQueryOrderBtn == 1)
                {
                    btnGoQueryOrder.Visible = true;
                }

                // sell_way "A" is the sale path; any other value goes to the refund branch below.
                if (payinfo.sell_way.Trim().ToUpper() == "A")
                {
                    // A leftover query file means an earlier sale may still be unresolved; it is
                    // only offered for resumption when both flow number and amount match this
                    // call.
                    if (File.Exists(GParam.LastQueryOrderIniFname))
                    {
                        var lastQueryOrder = SIIniFile.GetLocalSysParam(GParam.IniSectionName, "out_trade_no", "", GParam.LastQueryOrderIniFname);
                        var lastFlowNo = SIIniFile.GetLocalSysParam(GParam.IniSectionName, "flow_no", "", GParam.LastQueryOrderIniFname);
                        var lastTotalFee = SIIniFile.GetLocalSysParam(GParam.IniSectionName, "total_fee", "", GParam.LastQueryOrderIniFname);
                        GLog.WLog("有未完成的查询单据:flow_no:" + lastFlowNo + " total_fee：" + lastTotalFee);
                        // Example: file flow_no "00123" and total_fee "1500" with payinfo.flow_no
                        // " 00123" and total_fee 1500 match after trimming and lower-casing, and
                        // the prompt shows the amount as 15.00.
                        if (lastFlowNo.Trim().ToLower() == payinfo.flow_no.Trim().ToLower()
                            && SIString.TryInt(lastTotalFee) == payinfo.total_fee)
                        {
                            GLog.WLog("当前传入的flow_no和金额与最后的查询单据匹配");
                            showMsg = string.Format("有一笔未完成的{0}交易，商户单号{1},流水号{2},金额{3},是否继续查询交易状态来完成此单？\r\n是：继续查询交易状态，完成此单（建议）。\r\n否：进行新的{0}交易。", GParam._payWayName
                                , lastQueryOrder, lastFlowNo, (((decimal)payinfo.total_fee) / 100).ToString("N2"));
                            DialogResult dialogResult = MU.ShowYNtop(showMsg);
                            GLog.WLog(string.Format("当前对话内容是：\r\n{0} \r\n收银员的选择是：{1}", showMsg, dialogResult.ToString()));
                            if (dialogResult == DialogResult.Yes)
                            {
                                GLog.WLog("转入查询逻辑");
                                // The query runs against the saved order number rather than a new
                                // one, so the earlier trade can be completed.
                                payinfo.out_trade_no = lastQueryOrder;
                                _copyPay = this.MakeModel(payinfo);
                                // The main form drops TopMost while the modal dialog runs so the
                                // dialog can stay on top, and regains it afterwards.
                                TopMost = false;
                                FrmWaitWx fw = new FrmWaitWx(payinfo, _copyPay, MyTradeType.payquery, RT);
                                fw.TopMost = true;
                                fw.ShowDialog();
                                TopMost = true;
                                // Success ends the form as a completed payment; otherwise the
                                // dialog's message is shown and, unless the cashier cancelled, the
                                // form stays open for a new scan.
                                if (fw.trade_status == wxpay_trade_state.SUCCESS)
                                {
                                    _isCancel = false;
                                    EnvExit();
                                    return;
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(fw.LabelReturnMsg))
                                    {
                                        lblMessage.Visible = true;
                                        lblMessage.Text = fw.LabelReturnMsg;
                                    }
                                    if (fw.ManualCancel)
                                    {
                                        _isCancel = true;
                                        EnvExit();
                                        return;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A mismatched file belongs to another sale, so it is deleted and a
                            // fresh trade starts.
                            showMsg = string.Format("传入的flow_no {0}和total_fee {1}与最后的查询单据对不上，准备删除：", payinfo.flow_no ?? "", payinfo.total_fee.ToString());
                            GLog.WLog(showMsg + GParam.LastQueryOrderIniFname);
                            File.Delete(GParam.LastQueryOrderIniFname);
                        }
                    }
                    // total_fee is in cents: 1234 displays as 12.34, which btnOk_Click later
                    // parses back as the positive sale amount.
                    this.txtAmt.Text = (((decimal)payinfo.total_fee) / 100).ToString("N2");
                }
                else
                {
                    // Refunds need no barcode; the amount is shown negated, e.g. refund_fee 500
                    // becomes -5.00, which satisfies btnOk_Click's rule that a refund amount be
                    // below zero.
                    this.txtBarCode.Enabled = false;
                    this.txtAmt.Text = (- (((decimal)payinfo.refund_fee) / 100)).ToString("N2");

                    // The refund is submitted immediately during Load, and isBusy is cleared
                    // afterwards because btnOk_Click leaves it set.
                    TopMost = false;
                    btnOk_Click(null, null);
                    isBusy = false;
                }
                // With the maximize option set to "1" the form fills the screen and pnlMain is
                // centred inside it using the same rounding as the constructor.
                if (!string.IsNullOrEmpty(GParam.WindowMax) && GParam.WindowMax == "1")
                {
                    this.WindowState = FormWindowState.Maximized;
                    int left = int.Parse(((decimal)(this.Width - pnlMain.Width) / 2).ToString("F0"));
                    int top = int.Parse(((decimal)(this.Height - pnlMain.Height) / 2).ToString("F0"));
                    this.pnlMain.Location = new Point(left, top);
                }

            }
            catch (Exception ex)
            {
                GLog.WLog("shown:" + ex.Message);
                Application.Exit();
                return;
            }
        }

        private void FrmMain_Shown(object sender, EventArgs e)
        {
            try
            {
                TopMost = true;
                // The window is looked up by its title, which Load has already extended with the
                // version, and brought to the foreground so the scanner input lands in txtBarCode.
                IntPtr IntPtrP = SINativeMethods.FindWindow(null, this.Text);
                SINativeMethods.SetForegroundWindow(IntPtrP);
                this.txtBarCode.Focus();

                // A network test runs before a sale only for interface_type 0 with TestBeforePay
                // set to 1; a failed test closes the form without calling EnvExit, so RT is not
                // updated.
                if (this.payinfo.interface_type == 0 //产品模式
                    && this.payinfo.TestBeforePay == 1 && !string.IsNullOrEmpty(this.payinfo.sell_way) && this.payinfo.sell_way.ToUpper() == "A"
                    )
                {
                    FrmWaitWx fw = new FrmWaitWx(payinfo, _copyPay, MyTradeType.testbeforepay, RT);
                    fw.TopMost = true;
                    fw.ShowDialog();
                    if (!fw.NetTestRst)
                    {
                        MU.ShowOK_top("网络检查未通过！");
                        this.Close();
                    }
                }

            }
            catch (Exception ex)
            {
                GLog.WLog("FrmMain_Shown:" + ex.Message);
                return;
            }
        }

        private void FrmMain_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter submits or moves focus, Esc cancels, F2 and F1 switch to the query and pay
            // panels when the query button is enabled.
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    if (pnlBarcode.Visible)
                    {
                        // The first Enter on the amount box only moves focus to the barcode box;
                        // the next Enter submits.
                        if (this.txtAmt.Focused && txtBarCode.Enabled)
                        {
                            this.txtBarCode.Focus();
                        }
                        else
                        {
                            // btnOk_Click blocks on modal dialogs, so isBusy can be cleared as
                            // soon as it returns.
                            if (isBusy) return;
                            btnOk_Click(sender, e);
                            isBusy = false;
                        }
                    }
                    else
                    {
                        CheckOrder();
                    }
                    break;
                case Keys.Escape:
                    GLog.WLog("主窗口ESC被按下");
                    if (isBusy) return;
                    // When confirmation is configured as "1" a Yes/No box with No as default is
                    // shown, and No keeps the form open.
                    if (GParam._MainEscCfm == "1")
                    {
                        DialogResult dr = MessageBox.Show("是否退出？", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                        if (dr == DialogResult.No)
                        {
                            return;
                        }
                    } 
                    btnEsc_Click(sender, e);
                    break;
                case Keys.F2:
                    if (this.payinfo.EnableQueryOrderBtn == 1)
                    {
                        btnGoQueryOrder_Click(null, null);
                    }
                    break;
                case Keys.F1:
                    if (this.payinfo.EnableQueryOrderBtn == 1)
                    {
                        btnGoPay_Click(null, null);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Cancels without EnvExit, so RT is left untouched; when the form was opened with
        /// ShowDialog, setting DialogResult closes it.
        /// </summary>
        protected virtual void btnEsc_Click(object sender, EventArgs e)
        {
            _isCancel = true;
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Validates input and starts either a sale or a refund; early validation returns leave
        /// isBusy set, so callers must clear it.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            isBusy = true;
            this.lblMessage.Visible = false;
            this.lblDetail.Visible = false;
            this.lblCopy.Visible = false;
            GParam._curPayCliOperType = PayClientOperType.Common;
            this.RT.PayClientOperType = PayClientOperType.Common;
            // Without a server address no request can be built, so the cashier sees the message
            // and nothing is sent.
            if (string.IsNullOrEmpty(payinfo.wxpay_serverip))
            {
                lblMessage.Text = "服务地址未设置，微信付款失败！";
                lblMessage.Visible = true;
                return;
            }

            // Only sell_way "B" is treated as a refund here; every other value, including empty,
            // is a sale.
            bool IsSell = true;
            if (!string.IsNullOrEmpty(payinfo.sell_way) && payinfo.sell_way.Trim().ToUpper() == "B")
            {
                IsSell = false;
            }
            string txtBarcodeContent = txtBarCode.Text.Trim();

            // A sale needs a scanned code and a positive amount; a refund needs a negative amount,
            // matching the sign Load gave txtAmt.
            if (IsSell && string.IsNullOrEmpty(txtBarcodeContent))
            {
                this.lblMessage.Text = "手机条码不能为空！";
                this.lblMessage.Visible = true;
                txtBarCode.Focus();
                txtBarCode.SelectAll();
                return;
            }
            // SIString.TryDec reads the displayed amount, e.g. "12.34" for a sale or "-5.00" for a
            // refund.
            _returnMoney = SIString.TryDec(txtAmt.Text.Trim());
            if (IsSell && _returnMoney <= 0)
            {
                this.lblMessage.Text = "销售微信付款金额不能小于等于0";
                this.lblMessage.Visible = true;
                this.txtAmt.Focus();
                this.txtAmt.SelectAll();
                return;
            }
            if (!IsSell && _returnMoney >= 0)
            {
                this.lblMessage.Text = "退货微信付款金额不能大于等于0";
                this.lblMessage.Visible = true;
                this.txtAmt.Focus();
                this.txtAmt.SelectAll();
                return;
            }

            try
            {
                // One generated number serves as the order number for a sale or as the refund
                // number for a refund.
                string out_trade_no = MakeOutTradeNo(payinfo);
                // auth_code and the order number must be set before MakeModel, because it reads
                // them into the request data.
                payinfo.auth_code = txtBarcodeContent;
                if (IsSell)
                {
                    payinfo.out_trade_no = out_trade_no;
                }
                else
                {
                    payinfo.out_refund_no = out_trade_no;
                }
                // The model is rebuilt for each submit so it carries a new nonce and the current
                // order number.
                _copyPay = this.MakeModel(payinfo);
                if (IsSell)
                {
                    BarCodePay(payinfo, _copyPay);
                }
                else
                {
                    BarCodeReturn(payinfo, _copyPay);
                }

            }
            catch (Exception ex)
            {
                GLog.WLog("btnok:" + ex.Message);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Runs the sale in a modal FrmWaitWx dialog and reacts to its trade status.
        /// </summary>
        public void BarCodePay(WxPayInfo payinfo, WxPayInfo copyPay)
        {
            try
            {
                GLog.WLog("交易开始，商户单号：" + payinfo.out_trade_no);

                // The main form gives up TopMost for the dialog's lifetime and regains it
                // afterwards.
                TopMost = false;
                FrmWaitWx fw = new FrmWaitWx(payinfo, _copyPay, MyTradeType.pay, RT);
                fw.TopMost = true;
                fw.ShowDialog();
                TopMost = true;

                this.txtBarCode.Text = string.Empty;
                this.txtBarCode.Focus();
                IntPtr IntPtrP = SINativeMethods.FindWindow(null, this.Text);
                SINativeMethods.SetForegroundWindow(IntPtrP);
                // Success closes the form as paid; NOTPAY or PAYERROR clear the barcode for a
                // rescan; a manual cancel closes it as cancelled; other outcomes leave it open
                // with the message shown.
                if (fw.trade_status == wxpay_trade_state.SUCCESS)
                {
                    _isCancel = false;
                    EnvExit();
                    return;
                }
                else
                {
                    // The barcode box was already cleared above, so this branch only repeats the
                    // clear and focus.
                    if (fw.trade_status == wxpay_trade_state.NOTPAY
                        || fw.trade_status == wxpay_trade_state.PAYERROR)
                    {
                        this.txtBarCode.Text = string.Empty;
                        this.txtBarCode.Focus();
                    }
                    if (!string.IsNullOrEmpty(fw.LabelReturnMsg))
                    {
                        lblMessage.Visible = true;
                        lblMessage.Text = fw.LabelReturnMsg;
                    }
                    // A cancel inside the dialog ends the whole form rather than returning to the
                    // scan screen.
                    if (fw.ManualCancel)
                    {
                        _isCancel = true;
                        EnvExit();
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                GLog.WLog("barcodepay:" + ex.Message);
            }
        }

        /// <summary>
        /// Runs the refund in a modal FrmWaitWx dialog; unlike the sale path, every failure closes
        /// the form.
        /// </summary>
        public void BarCodeReturn(WxPayInfo payinfo, WxPayInfo copyPay)
        {
            try
            {
                GLog.WLog("退款开始，商户单号：" + payinfo.out_trade_no + " 商户退款单号：" + payinfo.out_refund_no);

                TopMost = false;
                FrmWaitWx fw = new FrmWaitWx(payinfo, _copyPay, MyTradeType.refund, RT);
                fw.TopMost = true;
                fw.ShowDialog();
                TopMost = true;
                // Only SUCCESS is reported as a completed refund; the failure message is both
                // shown in the label and raised with MU.ShowOK_top.
                if (fw.refund_status == wxpay_refund_state.SUCCESS)
                {
                    _isCancel = false;
                    EnvExit();
                    return;
                }
                else
                {
                    if (!string.IsNullOrEmpty(fw.LabelReturnMsg))
                    {
                        lblMessage.Visible = true;
                        lblMessage.Text = fw.LabelReturnMsg;
                        MU.ShowOK_top(fw.LabelReturnMsg);
                    }
                    if (fw.ManualCancel)
                    {
                        _isCancel = true;
                        EnvExit();
                        return;
                    }
                    // A refund that neither succeeded nor was cancelled manually still ends the
                    // form with the cancel flag set.
                    _isCancel = true;
                    EnvExit();
                }
            }
            catch (Exception ex)
            {
                GLog.WLog("BarCodeReturn:" + ex.Message);
            }
        }

        private void FrmMain_FormClosing(object sender, FormClosingEventArgs e)
        {

        }

        private void FrmMain_KeyPress(object sender, KeyPressEventArgs e)
        {

        }

        private void FrmMain_KeyUp(object sender, KeyEventArgs e)
        {
                     
        }

        private void pbxCancel_Click(object sender, EventArgs e)
        {
            GLog.WLog("主窗口'取消'被按下");
            // The cancel picture is ignored while a submit is in progress.
            if (isBusy) return;
            GLog.WLog("主窗口isBusy pass");
            btnEsc_Click(sender, e);
        }

        /// <summary>
        /// Copies the outcome into RT and closes the form; the finally block closes it even when
        /// copying throws.
        /// </summary>
        public void EnvExit()
        {
            try
            {
                // The trade flag is 0 for a cancel or failure and 1 for success.
                if (this._isCancel)
                {
                    RT.wxpay_tradeflag = 0;
                    GLog.WLog("wxpay_tradeflag：0");
                }
                else
                {
                    RT.wxpay_tradeflag = 1;
                    GLog.WLog("wxpay_tradeflag：1");
                    // On success a sale forwards the scanned auth_code, while a refund forwards
                    // its refund numbers instead.
                    if (!string.IsNullOrEmpty(payinfo.sell_way) && payinfo.sell_way.Trim().ToUpper() == "A")
                    {
                        if (!string.IsNullOrEmpty(payinfo.auth_code))
                        {
                            RT.auth_code = payinfo.auth_code;
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(payinfo.out_refund_no))
                        {
                            RT.out_refund_no = payinfo.out_refund_no;
                        }
                        if (!string.IsNullOrEmpty(_refund_id))
                        {
                            RT.refund_id = this._refund_id;
                        }
                    }
                }
                // These identifiers are copied whether or not the trade succeeded, but only when
                // non-empty, so values RT already holds are never blanked.
                if (!string.IsNullOrEmpty(_code_url))
                {
                    RT.code_url = _code_url;
                }
                if (!string.IsNullOrEmpty(payinfo.out_trade_no))
                {
                    RT.out_trade_no = payinfo.out_trade_no;
                }
                if (!string.IsNullOrEmpty(_transaction_id))
                {
                    RT.transaction_id = _transaction_id;
                }
                RT.PayClientOperType = GParam._curPayCliOperType;
                if (!string.IsNullOrEmpty(_time_end))
                {
                    RT.time_end = _time_end;
                }
            }
            catch (Exception ex)
            {
                string msg = "EnvExit时异常：" + ex.Message;
                GLog.WLog(msg);
                MU.ShowOK_top(msg);
            }
            finally
            {
                GLog.WLog("EnvExit,准备退出窗口");
                this.Close();
            }
        }
        //禁止拖动窗口
        protected override void WndProc(ref Message m)
        {
            const int WM_NCLBUTTONDOWN = 0x00A1;
            const int HTCAPTION = 2;

            // A left-button press on the caption is swallowed before base.WndProc, so the default
            // handler never starts a move; all other hit-test areas and messages pass through.
            if (m.Msg == WM_NCLBUTTONDOWN)
            {
                if (m.WParam.ToInt32() == HTCAPTION)
                {
                    return;
                }
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Creates a QR-code order on the server and saves the code image; each path, success or
        /// failure, ends in EnvExit and closes the form.
        /// </summary>
        public void ScanBarCodePay()
        {
            try
            {
                // A fresh order number is generated for each call and written into payinfo before
                // the model is built.
                payinfo.out_trade_no = MakeOutTradeNo(payinfo);
                if (string.IsNullOrEmpty(payinfo.notify_url))
                {
                    payinfo.notify_url = "baidu.com";
                }
                // The model is built after the order number and notify URL are set, so both are
                // part of the request.
                WxPayInfo copyPay = this.MakeModel(payinfo);

                string rst = string.Empty;
                System.Net.WebClient wc = new System.Net.WebClient();
                wc.Headers["Content-Type"] = "application/json";
                wc.Encoding = System.Text.Encoding.UTF8;
                string fromObject = JsonConvert.SerializeObject(copyPay);

                GLog.WLog("创建扫码支付");
                // The request goes to the configured server address on a fixed port; WebClient
                // exceptions fall to the outer catch.
                rst = wc.UploadString("http://" + payinfo.wxpay_serverip + ":18916/wxpay/unifiedorder", "POST", fromObject);

                GLog.WLog("创建扫码支付END:" + rst);

                // A body that cannot be parsed is reported with the raw response appended, then
                // the form exits.
                WxPayReturnInfo wpri = null;
                try
                {
                    wpri = JsonConvert.DeserializeObject<WxPayReturnInfo>(rst);
                }
                catch (Exception iex)
                {
                    string msg = "支付失败:无法接收服务器消息。" + iex.Message;
                    if (!string.IsNullOrEmpty(rst))
                    {
                        msg = msg + "RST:" + rst;
                    }
                    lblMessage.Text = msg;
                    GLog.WLog(lblMessage.Text);
                    this.EnvExit();
                    return;
                }
                // A null parse result is reported as a failure to connect to the service.
                if (wpri != null)
                {
                    if (!string.IsNullOrEmpty(wpri.return_code) && wpri.return_code.Trim().ToUpper() == "SUCCESS")
                    {
                        if (!string.IsNullOrEmpty(wpri.result_code) && wpri.result_code.Trim().ToUpper() == "SUCCESS")
                        {
                            _code_url = wpri.code_url;
                            string fName = string.Empty;
                            // The image file is named after the order number, and its full path is
                            // handed to RT together with the code URL.
                            GenQrCodeFromUrl(wpri.code_url, payinfo.out_trade_no, out  fName);
                            RT.qr_code_img_full_name = fName;
                            RT.code_url = wpri.code_url;
                            // Only interface_type 2 reports this as a success; for other types
                            // EnvExit below runs with _isCancel unchanged.
                            if (this.payinfo.interface_type == 2)
                            {
                                this._isCancel = false;
                                EnvExit();
                                return;
                            }
                        }
                        else
                        {
                            lblMessage.Text = "支付失败:" + wpri.err_code + " " + wpri.err_code_des;
                            GLog.WLog(lblMessage.Text);
                        }
                    }
                    else
                    {
                        lblMessage.Text = "支付失败:" + wpri.return_msg;
                        GLog.WLog(lblMessage.Text);
                        MU.ShowOK_top(lblMessage.Text);
                    }
                }
                else
                {
                    lblMessage.Text = "支付失败:未能连接到服务。";
                    GLog.WLog(lblMessage.Text);
                }
                this.EnvExit();
                return;
            }
            catch (Exception ex)
            {
                lblMessage.Text = "支付失败" + ex.Message;
                GLog.WLog(lblMessage.Text);
                this.EnvExit();
                return;
            }
        }

        /// <summary>
        /// Produces count decimal digits from a cryptographic generator; bytes 250 to 255 are
        /// discarded so each digit comes from exactly 25 of the 250 accepted byte values, e.g. byte
        /// 137 gives '7' and byte 252 is skipped.
        /// </summary>
        private static string RandomDigits(int count)
        {
            StringBuilder sb = new StringBuilder(count);
            byte[] buf = new byte[1];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                while (sb.Length < count)
                {
                    rng.GetBytes(buf);
                    if (buf[0] < 250)
                    {
                        sb.Append((char)('0' + buf[0] % 10));
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds the request model sent to the server: a new 32-digit nonce, a version string and
        /// request_data from RsaHelper, with identity and amount fields emptied on the returned
        /// object.
        /// </summary>
        public WxPayInfo MakeModel(WxPayInfo payinfo)
        {
            // The nonce is set on payinfo before ShallowCopy is called, so the returned model
            // carries the same value.
            payinfo.nonce_str = RandomDigits(32);
            WxPayInfo copyPay = payinfo.ShallowCopy();
            StringBuilder outMsg = new StringBuilder(2048);

            // Fields joined with newlines in a fixed order; nulls become empty strings so each
            // field keeps its position, e.g. an empty sub_mch_id still leaves two adjacent
            // newlines.
            string content = (payinfo.appid ?? "")
                    + "\n" + (payinfo.mch_id ?? "")
                    + "\n" + (payinfo.sub_mch_id ?? "")
                    + "\n" + (payinfo.key ?? "")
                    + "\n" + (payinfo.out_trade_no ?? "")
                    + "\n" + payinfo.total_fee.ToString()
                        + "\n" + (payinfo.auth_code ?? "")
                    ;

            // From here on only the object returned by ShallowCopy is changed; callers keep
            // reading payinfo afterwards for the server address and order number.
            copyPay.auth_code = "";
            RsaHelper.GetVer(outMsg, 2048);
            copyPay.version = outMsg.ToString();

            // The same StringBuilder receives the version string and then the request data.
            RsaHelper.GetEnc(content, outMsg, 2048);
            copyPay.request_data = outMsg.ToString();
            // Identity, key, order number, amount and server address are emptied so they travel
            // only inside request_data.
            copyPay.appid = "";
            copyPay.mch_id = "";
            copyPay.sub_mch_id = "";
            copyPay.key = "";
            copyPay.out_trade_no = "";
            copyPay.total_fee = 0;
            copyPay.wxpay_serverip = "";

            return copyPay;
        }

        /// <summary>
        /// Replaces the message text with the detail text and reveals the copy link.
        /// </summary>
        private void lblDetail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (!string.IsNullOrEmpty(reqExStr))
            {
                this.lblMessage.Text = reqExStr;
                lblCopy.Visible = true;
            }
        }

        /// <summary>
        /// Ctrl+A selects the whole message so it can be copied by hand.
        /// </summary>
        private void lblMessage_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.A && e.Control)
            {
                lblMessage.SelectAll();
            }
        }

        /// <summary>
        /// Puts the detail text on the clipboard and confirms with a message box.
        /// </summary>
        private void lblCopy_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.reqExStr))
            {
                Clipboard.SetDataObject(this.reqExStr); MessageBox.Show("已复制到剪切板。");
            }
        }

        /// <summary>
        /// Reverses the current order; only a response with both return_code and result_code
        /// SUCCESS ends the form, and any other result leaves the form and RT unchanged.
        /// </summary>
        public void TransCancel()
        {
            WxPayInfo copyPay = this.MakeModel(payinfo);
            WxPayReturnInfo wpri = CancelCore(copyPay);
            // A null response is ignored, like an unsuccessful one.
            if (wpri != null)
            {
                if (!string.IsNullOrEmpty(wpri.return_code) && wpri.return_code.Trim().ToUpper() == "SUCCESS"
                    && !string.IsNullOrEmpty(wpri.result_code) && wpri.result_code.Trim().ToUpper() == "SUCCESS"
                )
                {
                    _isCancel = false;
                    EnvExit();
                }
            }
        }

        /// <summary>
        /// Posts the model to the reverse endpoint and returns the parsed response; network and
        /// parse exceptions are not caught here and reach the caller.
        /// </summary>
        public WxPayReturnInfo CancelCore(WxPayInfo copyPay)
        {
            System.Net.WebClient wc = new System.Net.WebClient();
            wc.Headers["Content-Type"] = "application/json";
            wc.Encoding = System.Text.Encoding.UTF8;
            string fromObject = JsonConvert.SerializeObject(copyPay);

            GLog.WLog("撤销交易开始");
            string rst = wc.UploadString("http://" + payinfo.wxpay_serverip + ":18916/wxpay/reverse", "POST", fromObject);
            GLog.WLog("撤销交易结束：" + rst);
            return JsonConvert.DeserializeObject<WxPayReturnInfo>(rst);
        }

        /// <summary>
        /// Runs a synchronous order query through FrmWaitWx.QueryCore without showing the dialog,
        /// keeping the response in wpriQuery.
        /// </summary>
        private void CreateQuery()
        {
            WxPayInfo copyPay = this.MakeModel(payinfo);
            FrmWaitWx fw = new FrmWaitWx(payinfo, copyPay, MyTradeType.payquery, RT);
            wpriQuery = fw.QueryCore();
        }

        public static string GetAppVer()
        {
            string ver = "1.0.0.0";
            try
            {
                // 获取支持自定义属性的对象   
                object[] custAttr = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
                // 如果获取到元素，则使用获取到的第一个元素的Version属性获取此程序集的版本信息   
                if (custAttr.Length > 0)
                    ver = ((AssemblyFileVersionAttribute)custAttr[0]).Version;

            }
            catch
            { }

            return ver;

        }

        /// <summary>
        /// Builds an order number from an 8-character prefix, branch number, flow number and
        /// GParam.RandomNoLen random digits.
        /// </summary>
        public string MakeOutTradeNo(WxPayInfo payinfo)
        {
            Random ran = new Random();
            string softdog_id = payinfo.softdog_id;
            // A blank prefix becomes eight zeros; a longer one is cut to eight characters, and a
            // shorter one is used as is.
            if (string.IsNullOrEmpty(softdog_id) || string.IsNullOrEmpty(softdog_id.Trim()))
            {
                softdog_id = "00000000";
            }
            if (softdog_id.Length > 8)
            {
                softdog_id = softdog_id.Substring(0, 8);
            }
            string ranStr = string.Empty;
            // Example: prefix "ABCDEFGHIJ", branch "01", flow "123" and a length of 4 give
            // "ABCDEFGH" + "01" + "123" + four digits such as "0592".
            for (int i = 1; i <= GParam.RandomNoLen; i++)
            {
                ranStr = ranStr + ran.Next(10).ToString();
            }
            return softdog_id + payinfo.branch_no + payinfo.flow_no + ranStr;

        }

        /// <summary>
        /// Swaps to the manual query panel, placing it exactly over the barcode panel so the two
        /// never show side by side.
        /// </summary>
        private void btnGoQueryOrder_Click(object sender, EventArgs e)
        {
            this.pnlBarcode.Visible = false;
            pnlQueryOrder.Visible = true;
            this.pnlQueryOrder.Location = this.pnlBarcode.Location;
            this.txtOutTradeNo.Focus();
            this.btnGoQueryOrder.Visible = false;
            this.btnGoPay.Visible = true;
        }

        /// <summary>
        /// Returns to the payment panel and clears any previous message.
        /// </summary>
        private void btnGoPay_Click(object sender, EventArgs e)
        {
            this.pnlBarcode.Visible = true;
            this.pnlQueryOrder.Visible = false;
            this.txtBarCode.Focus();
            this.lblMessage.Text = "";
            this.btnGoQueryOrder.Visible = true;
            this.btnGoPay.Visible = false;
        }
        /// <summary>
        /// Queries an order the cashier typed in; success ends the form as paid, and the operation
        /// type is switched to QueryOrder first so EnvExit reports it.
        /// </summary>
        private void CheckOrder()
        {
            GParam._curPayCliOperType = PayClientOperType.QueryOrder;
            this.RT.PayClientOperType = PayClientOperType.QueryOrder;
            this.lblMessage.Visible = false;

            // At least one of the two numbers is required.
            if (string.IsNullOrEmpty(txtOutTradeNo.Text.Trim()) && string.IsNullOrEmpty(txtTradeNo.Text.Trim()))
            {
                this.lblMessage.Visible = true;
                this.lblMessage.Text = "商户单号或交易单号不能为空！仅用输入其中一个即可";
                return;
            }

            try
            {

                payinfo.evmetor_is_checkorder = "1";
                if (!string.IsNullOrEmpty(this.txtOutTradeNo.Text.Trim()))
                {
                    payinfo.out_trade_no = txtOutTradeNo.Text.Trim();
                    payinfo.transaction_id = string.Empty;
                }
                // When both numbers are entered, transaction_id wins because this block clears
                // out_trade_no after the previous block set it.
                if (!string.IsNullOrEmpty(this.txtTradeNo.Text.Trim()))
                {
                    payinfo.transaction_id = txtTradeNo.Text.Trim();
                    payinfo.out_trade_no = string.Empty;
                }
                GLog.WLog(string.Format("手工核销，商户单号：{0} ,交易单号：{1}", payinfo.out_trade_no ?? "", payinfo.transaction_id ?? ""));

                _copyPay = this.MakeModel(payinfo);
                TopMost = false;
                FrmWaitWx fw = new FrmWaitWx(payinfo, _copyPay, MyTradeType.payquery, RT);
                fw.TopMost = true;
                // Asks the dialog to close on its own once the query returns.
                fw.QueryThenCloseWin = true;
                fw.ShowDialog();
                TopMost = true;
                // Outcome handling matches BarCodePay: success closes as paid, a manual cancel
                // closes as cancelled, and anything else keeps the query screen with the message.
                if (fw.trade_status == wxpay_trade_state.SUCCESS)
                {
                    _isCancel = false;
                    EnvExit();
                    return;
                }
                else
                {
                    if (!string.IsNullOrEmpty(fw.LabelReturnMsg))
                    {
                        lblMessage.Visible = true;
                        lblMessage.Text = fw.LabelReturnMsg;
                    }
                    if (fw.ManualCancel)
                    {
                        _isCancel = true;
                        EnvExit();
                        return;
                    }
                }

            }
            catch (Exception extop)
            {
                this.lblMessage.Visible = true;
                this.lblMessage.Text = extop.Message;
            }
        }

        /// <summary>
        /// Writes the QR image for a code URL to a wx_qrcode folder beside the executing module,
        /// named after the order number, and returns its path.
        /// </summary>
        public static void GenQrCodeFromUrl(string qr_code, string theFileName, out string fileFullName)
        {
            //必须是本人的模块，才能是真正的程序路径
            string iniFolder = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.FullyQualifiedName);
            fileFullName = "";
            string fileName = theFileName + ".jpg";
            GLog.WLog("filename;" + fileName);
            string filePath = Path.Combine(iniFolder, "wx_qrcode");
            GLog.WLog("filepath;" + filePath);
            string fFullName = Path.Combine(filePath, fileName);
            fileFullName = fFullName;
            GLog.WLog("fFullName;" + fFullName);
            // An existing file is reused as is, so repeated calls for the same order number do not
            // redraw the image.
            if (File.Exists(fFullName))
            {
                return;
            }
            // With an empty URL or name no image is written, yet fileFullName still holds the
            // computed path.
            if (!string.IsNullOrEmpty(qr_code) && !string.IsNullOrEmpty(theFileName))
            {
                GLog.WLog("qr_code 不为空;");
                // Byte mode, scale 4, version 8 and error correction level M set the encoding and
                // pixel size of the saved image.
                ThoughtWorks.QRCode.Codec.QRCodeEncoder qrEncoder = new ThoughtWorks.QRCode.Codec.QRCodeEncoder();
                qrEncoder.QRCodeEncodeMode = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ENCODE_MODE.BYTE; //编码方式(注意：BYTE能支持中文，ALPHA_NUMERIC扫描出来的都是数字)  
                qrEncoder.QRCodeScale = 4;//大小(值越大生成的二维码图片像素越高)
                qrEncoder.QRCodeVersion = 8;//版本
                qrEncoder.QRCodeErrorCorrect = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION.M;//错误效正级别 
                System.Drawing.Image image = qrEncoder.Encode(qr_code);
                try
                {
                    // Errors creating the folder are swallowed here; the FileStream below then
                    // reports them if the folder is still missing.
                    if (!Directory.Exists(filePath))
                    {
                        Directory.CreateDirectory(filePath);
                    }
                }
                catch
                { }
                System.IO.FileStream file = new System.IO.FileStream(fFullName, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
                image.Save(file, System.Drawing.Imaging.ImageFormat.Jpeg);
                file.Close();
                image.Dispose();
            }
        }

        /// <summary>
        /// Creates a sale without any UI and records the server's codes both in RT and in the
        /// "Wxpay" section of the result ini file.
        /// </summary>
        public void CreatePayOnly()
        {
            try
            {
                // A second FrmMain is created only to call its instance helpers, and it is
                // disposed at the end of the successful path.
                FrmMain fm = new FrmMain(payinfo, RT);
                payinfo.out_trade_no = fm.MakeOutTradeNo(payinfo);
                GLog.WLog("商户单号：" + payinfo.out_trade_no);
                RT.out_trade_no = payinfo.out_trade_no;

                WxPayInfo model = fm.MakeModel(payinfo);
                FrmWaitWx fw = new FrmWaitWx(payinfo, model, MyTradeType.pay, RT);
                // CreateTrans returns the raw response text, which is parsed here; a null parse
                // result throws on the next line and is reported by the catch as "error".
                string rst = fw.CreateTrans();
                WxPayReturnInfo wpri = JsonConvert.DeserializeObject<WxPayReturnInfo>(rst);
                // Each code is written to the ini file only when non-empty, while RT receives all
                // five fields, including empty ones.
                if (!string.IsNullOrEmpty(wpri.return_code))
                {
                    SIIniFile.SetLocalSysParam("Wxpay", "return_code", wpri.return_code, GParam.ResultIniFullName);
                }
                if (!string.IsNullOrEmpty(wpri.return_msg))
                {
                    SIIniFile.SetLocalSysParam("Wxpay", "return_msg", wpri.return_msg, GParam.ResultIniFullName);
                }
                if (!string.IsNullOrEmpty(wpri.result_code))
                {
                    SIIniFile.SetLocalSysParam("Wxpay", "result_code", wpri.result_code, GParam.ResultIniFullName);
                }
                RT.return_code = wpri.return_code;
                RT.return_msg = wpri.return_msg;
                RT.result_code = wpri.result_code;
                RT.err_code = wpri.err_code;
                RT.err_code_des = wpri.err_code_des;
                // Transaction id, time and amount are copied into RT only when both codes are
                // SUCCESS.
                if (!string.IsNullOrEmpty(wpri.return_code) && wpri.return_code.Trim().ToUpper() == "SUCCESS"
                    && !string.IsNullOrEmpty(wpri.result_code) && wpri.result_code.Trim().ToUpper() == "SUCCESS"
                    )
                {
                    if (!string.IsNullOrEmpty(wpri.transaction_id))
                    {
                        RT.transaction_id = wpri.transaction_id;
                    }
                    if (!string.IsNullOrEmpty(wpri.time_end))
                    {
                        RT.time_end = wpri.time_end;
                    }
                    if (!string.IsNullOrEmpty(wpri.total_fee))
                    {
                        RT.total_fee = SIString.TryInt(wpri.total_fee);
                    }
                    fm._isCancel = false;
                }

                if (!string.IsNullOrEmpty(wpri.err_code))
                {
                    SIIniFile.SetLocalSysParam("Wxpay", "err_code", wpri.err_code, GParam.ResultIniFullName);
                }
                if (!string.IsNullOrEmpty(wpri.err_code_des))
                {
                    SIIniFile.SetLocalSysParam("Wxpay", "err_code_des", wpri.err_code_des, GParam.ResultIniFullName);
                }
                fm.Dispose();
            }
            catch (Exception ex)
            {
                SIIniFile.SetLocalSysParam("Wxpay", "err_code", "error", GParam.ResultIniFullName);
                RT.err_code = "error";

                // Connection and name-resolution failures stay "error"; any other WebException
                // status, such as a timeout, is reported as USERPAYING instead.
                if (ex is System.Net.WebException)
                {
                    System.Net.WebException wex = (System.Net.WebException)ex;
                    if (wex.Status != WebExceptionStatus.ConnectFailure && wex.Status != WebExceptionStatus.NameResolutionFailure)
                    {
                        SIIniFile.SetLocalSysParam("Wxpay", "err_code", "USERPAYING", GParam.ResultIniFullName);
                        RT.err_code = "USERPAYING";
                    }
                }
                SIIniFile.SetLocalSysParam("Wxpay", "err_code_des", ex.Message, GParam.ResultIniFullName);
                RT.err_code_des = ex.Message;
                GLog.WLog("CreatePayOnly ex:" + MU.GetExceptionDetail(ex));
            }
        }

        /// <summary>
        /// Closes the current order on the server and copies the response codes into RT; only both
        /// codes SUCCESS closes the form through EnvExit, and exceptions reach the caller.
        /// </summary>
        public void TransClose()
        {
            WxPayInfo copyPay = this.MakeModel(payinfo);
            System.Net.WebClient wc = new System.Net.WebClient();
            wc.Headers["Content-Type"] = "application/json";
            wc.Encoding = System.Text.Encoding.UTF8;
            string fromObject = JsonConvert.SerializeObject(copyPay);

            GLog.WLog("关闭交易开始");
            string rst = wc.UploadString("http://" + payinfo.wxpay_serverip + ":18916/wxpay/closeorder", "POST", fromObject);
            GLog.WLog("关闭交易结束：" + rst);
            WxPayReturnInfo wpri = JsonConvert.DeserializeObject<WxPayReturnInfo>(rst);
            // A null response leaves RT untouched.
            if (wpri != null)
            {
                RT.return_code = wpri.return_code;
                RT.return_msg = wpri.return_msg;
                RT.result_code = wpri.result_code;
                RT.err_code = wpri.err_code;
                RT.err_code_des = wpri.err_code_des;
                if (!string.IsNullOrEmpty(wpri.return_code) && wpri.return_code.Trim().ToUpper() == "SUCCESS"
                    && !string.IsNullOrEmpty(wpri.result_code) && wpri.result_code.Trim().ToUpper() == "SUCCESS"
                )
                {
                    _isCancel = false;
                    EnvExit();
                }

            }
        }

        /// <summary>
        /// Issues a refund without UI using a newly generated refund number, recording both order
        /// and refund numbers in RT before the request is sent.
        /// </summary>
        public void RefundNoUI()
        {
            if (!string.IsNullOrEmpty(payinfo.out_trade_no))
            {
                RT.out_trade_no = payinfo.out_trade_no;
            }
            // Each call creates a new refund number, so repeating a call submits another refund
            // request.
            payinfo.out_refund_no = this.MakeOutTradeNo(payinfo);
            RT.out_refund_no = payinfo.out_refund_no;
            WxPayInfo copyPay = this.MakeModel(payinfo);
            System.Net.WebClient wc = new System.Net.WebClient();
            wc.Headers["Content-Type"] = "application/json";
            wc.Encoding = System.Text.Encoding.UTF8;
            string fromObject = JsonConvert.SerializeObject(copyPay);

            GLog.WLog("RefundNoUI开始");
            string rst = wc.UploadString("http://" + payinfo.wxpay_serverip + ":18916/wxpay/refund", "POST", fromObject);
            GLog.WLog("RefundNoUI结束：" + rst);
            WxPayReturnInfo wpri = JsonConvert.DeserializeObject<WxPayReturnInfo>(rst);
            if (wpri != null)
            {
                RT.return_code = wpri.return_code;
                RT.return_msg = wpri.return_msg;
                RT.result_code = wpri.result_code;
                RT.err_code = wpri.err_code;
                RT.err_code_des = wpri.err_code_des;
                // On success the server's order number and transaction id replace the ones already
                // in RT when present, then EnvExit closes the form.
                if (!string.IsNullOrEmpty(wpri.return_code) && wpri.return_code.Trim().ToUpper() == "SUCCESS"
                    && !string.IsNullOrEmpty(wpri.result_code) && wpri.result_code.Trim().ToUpper() == "SUCCESS"
                )
                {
                    if (!string.IsNullOrEmpty(wpri.out_trade_no))
                    {
                        RT.out_trade_no = wpri.out_trade_no;
                    }
                    if (!string.IsNullOrEmpty(wpri.transaction_id))
                    {
                        RT.transaction_id = wpri.transaction_id;
                    }
                    _isCancel = false;
                    EnvExit();
                }
            }
        }
    }
}

/*
 * Runs one mobile barcode payment or refund and reports the outcome through the PayReturnToProduct
 * object handed to the constructor. The constructor resolves file paths under the startup folder.
 * Load keeps a copy of the incoming request; in pay mode it may resume a pending query recorded in
 * the last-query ini, and in refund mode it starts the refund at once. Each trade path builds a
 * model with MakeModel, shows FrmWaitEvmetor modally, and on success or manual cancel calls
 * EnvExit, which writes tradeflag and related fields into RT and closes the form. A second panel
 * lists today's history orders from a JSON file, so the cashier can pick one and query its status
 * by hand.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using AliV2CR;
using Ds.Hc.HsIni;
using System.IO;
using Newtonsoft.Json;
using System.Reflection;

namespace GalriNex
{
    public partial class FrmMain : Form
    {
        /// <summary>
        /// Set at the start of btnOk_Click. Return and Escape do nothing while it is true, and the
        /// callers of btnOk_Click reset it once the call returns.
        /// </summary>
        bool isBusy = false;
        /// <summary>
        /// The caller's request. Each path changes it (out_trade_no, pay_way, OrgTradeTime,
        /// amounts), and EnvExit reads it back when filling RT.
        /// </summary>
        private EvmetorPayInfo payinfo;
        private PayReturnToProduct RT;
        /// <summary>
        /// Amount parsed from txtAmt in btnOk_Click. It is positive for a pay and negative for a
        /// refund, because Load puts a "-" in front of the refund amount.
        /// </summary>
        private decimal _returnMoney = 0;
        public decimal ReturnMoney
        {
            get { return _returnMoney; }
        }
        /// <summary>
        /// Starts true, so any exit that does not follow a successful trade reports tradeflag 0.
        /// </summary>
        public bool _isCancel = true;
        private EvmetorPayInfo _copyPay = new EvmetorPayInfo();
        /// <summary>
        /// Shallow copy taken in Load before anything changes payinfo. btnGoPay_Click restores the
        /// sale's own values from it.
        /// </summary>
        private EvmetorPayInfo _salePay;
        /// <summary>
        /// Static, so every instance shares it. It is set from the barcode, the last-query ini or a
        /// history row, and EnvExit copies it to RT only when it is non-empty.
        /// </summary>
        public static string _EvmetorMobilePayWay = "";
        /// <summary>
        /// Paths are built from StartupPath. A failure here is only logged, and the GParam path
        /// values keep whatever they held before.
        /// </summary>
        public FrmMain(EvmetorPayInfo payin, PayReturnToProduct rtin)
        {
            InitializeComponent();
            payinfo = payin;
            RT = rtin;
            try
            {
                GLog.WLog("开始 -----------------------------");
                GParam.InputIniFullName = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, GParam.InputIniName);
                GParam.ResultIniFullName = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, GParam.ResultIniName);
                GParam.InputTXTFullName = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, GParam.InputTXTName);
                GParam.EvmetorPayLastQueryOrderIniFname = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, GParam.EvmetorPayLastQueryOrderIni);
                GParam.InputXmlFullName = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, GParam.InputXmlName);
            }
            catch (Exception ex1)
            {
                GLog.WLog("FrmMain  " + ex1.Message);
            }
        }
        private void FrmMain_Load(object sender, EventArgs e)
        {
            try
            {
                _salePay = payinfo.ShallowCopy();
                lblVer.Text = PayMain.GetAppVer();
                dgvMain.AutoGenerateColumns = false;
                // Stored globally because btnOk_Click decides between pay and refund from
                // GParam.interface_type, not from payinfo.
                GParam.interface_type = payinfo.interface_type;
                if (payinfo.EnableQueryOrderBtn == 1)
                {
                    btnGoQueryOrder.Visible = true;
                }
                if (GParam.interface_type == (int)InterfaceType.PAY_BAR_CODE)
                {
                    // A last-query ini is left behind by an earlier pay that never reached a final
                    // state. It is only consulted for barcode pay.
                    if (System.IO.File.Exists(GParam.EvmetorPayLastQueryOrderIniFname))
                    {
                        string localout_trade_no = SIIniFile.GetLocalSysParam(GParam.IniSectionName, "out_trade_no", "", GParam.EvmetorPayLastQueryOrderIniFname);
                        string localflow_no = SIIniFile.GetLocalSysParam(GParam.IniSectionName, "flow_no", "", GParam.EvmetorPayLastQueryOrderIniFname);
                        string localtotal_amount = SIIniFile.GetLocalSysParam(GParam.IniSectionName, "total_amount", "", GParam.EvmetorPayLastQueryOrderIniFname);
                        _EvmetorMobilePayWay = SIIniFile.GetLocalSysParam(GParam.IniSectionName, "pay_way", "", GParam.EvmetorPayLastQueryOrderIniFname);
                        // An ini without a pay_way entry is treated as "ALI".
                        if (string.IsNullOrEmpty(_EvmetorMobilePayWay))
                        {
                            _EvmetorMobilePayWay = "ALI";
                        }
                        payinfo.OrgTradeTime = SIIniFile.GetLocalSysParam(GParam.IniSectionName, "OrgTradeTime", "", GParam.EvmetorPayLastQueryOrderIniFname);
                        if (string.IsNullOrEmpty(payinfo.OrgTradeTime))
                        {
                            payinfo.OrgTradeTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        GLog.WLog("有未完成的查询单据:flow_no:" + localflow_no + " 金额：" + localtotal_amount);
                        // flow_no is compared trimmed and case-insensitively, and amounts as
                        // decimals through TryDec. For example, ini "10.00" and request "10" both
                        // parse to 10 and match.
                        if (localflow_no.Trim().ToLower() == payinfo.flow_no.Trim().ToLower() && SIString.TryDec(localtotal_amount) == SIString.TryDec(payinfo.total_amount))//相同流水号则弹窗提示
                        {
                            GLog.WLog("当前传入的flow_no和金额与最后的查询单据匹配");
                            string whatmsg = string.Format("有一笔未完成的{0}交易，商户单号{1},流水号{2},金额{3},是否继续查询交易状态来完成此单？\r\n是：继续查询交易状态，完成此单（建议）。\r\n否：进行新的{0}交易。", GParam._payWayName, localout_trade_no, localflow_no, localtotal_amount);
                            DialogResult ret = MU.ShowYNtop(whatmsg);
                            GLog.WLog(string.Format("当前对话内容是：\r\n{0} \r\n收银员的选择是：{1}", whatmsg, ret));
                            // On No nothing is deleted, so the ini stays and the same prompt
                            // returns the next time this flow_no and amount arrive. The form stays
                            // open for a new trade.
                            if (ret == DialogResult.Yes)
                            {
                                GLog.WLog("转入查询逻辑");
                                GParam.isLastOrderQuery = true;
                                payinfo.out_trade_no = localout_trade_no;
                                payinfo.pay_way = _EvmetorMobilePayWay;
                                _copyPay = EvmeTorPay.EvmetorPayUtil.MakeModel(payinfo);
                                // This form drops TopMost so the modal wait form can sit above it,
                                // then takes it back after the dialog closes.
                                this.TopMost = false;
                                FrmWaitEvmetor frmw = new FrmWaitEvmetor(payinfo, _copyPay, MyTradeType.payquery, RT);
                                frmw.TopMost = true;
                                frmw.ShowDialog();
                                this.TopMost = true;
                                if (frmw.trade_status == MyTradeStatus.success)
                                {
                                    _isCancel = false;
                                    EnvExit();
                                    return;
                                }
                                // A result that is neither success nor manual cancel leaves the
                                // form open with the returned message, so the cashier can scan
                                // again.
                                if (!string.IsNullOrEmpty(frmw.LabelReturnMsg))
                                {
                                    lblMessage.Visible = true;
                                    lblMessage.Text = frmw.LabelReturnMsg;
                                }
                                if (frmw.ManualCancel)
                                {
                                    _isCancel = true;
                                    EnvExit();
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // When flow_no or amount differ, the stale record is deleted so it is
                            // not offered again for another sale.
                            string msg = string.Format("传入的flow_no {0}和金额{1}与最后的查询单据对不上，准备删除：", payinfo.flow_no ?? "", payinfo.total_amount ?? "");
                            GLog.WLog(msg + GParam.EvmetorPayLastQueryOrderIniFname);
                            System.IO.File.Delete(GParam.EvmetorPayLastQueryOrderIniFname);
                        }
                    }
                    // txtAmt is disabled in the designer, so in pay mode the amount always comes
                    // from the caller.
                    txtAmt.Text = payinfo.total_amount;
                }
                else if (GParam.interface_type == (int)InterfaceType.REFUND)
                {
                    // Refund needs no barcode. The amount is negated, for example refund_amount
                    // "5.00" becomes "-5.00", which passes btnOk_Click's check that a refund
                    // amount is below zero. BarCodeReturn ends in EnvExit on every path, so the
                    // form closes after one attempt.
                    txtBarCode.Enabled = false;
                    txtAmt.Text = "-" + payinfo.refund_amount;
                    btnOk_Click(null, null);
                    isBusy = false;
                }
            }
            catch (Exception ex)
            {
                // An exception in Load closes the form without going through EnvExit, so RT is not
                // filled on this path.
                MessageBox.Show(ex.Message);
                this.Close();
            }
        }
        private void FrmMain_Shown(object sender, EventArgs e)
        {
            try
            {
                this.TopMost = true;
                // Looks up the window by its title, "FrmMain" as set in the designer, and forces
                // it to the foreground so scanner input reaches txtBarCode.
                IntPtr ptr = SINativeMethods.FindWindow(null, this.Text);
                SINativeMethods.SetForegroundWindow(ptr);
                txtBarCode.Focus();
            }
            catch ( Exception ex)
            {
                GLog.WLog("FrmMain_Shown:"+ex.Message);
            }
        }
        private void picClose_Click(object sender, EventArgs e)
        {
            EnvExit();
        }
        /// <summary>
        /// Copies the outcome into RT and always closes the form, even if filling RT throws.
        /// out_trade_no, mobile_pay_way and OrgTradeTime are written only when non-empty, so RT
        /// keeps its earlier values otherwise.
        /// </summary>
        public void EnvExit()
        {
            try
            {
                if (_isCancel)
                {
                    GLog.WLog("tradeflag：0");
                    RT.tradeflag = 0;
                }
                else
                {
                    GLog.WLog("tradeflag：1");
                    RT.tradeflag = 1;
                }
                if (!string.IsNullOrEmpty(payinfo.out_trade_no))
                {
                    RT.out_trade_no = payinfo.out_trade_no;
                }
                RT.PayClientOperType = GParam._curPayCliOperType;
                if (!string.IsNullOrEmpty(_EvmetorMobilePayWay))
                {
                    RT.mobile_pay_way = _EvmetorMobilePayWay;
                }
                if (!string.IsNullOrEmpty(payinfo.OrgTradeTime))
                {
                    RT.OrgTradeTime = payinfo.OrgTradeTime;
                }
            }
            catch (Exception ex)
            {
                string mss = "EnvExit时异常：" + ex.Message + "请手动删除文件：" + GParam.ResultIniFullName;
                GLog.WLog(mss); MU.ShowOK_top(mss);
            }
            finally
            {
                GLog.WLog("程序退出");
                this.Close();
            }
        }

        private void FrmMain_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // KeyPreview lets the form see keys before the focused control does. On the pay
                // panel, a Return pressed in the amount box moves focus to the barcode box;
                // otherwise it submits. On the query panel it checks the selected row.
                case Keys.Return:
                    if (pnlBarcode.Visible)
                    {
                        if (txtAmt.Focused && txtBarCode.Enabled)
                        {
                            txtBarCode.Focus();
                            return;
                        }
                        if (!isBusy)
                        {
                            btnOk_Click(sender, e);
                            isBusy = false;
                        }
                    }
                    else
                    {
                        CheckOrder();                        
                        // When the current row is not the last one, the grid's own Return handling
                        // moves the selection down a row; the queued Up key moves it back to the
                        // row just checked.
                        if (dgvMain.Focused && dgvMain.Rows.Count > 0)//解决Return键双次弹问题
                        {
                            if (dgvMain.CurrentRow.Index != dgvMain.Rows.Count - 1)
                            { SendKeys.Send("{Up}"); }
                        }
                    }
                    
                    break;
                case Keys.Escape:
                    GLog.WLog("主窗口ESC被按下");
                    if (!isBusy)
                    {
                        // When GParam._MainEscCfm is "1", Escape asks for confirmation, and No is
                        // the default button.
                        if (GParam._MainEscCfm == "1")
                        {
                            DialogResult ret = MessageBox.Show("是否退出？", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                            if (ret == DialogResult.No)
                            {
                                return;
                            }
                        }
                        btnEsc_Click(sender, e);
                    }
                    break;
                // F1 and F2 switch panels at any time. F3 checks an order only while the query
                // panel is visible.
                case Keys.F2:
                    btnGoQueryOrder_Click(null, null);
                    break;
                case Keys.F1:
                    btnGoPay_Click(null, null);
                    break;
                case Keys.F3:
                    if (pnlQueryOrder.Visible)
                    {
                        btnCheckOrder_Click(null, null);
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Marks the result as cancelled and sets DialogResult to Cancel before EnvExit closes the
        /// form.
        /// </summary>
        protected virtual void btnEsc_Click(object sender, System.EventArgs e)
        {
            _isCancel = true;
            DialogResult = DialogResult.Cancel;
            EnvExit();
        }
        #region 主界面
        private void btnOk_Click(object sender, EventArgs e)
        {
            isBusy = true;
            lblMessage.Visible = false;
            // A normal pay or refund clears the resume flag that Load may have set for a pending
            // query.
            GParam._curPayCliOperType = PayClientOperType.Common;//本次是普通的支付退货操作
            GParam.isLastOrderQuery = false;
            bool isPay=true;
            if (GParam.interface_type == (int)InterfaceType.REFUND)
            { isPay=false; }
            string barcode = txtBarCode.Text.Trim();
            if (isPay && string.IsNullOrEmpty(barcode))
            {
                lblMessage.Text = "手机条码不能为空！";
                lblMessage.Visible = true;
                txtBarCode.Focus();
                txtBarCode.SelectAll();
                return;
            }
            // The pay way is worked out from the barcode. A refund with an empty barcode keeps
            // whatever pay_way payinfo already had.
            if (!string.IsNullOrEmpty(barcode))
            {
                _EvmetorMobilePayWay = EvmeTorPay.EvmetorPayUtil.MobilePayWay(barcode);
                payinfo.pay_way = _EvmetorMobilePayWay;
            }
            // Filled with the current time only when neither the caller nor the last-query ini
            // supplied a trade time.
            if (string.IsNullOrEmpty(payinfo.OrgTradeTime))
            {
                payinfo.OrgTradeTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
            // TryDec turns unparsable text into a decimal, which the sign checks below then
            // reject. A pay needs more than 0, and a refund needs less than 0.
            _returnMoney = SIString.TryDec(txtAmt.Text.Trim());
            if (isPay && _returnMoney <= 0)
            {
                lblMessage.Text = "销售付款金额不能小于等于0";
                lblMessage.Visible = true;
                txtAmt.Focus();
                txtAmt.SelectAll();
                return;
            }
            if (!isPay && _returnMoney >= 0)
            {
                lblMessage.Text = "退货付款金额不能大于等于0";
                lblMessage.Visible = true;
                txtAmt.Focus();
                txtAmt.SelectAll();
                return;
            }
            string out_trade_no;
            try
            {
                // One generated number serves as out_trade_no for a pay or as out_request_no for a
                // refund. The original out_trade_no of a refund stays as the caller gave it.
                out_trade_no = MakeOutTradeNo();
                payinfo.auth_code = barcode;
                if (isPay)
                {
                    payinfo.out_trade_no = out_trade_no;
                }
                else
                {
                    payinfo.out_request_no = out_trade_no;
                }
                _copyPay = EvmeTorPay.EvmetorPayUtil.MakeModel(payinfo);
                if (isPay)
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
                MU.ShowOK_top(ex.Message);
            }
        }
        /// <summary>
        /// Builds the merchant number from softdog_id, branch_no, flow_no and GParam.RandomNoLen
        /// random decimal digits. A blank softdog_id becomes "00000000", and one longer than 8
        /// characters is cut to its first 8; a shorter one is kept as is. For example,
        /// "ABCDEFGHIJ", branch "01", flow "123" and four digits 5,0,7,2 give "ABCDEFGH011235072".
        /// </summary>
        public string MakeOutTradeNo()
        {
            Random res = new Random();
            string softdogid = payinfo.softdog_id;
            if (string.IsNullOrEmpty(softdogid)||string.IsNullOrEmpty(softdogid.Trim()))
            { softdogid = "00000000"; }
            if (softdogid.Length > 8)
            { softdogid = softdogid.Substring(0, 8); }
            string rd = String.Empty;
            for (int i = 1; i <= GParam.RandomNoLen; i++)
            { rd += res.Next(10); }
            return softdogid + payinfo.branch_no + payinfo.flow_no + rd;
        }
        /// <summary>
        /// Shows the pay wait form modally and then acts on its result. Success exits with
        /// tradeflag 1, and a manual cancel exits with tradeflag 0. Any other result keeps the form
        /// open with the barcode cleared and the message shown, so the cashier can retry.
        /// </summary>
        public void BarCodePay(EvmetorPayInfo payinfo, EvmetorPayInfo copyPay)
        {
            try
            {
                if (!string.IsNullOrEmpty(payinfo.out_trade_no))
                {
                    GLog.WLog(" 商户单号：" + payinfo.out_trade_no);
                }
                this.TopMost = false;
                FrmWaitEvmetor frmW = new FrmWaitEvmetor(payinfo, _copyPay, MyTradeType.pay, RT);
                frmW.TopMost = true;
                frmW.ShowDialog();
                txtBarCode.Clear();//重试时需要清空输入框
                this.TopMost = true;
                txtBarCode.Clear();//重试时需要清空输入框
                txtBarCode.Focus();
                GLog.WLog("重新顶置本窗口");
                IntPtr ptr = SINativeMethods.FindWindow(null, this.Text);
                SINativeMethods.SetForegroundWindow(ptr);
                if (frmW.trade_status == MyTradeStatus.success)
                {
                    _isCancel = false;
                    EnvExit();
                    return;
                }
                if (!string.IsNullOrEmpty(frmW.LabelReturnMsg))
                {
                    lblMessage.Visible = true;
                    lblMessage.Text = frmW.LabelReturnMsg;
                }
                if (frmW.ManualCancel)
                {
                    _isCancel = true;
                    EnvExit();
                    return;
                }
            }
            catch (Exception ex)
            {
                GLog.WLog("barcodepay:" + ex.Message);
                MU.ShowOK_top(ex.Message);
            }
        }
        /// <summary>
        /// Runs the refund wait form. Unlike a pay, every outcome ends in EnvExit: success reports
        /// tradeflag 1, and every failure or exception reports 0.
        /// </summary>
        public void BarCodeReturn(EvmetorPayInfo payinfo, EvmetorPayInfo copyPay)
        {
            try
            {
                if (!string.IsNullOrEmpty(payinfo.out_request_no))
                {
                    GLog.WLog("商户退款单号：" + payinfo.out_request_no);
                }
                if (!string.IsNullOrEmpty(payinfo.out_trade_no))
                {
                    GLog.WLog(" out_trade_no：" + payinfo.out_trade_no);
                }
                this.TopMost = false;
                FrmWaitEvmetor frmw = new FrmWaitEvmetor(payinfo, _copyPay, MyTradeType.refund, RT);
                frmw.TopMost = true;
                frmw.ShowDialog();
                this.TopMost = true;
                if (frmw.trade_status == MyTradeStatus.success)
                {
                    _isCancel = false;
                    EnvExit();
                    return;
                }
                if (!string.IsNullOrEmpty(frmw.LabelReturnMsg))
                {
                    lblMessage.Visible = true;
                    lblMessage.Text = frmw.LabelReturnMsg;
                }
                if (frmw.ManualCancel)
                {
                    _isCancel = true;
                    EnvExit();
                    return;
                }
                _isCancel = true;
                EnvExit();
            }
            catch (Exception ex)
            {
                GLog.WLog("barcodereturn:" + ex.Message);
                _isCancel = true;
                EnvExit();
            }
        }
        #endregion

        #region 手工核销
        private void btnGoQueryOrder_Click(object sender, EventArgs e)
        {
            // The designer places the query panel elsewhere on the form, so it is moved onto the
            // main panel's spot before being shown.
            pnlMain.Visible = false;
            pnlQueryOrder.Visible = true;
            pnlQueryOrder.Location = pnlMain.Location;
            lblChkRst.Text = "上下键选择，回车或点击核销键。";
            LoadHistoryOrder();
            dgvMain.Focus();
        }
        /// <summary>
        /// Reads only today's file, named after the current date in yyyy-MM-dd format, from an
        /// EvmetorPayHistoryOrder folder beside the assembly; the folder is created if missing. The
        /// JSON list is turned into a DataTable, bound to the grid and sorted newest first. A
        /// missing or blank file leaves the grid as it was, and a parse error is only logged.
        /// </summary>
        private void LoadHistoryOrder()
        {
            try
            {
                List<EvmeTorPay.history_order> lst = new List<EvmeTorPay.history_order>();
                string CurPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().ManifestModule.FullyQualifiedName);
                string HisPath = Path.Combine(CurPath, "EvmetorPayHistoryOrder");
                if (!Directory.Exists(HisPath))
                { Directory.CreateDirectory(HisPath); }
                string fname = "EvmetorPayHistoryOrder_" + System.DateTime.Now.ToString("yyyy-MM-dd") + ".txt";
                string filefullname=Path.Combine(HisPath,fname);
                if (File.Exists(filefullname))
                {
                    string HistoryData="";
                    using (FileStream fileStream = new FileStream(filefullname, FileMode.Open, FileAccess.Read))
                    {
                        using (StreamReader streamReader = new StreamReader(fileStream))
                        {
                            HistoryData = streamReader.ReadToEnd();
                        }
                    }
                    if (!string.IsNullOrEmpty(HistoryData)&&!string.IsNullOrEmpty(HistoryData.Trim()))
                    {
                        try
                        {
                            lst = JsonConvert.DeserializeObject<List<EvmeTorPay.history_order>>(HistoryData);
                            dgvMain.DataSource = lst.ToDataTable();
                            dgvMain.Sort(dgvMain.Columns["col_order_time"], ListSortDirection.Descending);
                        }
                        catch (Exception exdes)
                        {
                            GLog.WLog("WriteLastQueryOrderIni exDes:" + exdes.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GLog.WLog("LoadHistoryOrder ex:" + ex.Message);
            }
        }
        private void btnGoPay_Click(object sender, EventArgs e)
        {
            pnlMain.Visible = true;
            pnlQueryOrder.Visible = false;
            // Back at the pay panel the sale's own amount, check flag and trade time come back, in
            // place of those the manual check took from the history row.
            payinfo.total_amount = _salePay.total_amount;
            payinfo.evmetor_is_checkorder = _salePay.evmetor_is_checkorder;
            payinfo.OrgTradeTime = _salePay.OrgTradeTime;
            txtBarCode.Focus();
            lblMessage.Text = "";
        }
        private void btnCheckOrder_Click(object sender, EventArgs e)
        {
            CheckOrder();
        }
        /// <summary>
        /// Queries the status of the selected history order. It marks the operation as QueryOrder,
        /// so EnvExit reports that type in RT.PayClientOperType.
        /// </summary>
        private void CheckOrder()
        {
            GParam._curPayCliOperType = PayClientOperType.QueryOrder;//本次是手工核销操作
            lblChkRst.Visible = false;
            try
            {
                if (dgvMain.Rows.Count < 1)
                {
                    lblChkRst.Visible = true;
                    lblChkRst.Text = "无任何记录！";
                    return;
                }
                // This marks the request as a manual check. Going back to the pay panel clears it
                // again.
                payinfo.evmetor_is_checkorder = "1";//设为手工核销
                // The row's values replace payinfo's own out_trade_no, trade time, amount and pay
                // way. An order_time that cannot be parsed falls back to the current time.
                payinfo.out_trade_no = dgvMain.CurrentRow.Cells["col_out_trade_no"].Value.ToString().Trim();
                payinfo.OrgTradeTime = SIString.TryDateTime(dgvMain.CurrentRow.Cells["col_order_time"].Value, System.DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss");
                payinfo.total_amount = dgvMain.CurrentRow.Cells["col_total_amount"].Value.ToString().Trim();
                _EvmetorMobilePayWay = dgvMain.CurrentRow.Cells["col_pay_way"].Value.ToString().Trim();
                payinfo.pay_way = _EvmetorMobilePayWay;
                // This check runs after the row's values have already been written into payinfo.
                if (string.IsNullOrEmpty(payinfo.out_trade_no))
                {
                    lblChkRst.Visible = true;
                    lblChkRst.Text = "商户单号不能为空！";
                    return;
                }
                GLog.WLog(string.Format("手工核销，商户单号：{0}", payinfo.out_trade_no ?? ""));
                _copyPay = EvmeTorPay.EvmetorPayUtil.MakeModel(payinfo);
                this.TopMost = false;
                FrmWaitEvmetor frmw = new FrmWaitEvmetor(payinfo, _copyPay, MyTradeType.payquery, RT);
                frmw.TopMost = true;
                // Sets QueryThenCloseWin on the wait form before it is shown.
                frmw.QueryThenCloseWin = true;
                frmw.ShowDialog();
                this.TopMost = true;
                // On any result other than success or manual cancel, the query panel stays open
                // with the message in lblChkRst, so another row can be picked.
                if (frmw.trade_status == MyTradeStatus.success)
                {
                    _isCancel = false;
                    EnvExit();
                    return;
                }
                if (!string.IsNullOrEmpty(frmw.LabelReturnMsg))
                {
                    lblChkRst.Visible = true;
                    lblChkRst.Text = frmw.LabelReturnMsg;
                }
                if (frmw.ManualCancel)
                {
                    _isCancel = true;
                    EnvExit();
                    return;
                }
            }
            catch (Exception ex)
            {
                lblChkRst.Visible = true;
                lblChkRst.Text = ex.Message;
            }
        }
        #endregion
    }
}

/*
 * Drives the GalriNex payment module end to end through PayMain.Main and its WinForms dialogs. The
 * Cashier helper keeps each call running while the test types, presses keys, clicks and answers
 * message boxes in the forms it opens. interface_type picks the operation: these tests use 0 to
 * pay a scanned code, 1 to refund, 2 to create a QR order, 3 to query an order and 8 to ask for
 * the merchant name. Every call returns a PayReturnToProduct whose tradeflag is 1 on success. Some
 * tests rely on state that outlives a call, namely the pending-order INI file and static GParam
 * settings, so earlier steps shape later ones.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using AliV2CR;
using Ds.Hc.HsIni;
using EvmeTorPay;
using GalriNex;
using Newtonsoft.Json;
using Xunit;

namespace Tests
{
    /// <summary>
    /// GalriNex through PayMain.Main, against the stand-in payment server on 127.0.0.1.
    /// </summary>
    public class GalriNexTests
    {
        /// <summary>
        /// Codes scanned into the pay dialog. The tests expect a pay with WxCode to come back as WX
        /// and one with AliCode as ALI.
        /// </summary>
        public const string WxCode = "134567890123456789";
        public const string AliCode = "281234567890123456";

        /// <summary>
        /// Fills every field a pay request needs. flow_no is the first 8 hex digits of a new Guid,
        /// so each request gets a fresh flow and trade number unless a test copies one across on
        /// purpose.
        /// </summary>
        public static EvmetorPayInfo PayInfo(int interfaceType, string amount)
        {
            return new EvmetorPayInfo
            {
                evmetor_pay_id = "10001", interface_type = interfaceType, server_ip = "127.0.0.1", app_name = "POS", softdog_id = "12345678",
                flow_no = Guid.NewGuid().ToString("N").Substring(0, 8), branch_no = "01", total_amount = amount, order_title = "条码支付-测试",
                branch_name = "测试一店", evmetor_posid = "01", evmetor_oper_id = "1001", evmetor_oper_name = "张三",
            };
        }

        static Func<PayReturnToProduct> Main(EvmetorPayInfo payinfo)
        {
            // Main is handed to Cashier.Start instead of being called directly, because it blocks
            // on its dialog. The returned function is invoked only after the test has worked the
            // dialog, and it yields Main's result.
            return Cashier.Start(() => new PayMain().Main(payinfo));
        }

        /// <summary>Scans a code into the open pay dialog and presses Enter.</summary>
        public static void Scan(Form main, string code)
        {
            // Controls are found by their design-time names. Renaming txtBarCode or the other
            // controls used below breaks these tests.
            Cashier.Type(main, "txtBarCode", code);
            Cashier.Key(main, Keys.Return);
        }

        /// <summary>A pay through the dialog, paid at once.</summary>
        static PayReturnToProduct Paid(string amount)
        {
            // Main has to be started before WaitFor, because FrmMain only appears once Main runs.
            // Tests use this helper when they need an already-paid order to refund, query or
            // check.
            Func<PayReturnToProduct> call = Main(PayInfo(0, amount));
            Scan(Cashier.WaitFor<FrmMain>(), WxCode);
            return call();
        }

        [Fact]
        public void PayDialogPaysTheScannedCode()
        {
            EvmetorPayInfo payinfo = PayInfo(0, "12.50");
            Func<PayReturnToProduct> call = Main(payinfo);
            FrmMain main = Cashier.WaitFor<FrmMain>();
            // The amount is shown exactly as the caller passed it, as the string "12.50".
            Assert.Equal("12.50", Cashier.Text(main, "txtAmt"));

            // Pressing Enter with an empty code box only shows a message. A code with an
            // unrecognized prefix is then refused in place, and the dialog stays open for the next
            // scan.
            Cashier.Key(main, Keys.Return);
            Cashier.Until(() => Cashier.Text(main, "lblMessage") == "手机条码不能为空！");
            Scan(main, "991234567890123456");
            Cashier.Until(() => Cashier.Text(main, "lblMessage").StartsWith("付款码无效"));
            Scan(main, WxCode);
            PayReturnToProduct rt = call();

            Assert.Equal(1, rt.tradeflag);
            Assert.Equal(payinfo.out_trade_no, rt.out_trade_no);
            // Main writes out_trade_no back into payinfo. The asserted value begins with
            // 1234567801 followed by this sale's flow_no.
            Assert.StartsWith("1234567801" + payinfo.flow_no, rt.out_trade_no);
            Assert.Equal("WX", rt.mobile_pay_way);
            Assert.Equal(payinfo.OrgTradeTime, rt.OrgTradeTime);
            Assert.Equal(12.50m, rt.total_amount);
            // A direct pay reports "Common", whereas a pay settled by the manual check below
            // reports "QueryOrder".
            Assert.Equal("Common", rt.PayCliOperType);
        }

        [Fact]
        public void PayOverOneThousandIsQueriedUntilPaid()
        {
            // An amount of 1200 brings up FrmWaitEvmetor. The result arrives only once the order
            // is queried as TRADE_SUCCESS.
            Func<PayReturnToProduct> call = Main(PayInfo(0, "1200.00"));
            Scan(Cashier.WaitFor<FrmMain>(), AliCode);
            Cashier.WaitFor<FrmWaitEvmetor>();
            PayReturnToProduct rt = call();

            Assert.Equal(1, rt.tradeflag);
            Assert.Equal("ALI", rt.mobile_pay_way);
            Assert.Equal("TRADE_SUCCESS", rt.trade_status);
        }

        [Fact]
        public void CancelledWaitingPayIsOfferedAgainForTheSameFlow()
        {
            // Tests that press btnCancel on the wait form set this static to 0 first. It stays set
            // for every later call in the process.
            GParam.CancelButtonEnableTrigger = 0;
            EvmetorPayInfo payinfo = PayInfo(0, "1500.00");
            Func<PayReturnToProduct> call = Main(payinfo);
            Scan(Cashier.WaitFor<FrmMain>(), AliCode);
            Cashier.Click(Cashier.WaitFor<FrmWaitEvmetor>(), "btnCancel");
            PayReturnToProduct rt = call();
            Assert.Equal(0, rt.tradeflag);
            // The cancelled order's out_trade_no is remembered under GParam.IniSectionName in the
            // last-query INI file, so the next pay can offer it again.
            string pending = SIIniFile.GetLocalSysParam(GParam.IniSectionName, "out_trade_no", "", GParam.EvmetorPayLastQueryOrderIniFname);
            Assert.Equal(payinfo.out_trade_no, pending);

            // The offer still appears for "1500.0" and an upper-cased flow_no. This shows the
            // amount is matched by value and the flow number regardless of case. Answering No
            // leaves a fresh pay dialog, which Escape closes with tradeflag 0.
            EvmetorPayInfo again = PayInfo(0, "1500.0");
            again.flow_no = payinfo.flow_no.ToUpper();
            call = Main(again);
            Assert.Contains(pending, Cashier.Answer("No"));
            Cashier.Key(Cashier.WaitFor<FrmMain>(), Keys.Escape);
            Assert.Equal(0, call().tradeflag);

            // Answering Yes resumes the pending order. It is paid under the remembered
            // out_trade_no, and the INI file is then deleted.
            again = PayInfo(0, "1500");
            again.flow_no = payinfo.flow_no;
            call = Main(again);
            Cashier.Answer("Yes");
            rt = call();
            Assert.Equal(1, rt.tradeflag);
            Assert.Equal(pending, rt.out_trade_no);
            Assert.Equal("ALI", rt.mobile_pay_way);
            Assert.False(File.Exists(GParam.EvmetorPayLastQueryOrderIniFname));
        }

        [Fact]
        public void RefundStartsByItself()
        {
            // A refund copies out_trade_no, OrgTradeTime and pay_way from the original pay. The
            // Start function is invoked at once because a valid refund opens no dialog.
            PayReturnToProduct paid = Paid("30.00");
            EvmetorPayInfo refund = PayInfo(1, "30.00");
            refund.out_trade_no = paid.out_trade_no;
            refund.OrgTradeTime = paid.OrgTradeTime;
            refund.pay_way = paid.mobile_pay_way;
            refund.refund_amount = "10.00";

            PayReturnToProduct rt = Cashier.Start(() => new PayMain().Main(refund))();
            Assert.Equal(1, rt.tradeflag);
            Assert.Equal(10.00m, rt.total_amount);

            // After 10.00 of the 30.00 has already been refunded, asking for 25.00 more would
            // total 35.00. That exceeds the 30.00 paid, so tradeflag is 0.
            refund.refund_amount = "25.00";
            Assert.Equal(0, Cashier.Start(() => new PayMain().Main(refund))().tradeflag);

            // A zero refund amount does open the dialog, with an error message, and Escape then
            // returns no trade.
            refund.refund_amount = "0";
            Func<PayReturnToProduct> call = Main(refund);
            FrmMain main = Cashier.WaitFor<FrmMain>();
            Cashier.Until(() => Cashier.Text(main, "lblMessage") == "退货付款金额不能大于等于0");
            Cashier.Key(main, Keys.Escape);
            Assert.Equal(0, call().tradeflag);
        }

        [Fact]
        public void ManualCheckListsTodaysOrdersAndChecksTheChosenOne()
        {
            GParam.CancelButtonEnableTrigger = 0;
            // One paid order (8.00) and one cancelled, unpaid order (2000.00) are created so that
            // today's list holds both states.
            PayReturnToProduct paid = Paid("8.00");
            Func<PayReturnToProduct> call = Main(PayInfo(0, "2000.00"));
            Scan(Cashier.WaitFor<FrmMain>(), WxCode);
            Cashier.Click(Cashier.WaitFor<FrmWaitEvmetor>(), "btnCancel");
            string unpaid = call().out_trade_no;

            EvmetorPayInfo payinfo = PayInfo(0, "1.00");
            // EnableQueryOrderBtn = 1 makes btnGoQueryOrder visible. Cashier.On is used for every
            // control read, since WinForms controls must be touched on their UI thread.
            payinfo.EnableQueryOrderBtn = 1;
            call = Main(payinfo);
            FrmMain main = Cashier.WaitFor<FrmMain>();
            Assert.True(Cashier.On(main, () => Cashier.Find(main, "btnGoQueryOrder").Visible));
            Cashier.Key(main, Keys.F2);
            DataGridView grid = (DataGridView)Cashier.Find(main, "dgvMain");
            Cashier.Until(() => Cashier.On(main, () => grid.Rows.Count) >= 2);
            string[] listed = Cashier.On(main, () => grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["col_out_trade_no"].Value).ToArray());
            DateTime[] times = Cashier.On(main, () => grid.Rows.Cast<DataGridViewRow>().Select(r => (DateTime)r.Cells["col_order_time"].Value).ToArray());
            // The list is newest first. The unpaid order, created last, sits in row 0, and the
            // order times run in descending order.
            Assert.Equal(unpaid, listed[0]);
            Assert.Equal(times.OrderByDescending(t => t), times);

            // F3 checks the current row, which is still row 0, the unpaid order. That check only
            // shows a not-paid result and leaves the dialog open. Selecting the paid row and
            // pressing F3 again closes the dialog with that order's 8.00, not the sale's 1.00.
            Cashier.Key(main, Keys.F3);
            Cashier.Until(() => Cashier.Text(main, "lblChkRst").Contains("尚未支付"));
            Cashier.On(main, () => grid.CurrentCell = grid.Rows[Array.IndexOf(listed, paid.out_trade_no)].Cells[0]);
            Cashier.Key(main, Keys.F3);
            PayReturnToProduct rt = call();

            Assert.Equal(1, rt.tradeflag);
            Assert.Equal(paid.out_trade_no, rt.out_trade_no);
            Assert.Equal("QueryOrder", rt.PayCliOperType);
            Assert.Equal(8.00m, rt.total_amount);

            // A check that fails leaves the sale as it was: back at the pay panel the sale's own amount is paid.
            EvmetorPayInfo refused = PayInfo(0, "2000.00");
            call = Main(refused);
            main = Cashier.WaitFor<FrmMain>();
            // The refused scan followed by Escape still leaves refused.out_trade_no in today's
            // list. That gives the later check an order the server reports as not existing.
            Scan(main, "991234567890123456");
            Cashier.Until(() => Cashier.Text(main, "lblMessage").StartsWith("付款码无效"));
            Cashier.Key(main, Keys.Escape);
            call();

            payinfo = PayInfo(0, "1.00");
            call = Main(payinfo);
            main = Cashier.WaitFor<FrmMain>();
            Cashier.Key(main, Keys.F2);
            grid = (DataGridView)Cashier.Find(main, "dgvMain");
            Cashier.Until(() => Cashier.On(main, () => grid.Rows.Count) >= 3);
            Cashier.On(main, () => grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["col_out_trade_no"].Value == refused.out_trade_no).Cells[0]);
            Cashier.Key(main, Keys.F3);
            Cashier.Until(() => Cashier.Text(main, "lblChkRst") == "订单不存在");
            // After the failed check, F1 goes back to the pay panel. Scanning there pays this
            // sale's own 1.00 under its own out_trade_no, and evmetor_is_checkorder stays null.
            Cashier.Key(main, Keys.F1);
            Scan(main, WxCode);
            rt = call();

            Assert.Equal(1, rt.tradeflag);
            Assert.Equal(1.00m, rt.total_amount);
            Assert.Equal(payinfo.out_trade_no, rt.out_trade_no);
            Assert.Null(payinfo.evmetor_is_checkorder);
        }

        [Fact]
        public void EscapeOrTheClosePictureReturnsNoTrade()
        {
            Func<PayReturnToProduct> call = Main(PayInfo(0, "5.00"));
            Cashier.Key(Cashier.WaitFor<FrmMain>(), Keys.Escape);
            Assert.Equal(0, call().tradeflag);

            call = Main(PayInfo(0, "5.00"));
            // Clicking picClose ends the call the same way Escape does, with tradeflag 0.
            Cashier.Click(Cashier.WaitFor<FrmMain>(), "picClose");
            Assert.Equal(0, call().tradeflag);
        }

        [Fact]
        public void QrCodeOrderGivesItsCodeAndImage()
        {
            // A QR order (interface_type 2) opens no dialog, so Main is called directly. It is
            // given pay_way in lower case, and the generated image must exist on disk.
            EvmetorPayInfo payinfo = PayInfo(2, "66.00");
            payinfo.pay_way = "wx";

            PayReturnToProduct rt = new PayMain().Main(payinfo);

            Assert.Equal(1, rt.tradeflag);
            Assert.Equal(payinfo.out_trade_no, rt.out_trade_no);
            Assert.NotEmpty(rt.qr_code);
            Assert.True(File.Exists(rt.qr_code_img_full_name));
        }

        [Fact]
        public void OrderQueryReadsAPaidOrder()
        {
            PayReturnToProduct paid = Paid("18.80");
            EvmetorPayInfo query = PayInfo(3, "18.80");
            query.out_trade_no = paid.out_trade_no;
            query.OrgTradeTime = paid.OrgTradeTime;
            query.pay_way = "WX";

            PayReturnToProduct rt = new PayMain().Main(query);
            Assert.Equal(1, rt.tradeflag);
            Assert.Equal("TRADE_SUCCESS", rt.trade_status);
            Assert.Equal(paid.trade_no, rt.trade_no);
            Assert.Equal(18.80m, rt.total_amount);

            // A query for an unknown order returns tradeflag 0 instead of throwing.
            query.out_trade_no = "NO-SUCH-ORDER";
            Assert.Equal(0, new PayMain().Main(query).tradeflag);
        }

        [Fact]
        public void MerchantNameComesForAKnownCashierId()
        {
            // A merchant-name request needs only evmetor_pay_id. An unknown id gives tradeflag 2,
            // which is distinct from the 0 used for failed trades.
            PayReturnToProduct rt = new PayMain().Main(new EvmetorPayInfo { evmetor_pay_id = "10001", interface_type = 8 });
            Assert.Equal(1, rt.tradeflag);
            Assert.Equal("测试一店", rt.merchant_name);

            Assert.Equal(2, new PayMain().Main(new EvmetorPayInfo { evmetor_pay_id = "55555", interface_type = 8 }).tradeflag);
        }

        [Fact]
        public void GoodsDetailIsTrimmedAndTravelsWithThePay()
        {
            EvmetorPayInfo payinfo = PayInfo(0, "3.00");

            // AddGoodsDetail trims each of the four values and returns 1. For a null payinfo it
            // returns 0 instead of throwing.
            Assert.Equal(1, new PayMain().AddGoodsDetail(payinfo, " 001 ", " 可乐 ", " 2 ", " 1.50 "));
            Assert.Equal(0, new PayMain().AddGoodsDetail(null, "1", "a", "1", "1"));

            goods_detail line = payinfo.goods_detail.Single();
            Assert.Equal(new[] { "001", "可乐", "2", "1.50" }, new[] { line.goods_id, line.goods_name, line.quantity, line.price });
            Assert.Contains("\"goods_name\":\"可乐\"", JsonConvert.SerializeObject(EvmetorPayUtil.MakeModel(payinfo)));
        }

        [Fact]
        public void MissingInputIsRefusedBeforeAnyRequest()
        {
            EvmetorPayInfo payinfo = PayInfo(0, "3.00");
            // An empty flow_no is refused with a message box before any request is sent.
            // out_trade_no is left as "" and payc_ver is never filled.
            payinfo.flow_no = "";

            Func<PayReturnToProduct> call = Main(payinfo);
            Assert.Equal("flow_no 流水号不能为空", Cashier.Answer("OK"));
            PayReturnToProduct rt = call();

            Assert.Equal(0, rt.tradeflag);
            Assert.Equal("", payinfo.out_trade_no);
            Assert.Null(payinfo.payc_ver);
        }

        [Fact]
        public void PayCodePrefixGivesThePayWay()
        {
            // Prefixes 10 and 15 map to WX, and 25 and 30 map to ALI. 16, 31 and the one-digit 1
            // give an empty string. Longer codes such as 159 and 30123 are judged by their leading
            // digits.
            Assert.Equal(new[] { "WX", "WX", "", "ALI", "ALI", "", "" },
                new[] { "10", "159", "16", "25", "30123", "31", "1" }.Select(EvmetorPayUtil.MobilePayWay).ToArray());
        }

        [Fact]
        public void DownloadReplacesALongerFile()
        {
            // The listener takes a single request on fixed port 18919, so that port must be free
            // while the test runs.
            HttpListener server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:18919/");
            server.Start();
            server.BeginGetContext(r =>
            {
                HttpListenerResponse response = server.EndGetContext(r).Response;
                response.OutputStream.Write(Encoding.ASCII.GetBytes("new"), 0, 3);
                response.Close();
            }, null);
            // The target file starts out longer than the three-byte reply, so any old bytes left
            // past the new content would make the final comparison fail.
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "an older and longer file");

            MU.DownLoadFile("http://127.0.0.1:18919/file", file);
            server.Stop();

            Assert.Equal("new", File.ReadAllText(file));
            File.Delete(file);
        }

        [Fact]
        public void IniFileKeepsEachKeyInItsSection()
        {
            // Section names match regardless of case, since "a" finds A. Writing "K" overwrote "k"
            // with 4, while the same key in section B stays separate. A missing key or a missing
            // file returns the given default.
            string file = Path.GetTempFileName();
            SIIniFile.SetLocalSysParam("A", "k", "1", file);
            SIIniFile.SetLocalSysParam("B", "k", "2", file);
            SIIniFile.SetLocalSysParam("A", "other", "3", file);
            SIIniFile.SetLocalSysParam("A", "K", "4", file);

            Assert.Equal("4", SIIniFile.GetLocalSysParam("a", "k", "", file));
            Assert.Equal("2", SIIniFile.GetLocalSysParam("B", "k", "", file));
            Assert.Equal("3", SIIniFile.GetLocalSysParam("A", "other", "", file));
            Assert.Equal("none", SIIniFile.GetLocalSysParam("B", "other", "none", file));
            Assert.Equal("none", SIIniFile.GetLocalSysParam("A", "k", "none", file + ".missing"));
            File.Delete(file);
        }
    }
}

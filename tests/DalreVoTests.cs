/*
 * Drives DalreVo's FrmMain the way the cashier does, either shown as a modal dialog or through one
 * of its public methods, against the local wxpay stub at 127.0.0.1. Each test builds a fresh
 * WxPayInfo with amounts in fen and starts the form through Cashier.Start. Where a dialog is
 * shown, it works the dialog with Cashier's key, text and click helpers. It then calls the
 * returned Func to get the WxReturnToProduct. The outcomes follow the stub's rules: a barcode pay
 * up to 1000.00 is paid at once and a larger one waits, a refund may not pass what is left, and
 * only an unpaid order can be closed. Some tests also check files the form leaves behind, such as
 * the result ini and the ini that keeps an unfinished order.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DalreVo;
using Ds.Hc.HsIni;
using GalriNex;
using Xunit;

namespace Tests
{
    /// <summary>
    /// DalreVo: its FrmMain shown or called as the cashier does, against the stand-in wxpay server on 127.0.0.1.
    /// </summary>
    public class DalreVoTests
    {
        /// <summary>A loopback address where no server listens: the pay server is down.</summary>
        const string DownServer = "127.0.0.2";

        /// <summary>
        /// Amounts are in fen, so 1250 is 12.50. flow_no takes eight hex digits of a new Guid so
        /// that calls do not share one. out_trade_no is left unset here, and the tests compare it
        /// on this same object after the call.
        /// </summary>
        static WxPayInfo PayInfo(string sellWay, int totalFee)
        {
            return new WxPayInfo
            {
                sell_way = sellWay, wxpay_serverip = "127.0.0.1", appid = "wx8888888888888888", mch_id = "1900000109", sub_mch_id = "1900000110",
                key = "0123456789abcdef0123456789abcdef", softdog_id = "12345678", branch_no = "01", total_fee = totalFee,
                flow_no = Guid.NewGuid().ToString("N").Substring(0, 8),
            };
        }

        /// <summary>Creates FrmMain as the cashier does and shows it, or calls one of its public methods.</summary>
        static Func<WxReturnToProduct> Start(WxPayInfo payinfo, Action<DalreVo.FrmMain> method = null)
        {
            // The body builds rt itself and hands it to FrmMain, so whatever the form writes into
            // rt is what the returned Func gives back once the dialog closes or the method
            // returns.
            return Cashier.Start(() =>
            {
                WxReturnToProduct rt = new WxReturnToProduct();
                DalreVo.FrmMain frm = new DalreVo.FrmMain(payinfo, rt);
                if (method == null) frm.ShowDialog();
                else method(frm);
                return rt;
            });
        }

        static Form Dialog()
        {
            return Cashier.WaitFor<DalreVo.FrmMain>();
        }

        /// <summary>An order paid at once, without a dialog.</summary>
        static WxReturnToProduct Paid(int totalFee)
        {
            // sell_way A with auth_code already set, called through CreatePayOnly, pays without
            // showing the form. Every amount the tests pass stays at or under 100000 fen, so the
            // stub marks the order paid at once.
            WxPayInfo payinfo = PayInfo("A", totalFee);
            payinfo.auth_code = GalriNexTests.WxCode;
            WxReturnToProduct rt = Start(payinfo, f => f.CreatePayOnly())();
            Assert.Equal("SUCCESS", rt.result_code);
            return rt;
        }

        [Fact]
        public void PayDialogPaysTheScannedCode()
        {
            WxPayInfo payinfo = PayInfo("A", 1250);
            Func<WxReturnToProduct> call = Start(payinfo);
            Form main = Dialog();
            // The tests' screen is 3840 wide: half its free width passes 1000, and the dialog is centred on it.
            int free = Screen.PrimaryScreen.WorkingArea.Width - Cashier.On(main, () => main.Width);
            // The range of -1 to 1 allows for an odd free width: with free 2001, a Left of 1000
            // gives 2000 - 2001 = -1.
            Assert.InRange(Cashier.On(main, () => main.Left) * 2 - free, -1, 1);
            Assert.Equal("12.50", Cashier.Text(main, "txtAmt"));
            // Enter before anything is scanned must leave the dialog open with the empty-code
            // message, which the test waits for before it scans.
            Cashier.Key(main, Keys.Enter);
            Cashier.Until(() => Cashier.Text(main, "lblMessage") == "手机条码不能为空！");
            GalriNexTests.Scan(main, GalriNexTests.WxCode);
            // 1250 fen is 12.50, at most 1000.00, so the stub's micropay answers PAID at once and
            // the Func returns the filled rt.
            WxReturnToProduct rt = call();

            Assert.Equal(1, rt.wxpay_tradeflag);
            Assert.Equal(GalriNexTests.WxCode, rt.auth_code);
            Assert.Equal(payinfo.out_trade_no, rt.out_trade_no);
            Assert.NotEmpty(rt.transaction_id);
            Assert.Equal(1250, rt.total_fee);

            // A fresh PayInfo gets a new flow_no. With no server address the scan fails in the
            // form itself, and Escape then closes the dialog with tradeflag 0.
            payinfo = PayInfo("A", 1250);
            payinfo.wxpay_serverip = "";
            call = Start(payinfo);
            main = Dialog();
            GalriNexTests.Scan(main, GalriNexTests.WxCode);
            Cashier.Until(() => Cashier.Text(main, "lblMessage") == "服务地址未设置，微信付款失败！");
            Cashier.Key(main, Keys.Escape);
            Assert.Equal(0, call().wxpay_tradeflag);
        }

        [Fact]
        public void WaitingPayIsQueriedAndOfferedAgainAfterCancel()
        {
            // This is a static setting, so it stays at 0 for any test that runs after this one in
            // the same process.
            AliV2CR.GParam.CancelButtonEnableTrigger = 0;
            // 150000 fen is 1500.00, over the stub's 1000.00. micropay therefore answers
            // USERPAYING, and the FrmWaitWx window appears instead of a result.
            WxPayInfo payinfo = PayInfo("A", 150000);
            Func<WxReturnToProduct> call = Start(payinfo);
            GalriNexTests.Scan(Dialog(), GalriNexTests.WxCode);
            Cashier.Click(Cashier.WaitFor<FrmWaitWx>(), "btnCancel");
            Assert.Equal(0, call().wxpay_tradeflag);
            // After the cancel, the unfinished out_trade_no stays in the last-query ini, under the
            // section that DalreVo.GParam names.
            Assert.Equal(payinfo.out_trade_no, SIIniFile.GetLocalSysParam(DalreVo.GParam.IniSectionName, "out_trade_no", "", DalreVo.GParam.LastQueryOrderIniFname));

            WxPayInfo again = PayInfo("A", 150000);
            // This uses the same flow_no as the cancelled pay. The question shown names the
            // earlier out_trade_no, and Yes settles that order rather than a new one, as the
            // asserts on out_trade_no and total_fee show.
            again.flow_no = payinfo.flow_no;
            call = Start(again);
            Assert.Contains(payinfo.out_trade_no, Cashier.Answer("Yes"));
            WxReturnToProduct rt = call();

            Assert.Equal(1, rt.wxpay_tradeflag);
            Assert.Equal(payinfo.out_trade_no, rt.out_trade_no);
            Assert.Equal(150000, rt.total_fee);
            // Once the order is settled, the ini that kept it no longer exists.
            Assert.False(File.Exists(DalreVo.GParam.LastQueryOrderIniFname));
        }

        [Fact]
        public void RefundStartsByItself()
        {
            // 3000 fen paid and 1000 refunded leaves 2000 fen refundable in the stub's book.
            WxReturnToProduct paid = Paid(3000);
            WxPayInfo refund = PayInfo("B", 3000);
            refund.out_trade_no = paid.out_trade_no;
            refund.refund_fee = 1000;

            // With sell_way B and refund_fee set, the form goes ahead by itself, so no key is
            // pressed before the Func is called.
            WxReturnToProduct rt = Start(refund)();
            Assert.Equal(1, rt.wxpay_tradeflag);
            Assert.Equal(refund.out_refund_no, rt.out_refund_no);
            Assert.NotEmpty(rt.refund_id);

            // 2500 fen passes the 2000 left, so the stub refuses with its amount message, shown in
            // a box answered with OK. The stub checks the amount before the refund number, so this
            // text holds even if out_refund_no repeats.
            refund.refund_fee = 2500;
            Func<WxReturnToProduct> call = Start(refund);
            Assert.Contains("退款金额超过可退金额", Cashier.Answer("OK"));
            Assert.Equal(0, call().wxpay_tradeflag);

            // A zero refund_fee is refused in the dialog itself with its own message, and Escape
            // ends the dialog with tradeflag 0.
            refund.refund_fee = 0;
            call = Start(refund);
            Form main = Dialog();
            Cashier.Until(() => Cashier.Text(main, "lblMessage") == "退货微信付款金额不能大于等于0");
            Cashier.Key(main, Keys.Escape);
            Assert.Equal(0, call().wxpay_tradeflag);
        }

        [Fact]
        public void ManualCheckByEitherNumber()
        {
            WxReturnToProduct paid = Paid(880);
            WxPayInfo payinfo = PayInfo("A", 100);
            // EnableQueryOrderBtn lets F2 open pnlQueryOrder. Enter with both number boxes empty
            // keeps the panel open with a message.
            payinfo.EnableQueryOrderBtn = 1;
            Func<WxReturnToProduct> call = Start(payinfo);
            Form main = Dialog();
            Cashier.Key(main, Keys.F2);
            Cashier.Until(() => Cashier.On(main, () => Cashier.Find(main, "pnlQueryOrder").Visible));
            Cashier.Key(main, Keys.Enter);
            Cashier.Until(() => Cashier.Text(main, "lblMessage") == "商户单号或交易单号不能为空！仅用输入其中一个即可");
            // By merchant number, the stub finds the order directly in its dictionary.
            Cashier.Type(main, "txtOutTradeNo", paid.out_trade_no);
            Cashier.Key(main, Keys.Enter);
            WxReturnToProduct rt = call();
            Assert.Equal(1, rt.wxpay_tradeflag);
            Assert.Equal(PayClientOperType.QueryOrder, rt.PayClientOperType);
            Assert.Equal(paid.transaction_id, rt.transaction_id);

            payinfo = PayInfo("A", 100);
            payinfo.EnableQueryOrderBtn = 1;
            call = Start(payinfo);
            main = Dialog();
            Cashier.Key(main, Keys.F2);
            // By transaction_id alone, the stub's Find falls back to matching TradeNo over all
            // orders. total_fee then comes from the found order, 880, and not from the 100 in this
            // PayInfo.
            Cashier.Type(main, "txtTradeNo", paid.transaction_id);
            Cashier.Key(main, Keys.Enter);
            rt = call();
            Assert.Equal(1, rt.wxpay_tradeflag);
            Assert.Equal(paid.transaction_id, rt.transaction_id);
            Assert.Equal(880, rt.total_fee);
        }

        [Fact]
        public void NetworkCheckBeforePay()
        {
            WxPayInfo payinfo = PayInfo("A", 100);
            // With TestBeforePay the form checks the network before it pays. Against the running
            // stub the check passes and the pay goes on.
            payinfo.TestBeforePay = 1;
            Func<WxReturnToProduct> call = Start(payinfo);
            GalriNexTests.Scan(Dialog(), GalriNexTests.WxCode);
            Assert.Equal(1, call().wxpay_tradeflag);

            payinfo = PayInfo("A", 100);
            payinfo.TestBeforePay = 1;
            payinfo.wxpay_serverip = DownServer;
            call = Start(payinfo);
            Assert.Equal("网络检查未通过！", Cashier.Answer("OK"));
            Assert.Equal(0, call().wxpay_tradeflag);
        }

        [Fact]
        public void ScanPayMakesTheQrCode()
        {
            WxPayInfo payinfo = PayInfo("A", 990);
            payinfo.interface_type = 2;

            WxReturnToProduct rt = Start(payinfo, f => f.ScanBarCodePay())();

            Assert.Equal(1, rt.wxpay_tradeflag);
            Assert.StartsWith("weixin://", rt.code_url);
            Assert.True(File.Exists(rt.qr_code_img_full_name));
            Assert.Equal(payinfo.out_trade_no, rt.out_trade_no);
        }

        [Fact]
        public void CreatePayOnlyWritesTheResultIni()
        {
            string ini = DalreVo.GParam.ResultIniFullName;
            // The ini is deleted first so that everything read afterwards comes from this call
            // alone.
            File.Delete(ini);
            WxReturnToProduct rt = Paid(500);
            Assert.Equal("SUCCESS", SIIniFile.GetLocalSysParam("Wxpay", "return_code", "", ini));
            Assert.Equal("SUCCESS", SIIniFile.GetLocalSysParam("Wxpay", "result_code", "", ini));
            // Reading the first bytes as ASCII and finding the section header there rules out
            // anything written ahead of it, such as a byte order mark.
            Assert.StartsWith("[Wxpay]", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(ini)));
            Assert.NotEmpty(rt.transaction_id);

            File.Delete(ini);
            WxPayInfo payinfo = PayInfo("A", 500);
            // The prefix 99 lies outside both 10-15 and 25-30, so the stub's PayWay gives no way
            // and micropay answers AUTH_CODE_INVALID.
            payinfo.auth_code = "991234567890123456";
            Start(payinfo, f => f.CreatePayOnly())();
            Assert.Equal("FAIL", SIIniFile.GetLocalSysParam("Wxpay", "result_code", "", ini));
            Assert.Equal("AUTH_CODE_INVALID", SIIniFile.GetLocalSysParam("Wxpay", "err_code", "", ini));

            File.Delete(ini);
            // No server answers at DownServer, so no stub reply exists to copy. The form still
            // puts error into err_code in both rt and the ini.
            payinfo.wxpay_serverip = DownServer;
            Assert.Equal("error", Start(payinfo, f => f.CreatePayOnly())().err_code);
            Assert.Equal("error", SIIniFile.GetLocalSysParam("Wxpay", "err_code", "", ini));
        }

        [Fact]
        public void CancelCloseAndRefundWithoutDialog()
        {
            // Each close method gets its own new QR order, and the same qr object is passed to
            // both calls, so the second call carries what the first left in it. The close must
            // come within the stub's wait, because a QR order counts as PAID once PaidAt passes.
            foreach (Action<DalreVo.FrmMain> method in new Action<DalreVo.FrmMain>[] { f => f.TransCancel(), f => f.TransClose() })
            {
                WxPayInfo qr = PayInfo("A", 200);
                qr.interface_type = 2;
                Start(qr, f => f.ScanBarCodePay())();
                Assert.Equal(1, Start(qr, method)().wxpay_tradeflag);
            }
            // 2000 fen is paid at once, so closing it is refused with ORDERPAID and tradeflag 0.
            WxReturnToProduct paid = Paid(2000);
            WxPayInfo payinfo = PayInfo("A", 2000);
            payinfo.out_trade_no = paid.out_trade_no;
            WxReturnToProduct closed = Start(payinfo, f => f.TransClose())();
            Assert.Equal(0, closed.wxpay_tradeflag);
            Assert.Equal("ORDERPAID", closed.err_code);

            // Refunding 800 of 2000 fen leaves 1200, so the next request for 1500 gets
            // REFUND_FAIL.
            payinfo.refund_fee = 800;
            WxReturnToProduct refunded = Start(payinfo, f => f.RefundNoUI())();
            Assert.Equal(1, refunded.wxpay_tradeflag);
            Assert.Equal(payinfo.out_refund_no, refunded.out_refund_no);
            Assert.Equal(paid.transaction_id, refunded.transaction_id);

            payinfo.refund_fee = 1500;
            refunded = Start(payinfo, f => f.RefundNoUI())();
            Assert.Equal(0, refunded.wxpay_tradeflag);
            Assert.Equal("REFUND_FAIL", refunded.err_code);
        }
    }
}

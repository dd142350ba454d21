/*
 * Calls DorteLor's PayMain.Main with an EvmetorPayInfo for each interface_type covered, with the
 * local sisspay stub answering, and checks the PayReturnToProduct. PayInfo fills the merchant
 * fields on top of GalriNexTests.PayInfo and sets is_web to 1, under which refusals come back in
 * msg. With is_web 0 they are instead answered as message boxes through Cashier.Answer. Several
 * tests first make an order with Paid or a QR interface, then pass its out_trade_no to a refund,
 * query, cancel or close call. The stub's in-memory order book is what ties these calls together.
 * Amounts here are decimal strings such as 10.00, unlike the fen of DalreVo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvmeTorPay;
using GalriNex;
using Newtonsoft.Json;
using Xunit;

namespace Tests
{
    /// <summary>
    /// DorteLor through its PayMain.Main, against the stand-in payment server on 127.0.0.1.
    /// </summary>
    public class DorteLorTests
    {
        /// <summary>
        /// is_web 1 makes the control report refusals in msg rather than in a message box, and most
        /// tests below rely on that. The merchant fields get non-empty values, since
        /// WebCallsGetEveryRefusalInMsg shows an empty SwfitpassMchNo is refused.
        /// </summary>
        static EvmetorPayInfo PayInfo(int interfaceType, string amount)
        {
            EvmetorPayInfo payinfo = GalriNexTests.PayInfo(interfaceType, amount);
            payinfo.SwfitpassMchNo = "755437000006";
            payinfo.mch_pri_key = "MIIEvQ-merchant-private";
            payinfo.plat_pub_key = "MIIBIj-platform-public";
            payinfo.is_web = 1;
            return payinfo;
        }

        static PayReturnToProduct Main(EvmetorPayInfo payinfo)
        {
            // The Func is called at once, which suits calls expected to end without any window to
            // answer.
            return Cashier.Start(() => new DorteLor.PayMain().Main(payinfo))();
        }

        static List<history_order> TodaysHistory()
        {
            // The file name takes today's date at the moment it is read, so a test that crosses
            // midnight looks in the next day's file.
            string file = Path.Combine(Path.GetDirectoryName(typeof(PayMain).Assembly.Location), "EvmetorPayHistoryOrder",
                "EvmetorPayHistoryOrder_" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt");
            return JsonConvert.DeserializeObject<List<history_order>>(File.ReadAllText(file));
        }

        /// <summary>A barcode pay without a dialog, paid at once.</summary>
        static EvmetorPayInfo Paid(string amount)
        {
            // interface_type 6 is the barcode pay without a dialog. The amounts used stay under
            // 1000.00, so the stub pays at once.
            EvmetorPayInfo payinfo = PayInfo(6, amount);
            payinfo.auth_code = GalriNexTests.WxCode;
            Assert.Equal("SUCCESS", Main(payinfo).code);
            return payinfo;
        }

        /// <summary>A refund of part of a paid order, by the interface given.</summary>
        static EvmetorPayInfo RefundOf(EvmetorPayInfo paid, int interfaceType, string amount)
        {
            // This builds a new PayInfo of the interface given and points it at the paid order by
            // out_trade_no. pay_way is WX to match the WxCode that Paid used.
            EvmetorPayInfo refund = PayInfo(interfaceType, paid.total_amount);
            refund.out_trade_no = paid.out_trade_no;
            refund.OrgTradeTime = "2026-01-01 10:00:00";
            refund.pay_way = "WX";
            refund.refund_amount = amount;
            return refund;
        }

        [Fact]
        public void BarcodePayDialogNeedsTheLibDll()
        {
            // interface 0 asks for the barcode dialog, which the control will not start here
            // without the Lib DLL. Under is_web 1 the refusal comes back in msg.
            EvmetorPayInfo payinfo = PayInfo(0, "10.00");
            PayReturnToProduct rt = Main(payinfo);
            Assert.Equal(0, rt.tradeflag);
            Assert.Equal("不存在Lib DLL文件！", rt.msg);

            // With is_web 0 the same refusal is shown in a message box instead, answered with OK.
            payinfo.is_web = 0;
            Func<PayReturnToProduct> call = Cashier.Start(() => new DorteLor.PayMain().Main(payinfo));
            Assert.Equal("不存在Lib DLL文件！", Cashier.Answer("OK"));
            Assert.Equal(0, call().tradeflag);
        }

        [Fact]
        public void RefundRunsInTheDialogOfGalriNex()
        {
            EvmetorPayInfo paid = Paid("40.00");

            // Interface 1 refunds 15.00 of the 40.00. The stub allows this, since 25.00 stays
            // refundable.
            PayReturnToProduct rt = Main(RefundOf(paid, 1, "15.00"));

            Assert.Equal(1, rt.tradeflag);
            Assert.Equal(paid.out_trade_no, rt.out_trade_no);
        }

        [Fact]
        public void QrOrdersGiveTheirCodeImageAndHistory()
        {
            EvmetorPayInfo precreate = PayInfo(2, "9.90");
            precreate.pay_way = "ALI";
            precreate.is_web = 0;
            EvmetorPayInfo qr = PayInfo(10, "9.90");
            qr.is_web = 0;
            // cust_out_trade_no is 1 and out_trade_no is one the caller made up. The last assert
            // checks that it still starts with CUST after the call.
            qr.cust_out_trade_no = "1";
            qr.out_trade_no = "CUST" + Guid.NewGuid().ToString("N").Substring(0, 12);

            foreach (EvmetorPayInfo payinfo in new[] { precreate, qr })
            {
                PayReturnToProduct rt = Main(payinfo);
                Assert.Equal(1, rt.tradeflag);
                Assert.Equal(payinfo.out_trade_no, rt.out_trade_no);
                Assert.NotEmpty(rt.qr_code);
                Assert.True(File.Exists(rt.qr_code_img_full_name));
                // Each QR order is also written to today's history file under its out_trade_no.
                Assert.Contains(TodaysHistory(), h => h.out_trade_no == payinfo.out_trade_no);
            }
            Assert.StartsWith("CUST", qr.out_trade_no);
        }

        [Fact]
        public void OrderQueryReadsAPaidOrderAndWritesBackItsTradeNo()
        {
            // This pays 21.00 through the dialog with the Ali code, so the query below finds an
            // order already PAID.
            Func<PayReturnToProduct> call = Cashier.Start(() => new PayMain().Main(GalriNexTests.PayInfo(0, "21.00")));
            GalriNexTests.Scan(Cashier.WaitFor<FrmMain>(), GalriNexTests.AliCode);
            PayReturnToProduct paid = call();
            EvmetorPayInfo query = PayInfo(3, "21.00");
            query.out_trade_no = paid.out_trade_no;
            query.OrgTradeTime = paid.OrgTradeTime;
            query.pay_way = "ALI";
            query.is_web = 0;

            // The stub's tradequery maps PAID to TRADE_SUCCESS and echoes pay_way, amount and
            // trade_no from its book.
            PayReturnToProduct rt = Main(query);

            Assert.Equal(1, rt.tradeflag);
            Assert.Equal("TRADE_SUCCESS", rt.trade_status);
            Assert.Equal(paid.trade_no, rt.trade_no);
            Assert.Equal(21.00m, rt.total_amount);
            Assert.Equal("ALI", rt.mobile_pay_way);
            Assert.Equal(paid.OrgTradeTime, rt.OrgTradeTime);
            // The query also fills in trade_no on the order's line in the history file.
            Assert.Equal(paid.trade_no, TodaysHistory().Single(h => h.out_trade_no == paid.out_trade_no).trade_no);

            EvmetorPayInfo neither = PayInfo(3, "21.00");
            neither.OrgTradeTime = paid.OrgTradeTime;
            neither.pay_way = "ALI";
            // The stub never sends this text, so the refusal comes from the control.
            Assert.Equal("out_trade_no和trade_no不能同时为空！", Main(neither).msg);
        }

        [Fact]
        public void BarcodePayWithoutDialog()
        {
            EvmetorPayInfo payinfo = PayInfo(6, "7.70");
            // The stub reads ALI from the code's first two digits, and mobile_pay_way carries that
            // back.
            payinfo.auth_code = GalriNexTests.AliCode;

            PayReturnToProduct rt = Main(payinfo);

            Assert.Equal("SUCCESS", rt.code);
            Assert.NotEmpty(rt.trade_no);
            Assert.Equal("ALI", rt.mobile_pay_way);
            Assert.Equal(7.70m, rt.total_amount);
            Assert.Equal(payinfo.out_trade_no, rt.out_trade_no);

            payinfo.auth_code = "";
            // For an empty code the stub would answer with its invalid-code text, so this refusal
            // is the control's.
            Assert.Equal("auth_code不能为空！", Main(payinfo).msg);
        }

        [Fact]
        public void CancelAndCloseAnUnpaidOrder()
        {
            // 5 and 9 are the two closing calls. Each gets a fresh unpaid QR order of interface
            // 10, which the stub's Close accepts as long as the order is not PAID.
            foreach (int interfaceType in new[] { 5, 9 })
            {
                EvmetorPayInfo qr = PayInfo(10, "3.00");
                Assert.Equal(1, Main(qr).tradeflag);
                EvmetorPayInfo close = PayInfo(interfaceType, "3.00");
                close.out_trade_no = qr.out_trade_no;
                Assert.Equal(1, Main(close).tradeflag);

                close.out_trade_no = "";
                Assert.Equal("out_trade_no不能为空！", Main(close).msg);
            }
            EvmetorPayInfo paid = Paid("3.00");
            EvmetorPayInfo late = PayInfo(5, "3.00");
            late.out_trade_no = paid.out_trade_no;
            // A paid order cannot be closed: the stub answers FAIL with its paid-order message,
            // and tradeflag is 0.
            PayReturnToProduct rt = Main(late);
            Assert.Equal(0, rt.tradeflag);
            Assert.Equal("FAIL", rt.code);
        }

        [Fact]
        public void RefundWithoutDialogThenItsQuery()
        {
            EvmetorPayInfo paid = Paid("50.00");
            // Interface 11 refunds 20.00 of 50.00 without a dialog.
            EvmetorPayInfo refund = RefundOf(paid, 11, "20.00");

            PayReturnToProduct refunded = Main(refund);
            Assert.Equal(1, refunded.tradeflag);
            Assert.Equal(paid.out_trade_no, refunded.out_trade_no);
            Assert.NotEmpty(refunded.trade_no);

            // Interface 13 queries that refund through the same object. The stub looks the refund
            // up by out_request_no before any order lookup and answers the refund's own number as
            // trade_no. That is why the result equals refunded.trade_no rather than the order's
            // number.
            refund.interface_type = 13;
            PayReturnToProduct rt = Main(refund);
            Assert.Equal("SUCCESS", rt.code);
            Assert.Equal(refunded.trade_no, rt.trade_no);
            Assert.Equal(paid.out_trade_no, rt.out_trade_no);
        }

        [Fact]
        public void OfficialAccountPayAnswersItsPayInfo()
        {
            EvmetorPayInfo payinfo = PayInfo(12, "12.00");
            payinfo.appid = "wx8888888888888888";

            // The stub builds wft_pay_info as JSON, with appId taken from the request and a
            // package naming prepay_id with the trade number. That puts both into the string.
            PayReturnToProduct rt = Main(payinfo);

            Assert.Equal("SUCCESS", rt.code);
            Assert.Equal(payinfo.out_trade_no, rt.out_trade_no);
            Assert.Contains("wx8888888888888888", rt.wft_pay_info);
            Assert.Contains(rt.trade_no, rt.wft_pay_info);
        }

        [Fact]
        public void MerchantNameAndDeviceConfig()
        {
            // Interface 8 asks for the merchant of evmetor_pay_id 10002. The stub takes the id
            // from the last field of request_data and copies that entry of its merchant list.
            PayReturnToProduct rt = Main(new EvmetorPayInfo { evmetor_pay_id = "10002", interface_type = 8, SwfitpassMchNo = "1", mch_pri_key = "k", plat_pub_key = "p" });
            Assert.Equal(1, rt.tradeflag);
            Assert.Equal("测试二店", rt.merchant_name);
            Assert.Equal("IPS", rt.evmetor_pay_channel);

            // Interface 14 with only path set: the stub lists each configured item as key=value in
            // its message, so msg holds the path.
            EvmetorPayInfo config = PayInfo(14, "");
            config.path = "https://shop.example/pay/";
            rt = Main(config);
            Assert.Equal("SUCCESS", rt.code);
            Assert.Contains(config.path, rt.msg);

            config.appid = "wx8888888888888888";
            // The stub would accept path and appid together, so this refusal comes from the
            // control.
            Assert.Equal("path和appid不能同时请求！", Main(config).msg);
        }

        [Fact]
        public void WebCallsGetEveryRefusalInMsg()
        {
            EvmetorPayInfo payinfo = PayInfo(6, "");
            payinfo.auth_code = GalriNexTests.WxCode;
            // The control decrypts total_amount_enc and writes the plain value back into
            // total_amount, as the next asserts show.
            payinfo.total_amount_enc = Example.Program.EncryptAmount("23.45");
            PayReturnToProduct rt = Main(payinfo);
            Assert.Equal("SUCCESS", rt.code);
            Assert.Equal("23.45", payinfo.total_amount);
            Assert.Equal(23.45m, rt.total_amount);

            payinfo.total_amount_enc = "bm90IGVuY3J5cHRlZA==";
            Assert.Equal("金额_enc处理错误！", Main(payinfo).msg);

            // Each refusal below arrives in msg because is_web stays 1.
            payinfo = PayInfo(6, "1.00");
            payinfo.SwfitpassMchNo = "";
            Assert.Equal("SwfitpassMchNo不能为空！", Main(payinfo).msg);
            payinfo = PayInfo(2, "1.00");
            payinfo.pay_way = "CARD";
            Assert.Equal("pay_way值必须为WX或ALI！", Main(payinfo).msg);
        }

        [Fact]
        public void GoodsDetailIsTrimmed()
        {
            EvmetorPayInfo payinfo = PayInfo(6, "1.00");

            // AddGoodsDetail returns 1 here and appends a single goods_detail line with every
            // field trimmed.
            Assert.Equal(1, new DorteLor.PayMain().AddGoodsDetail(payinfo, " 9 ", " 面包 ", " 1 ", " 6.00 "));

            goods_detail line = payinfo.goods_detail.Single();
            Assert.Equal(new[] { "9", "面包", "1", "6.00" }, new[] { line.goods_id, line.goods_name, line.quantity, line.price });
        }
    }
}

/*
 * Runs a payment, refund or order query against the pay service over HTTP on FrmWait's background
 * thread, posting copyPay as JSON and reading an EvmetorPayRetInfo. Ended turns each reply into a
 * final success or failure, or keeps polling while the buyer has not paid. End records
 * trade_status and LabelReturnMsg and removes the pending-order INI. Successful results are
 * written into the shared RT object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AliV2CR;
using Ds.Hc.HsIni;
using EvmeTorPay;
using EvmetorWxpayWCF;
using Newtonsoft.Json;

namespace GalriNex
{
    /// <summary>
    /// 支付、退款、查询的等待窗体。支付在等待用户付款时每隔几秒查询一次，直到有结果；
    /// 未完成的支付记在 GParam.EvmetorPayLastQueryOrderIniFname 中，结束时删除。
    /// </summary>
    public class FrmWaitEvmetor : FrmWait
    {
        readonly EvmetorPayInfo payinfo;
        readonly EvmetorPayInfo copyPay;
        readonly MyTradeType tradeType;
        readonly PayReturnToProduct RT;

        public MyTradeStatus trade_status = MyTradeStatus.waiting;

        public FrmWaitEvmetor(EvmetorPayInfo payinfo, EvmetorPayInfo copyPay, MyTradeType tradeType, PayReturnToProduct rt)
        {
            this.payinfo = payinfo;
            this.copyPay = copyPay;
            this.tradeType = tradeType;
            RT = rt;
        }

        protected override void DoTrade()
        {
            // A refund gets exactly one request, and any SUCCESS reply ends it.
            if (tradeType == MyTradeType.refund)
            {
                ShowMsg("正在退款，商户退款单号：" + payinfo.out_request_no);
                Ended(Post("traderefund"));
                return;
            }
            if (tradeType == MyTradeType.pay)
            {
                // The pending order is saved before the first request so it can be looked up if
                // the payment is interrupted; End deletes it.
                SIIniFile.SetLocalSysParam(GParam.IniSectionName, "out_trade_no", payinfo.out_trade_no, GParam.EvmetorPayLastQueryOrderIniFname);
                SIIniFile.SetLocalSysParam(GParam.IniSectionName, "flow_no", payinfo.flow_no, GParam.EvmetorPayLastQueryOrderIniFname);
                SIIniFile.SetLocalSysParam(GParam.IniSectionName, "total_amount", payinfo.total_amount, GParam.EvmetorPayLastQueryOrderIniFname);
                SIIniFile.SetLocalSysParam(GParam.IniSectionName, "pay_way", payinfo.pay_way, GParam.EvmetorPayLastQueryOrderIniFname);
                SIIniFile.SetLocalSysParam(GParam.IniSectionName, "OrgTradeTime", payinfo.OrgTradeTime, GParam.EvmetorPayLastQueryOrderIniFname);
                WriteLastOrderTxt(payinfo);
                ShowMsg("正在支付，商户单号：" + payinfo.out_trade_no);
                // A final tradepay reply, or a cancel during the first pause, ends here;
                // WAIT_BUYER_PAY continues to the query loop.
                if (Ended(Post("tradepay")) || !Wait(QuerySeconds))
                {
                    return;
                }
            }
            // Payments still waiting, and every other trade type such as a query, poll tradequery
            // here.
            QueryUntilEnd(() => Ended(Post("tradequery")), () => "订单尚未支付成功，请稍后再核销。");
        }

        EvmetorPayRetInfo Post(string action)
        {
            // The host comes from payinfo.server_ip and the port from GParam._evmetorPayPort; only
            // copyPay is sent.
            string reqUrl = "http://" + payinfo.server_ip + ":" + GParam._evmetorPayPort + "/sisspay/" + action;
            string ret = MU.HttpReq(reqUrl, JsonConvert.SerializeObject(copyPay));
            GLog.WLog(action + "结束：" + ret);
            // An empty response deserializes to null, which Ended treats as a failure.
            return JsonConvert.DeserializeObject<EvmetorPayRetInfo>(ret);
        }

        /// <summary>
        /// 判断支付服务的返回：成功或失败时结束并返回 true，等待用户付款时返回 false
        /// </summary>
        bool Ended(EvmetorPayRetInfo ret)
        {
            // code is compared upper-cased, so "success" passes; a null reply or null code fails
            // with the service's msg or a fixed text.
            if (ret == null || ret.code == null || ret.code.ToUpper() != EvmetorPayReturnCode.SUCCESS.ToString())
            {
                return End(MyTradeStatus.fail, ret == null ? "支付服务无返回" : ret.msg);
            }
            string status = (ret.trade_status ?? "").Trim().ToUpper();
            // For refunds, any SUCCESS code counts as success whatever trade_status says;
            // RT.total_amount is 0 when the amount cannot be parsed.
            if (tradeType == MyTradeType.refund || status == EvmetorPayTradeStatus.TRADE_SUCCESS.ToString())
            {
                RT.trade_no = ret.trade_no;
                RT.total_amount = SIString.TryDec(ret.total_amount);
                RT.trade_status = status;
                return End(MyTradeStatus.success, "");
            }
            if (status == EvmetorPayTradeStatus.WAIT_BUYER_PAY.ToString())
            {
                ShowMsg("等待用户付款，商户单号：" + payinfo.out_trade_no);
                return false;
            }
            // Any other status, for example TRADE_CLOSED, ends as a failure with LabelReturnMsg
            // "交易状态：TRADE_CLOSED" followed by msg.
            return End(MyTradeStatus.fail, "交易状态：" + status + " " + ret.msg);
        }

        bool End(MyTradeStatus status, string msg)
        {
            trade_status = status;
            LabelReturnMsg = msg ?? "";
            // File.Delete does nothing if the file is already gone, so ending more than once does
            // not throw here.
            if (tradeType == MyTradeType.pay || GParam.isLastOrderQuery)
            {
                File.Delete(GParam.EvmetorPayLastQueryOrderIniFname);
            }
            return true;
        }

        /// <summary>
        /// 把这笔订单加到当日历史订单文件，手工核销时列出
        /// </summary>
        public static void WriteLastOrderTxt(EvmetorPayInfo payinfo)
        {
            List<history_order> lst = EvmetorPayUtil.ReadHistory();
            // Each call appends a row without checking for an existing row with the same
            // out_trade_no.
            lst.Add(new history_order { out_trade_no = payinfo.out_trade_no, total_amount = payinfo.total_amount, order_time = DateTime.Now, pay_way = payinfo.pay_way });
            EvmetorPayUtil.WriteHistory(lst);
        }
    }
}

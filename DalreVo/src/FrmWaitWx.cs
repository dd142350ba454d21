/*
 * Runs a WeChat Pay payment, refund, order query or reachability check against the pay service on
 * the background thread that FrmWait starts. Each request posts the serialized copyPay as JSON and
 * reads a WxPayReturnInfo reply. For a payment, the order number, flow number and amount are first
 * written to the pending-order INI and then micropay is posted. While the reply says USERPAYING,
 * the order is re-queried every QuerySeconds until Ended reports a final state. Results come back
 * through trade_status, refund_status, NetTestRst, LabelReturnMsg and the RT object passed in.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using AliV2CR;
using Ds.Hc.HsIni;
using GalriNex;
using Newtonsoft.Json;

namespace DalreVo
{
    /// <summary>
    /// 微信支付、退款、查询与网络检查的等待窗体。用户支付中（USERPAYING）的支付每隔几秒查询一次，直到有结果；
    /// 未完成的支付记在 GParam.LastQueryOrderIniFname 中，结束时删除。
    /// </summary>
    public class FrmWaitWx : FrmWait
    {
        readonly WxPayInfo payinfo;
        /// <summary>
        /// Only this object is serialized into requests; payinfo supplies the server address and
        /// the numbers shown to the cashier.
        /// </summary>
        readonly WxPayInfo copyPay;
        readonly MyTradeType tradeType;
        readonly WxReturnToProduct RT;

        /// <summary>
        /// Set by Ended; it stays NOTPAY for refunds and network checks.
        /// </summary>
        public wxpay_trade_state trade_status = wxpay_trade_state.NOTPAY;
        public wxpay_refund_state refund_status = wxpay_refund_state.PROCESSING;

        /// <summary>
        /// 网络检查的结果：支付服务有应答
        /// </summary>
        public bool NetTestRst;

        public FrmWaitWx(WxPayInfo payinfo, WxPayInfo copyPay, MyTradeType tradeType, WxReturnToProduct rt)
        {
            this.payinfo = payinfo;
            this.copyPay = copyPay;
            this.tradeType = tradeType;
            RT = rt;
        }

        /// <summary>
        /// 付款码支付，返回支付服务的应答
        /// </summary>
        public string CreateTrans()
        {
            return Post("micropay");
        }

        /// <summary>
        /// 查询订单
        /// </summary>
        public WxPayReturnInfo QueryCore()
        {
            return JsonConvert.DeserializeObject<WxPayReturnInfo>(Post("orderquery"));
        }

        protected override void DoTrade()
        {
            switch (tradeType)
            {
                case MyTradeType.testbeforepay:
                    ShowMsg("正在检查网络……");
                    try
                    {
                        // The reply is ignored, so any answer sets NetTestRst. A WebException
                        // leaves it false and keeps its message, while other exceptions reach
                        // FrmWait's handler.
                        Post("orderquery");
                        NetTestRst = true;
                    }
                    catch (WebException ex)
                    {
                        LabelReturnMsg = ex.Message;
                    }
                    return;
                case MyTradeType.refund:
                    ShowMsg("正在退款，商户退款单号：" + payinfo.out_refund_no);
                    WxPayReturnInfo ret = JsonConvert.DeserializeObject<WxPayReturnInfo>(Post("refund"));
                    if (IsSuccess(ret.return_code) && IsSuccess(ret.result_code))
                    {
                        // A success reply without refund_status counts as SUCCESS. Otherwise the
                        // text is parsed case-insensitively, so "processing" gives PROCESSING, and
                        // an unknown value throws into FrmWait's handler.
                        refund_status = string.IsNullOrEmpty(ret.refund_status) ? wxpay_refund_state.SUCCESS : (wxpay_refund_state)Enum.Parse(typeof(wxpay_refund_state), ret.refund_status, true);
                        RT.refund_id = ret.refund_id;
                        RT.transaction_id = ret.transaction_id;
                    }
                    else
                    {
                        LabelReturnMsg = "退款失败：" + Reason(ret);
                    }
                    return;
                case MyTradeType.pay:
                    // Recorded before posting so an interrupted payment can still be queried
                    // later; Ended deletes the file once the payment has a final state.
                    SIIniFile.SetLocalSysParam(GParam.IniSectionName, "out_trade_no", payinfo.out_trade_no, GParam.LastQueryOrderIniFname);
                    SIIniFile.SetLocalSysParam(GParam.IniSectionName, "flow_no", payinfo.flow_no, GParam.LastQueryOrderIniFname);
                    SIIniFile.SetLocalSysParam(GParam.IniSectionName, "total_fee", payinfo.total_fee.ToString(), GParam.LastQueryOrderIniFname);
                    ShowMsg("正在支付，商户单号：" + payinfo.out_trade_no);
                    // Stops when micropay already settles the payment or when the cashier cancels
                    // during the first pause; only a USERPAYING reply goes on to the query loop.
                    if (Ended(JsonConvert.DeserializeObject<WxPayReturnInfo>(CreateTrans())) || !Wait(QuerySeconds))
                    {
                        return;
                    }
                    break;
            }
            // Reached by payments still in USERPAYING, and directly by every trade type not
            // handled above, such as a plain query.
            QueryUntilEnd(() => Ended(QueryCore()), () => "订单尚未支付成功：" + trade_status);
        }

        string Post(string action)
        {
            WebClient wc = new WebClient();
            wc.Headers["Content-Type"] = "application/json";
            wc.Encoding = Encoding.UTF8;
            // The service is always on port 18916 at payinfo.wxpay_serverip; network errors
            // propagate to the caller.
            string rst = wc.UploadString("http://" + payinfo.wxpay_serverip + ":18916/wxpay/" + action, "POST", JsonConvert.SerializeObject(copyPay));
            GLog.WLog(action + "结束：" + rst);
            return rst;
        }

        static bool IsSuccess(string code)
        {
            // Case and surrounding spaces are ignored, so " success " passes; null or empty fails.
            return !string.IsNullOrEmpty(code) && code.Trim().ToUpper() == "SUCCESS";
        }

        static string Reason(WxPayReturnInfo ret)
        {
            // When communication succeeded, the business error code and description are shown;
            // otherwise the communication message return_msg is shown.
            return IsSuccess(ret.return_code) ? ret.err_code + " " + ret.err_code_des : ret.return_msg;
        }

        /// <summary>
        /// 判断支付或查询的应答：支付成功或失败时结束并返回 true，用户支付中时返回 false
        /// </summary>
        bool Ended(WxPayReturnInfo ret)
        {
            if (IsSuccess(ret.return_code) && (IsSuccess(ret.result_code) || ret.err_code == "USERPAYING"))
            {
                // A micropay success carries no trade_state and so means SUCCESS. An orderquery
                // reply carries trade_state, which is parsed, so a state such as NOTPAY also ends
                // the loop with that state in LabelReturnMsg. Example: return_code SUCCESS,
                // result_code FAIL and err_code USERPAYING give USERPAYING and a false return.
                trade_status = IsSuccess(ret.result_code) && string.IsNullOrEmpty(ret.trade_state) ? wxpay_trade_state.SUCCESS : ret.err_code == "USERPAYING" ? wxpay_trade_state.USERPAYING
                    : (wxpay_trade_state)Enum.Parse(typeof(wxpay_trade_state), ret.trade_state, true);
                if (trade_status == wxpay_trade_state.USERPAYING)
                {
                    ShowMsg("用户支付中，请等待用户输入密码……");
                    return false;
                }
                if (trade_status == wxpay_trade_state.SUCCESS)
                {
                    RT.transaction_id = ret.transaction_id;
                    RT.time_end = ret.time_end;
                    // An unparsable total_fee is stored as 0.
                    RT.total_fee = SIString.TryInt(ret.total_fee);
                }
                else
                {
                    LabelReturnMsg = "交易状态：" + trade_status;
                }
            }
            else
            {
                // Any communication failure, or a business failure other than USERPAYING, ends as
                // PAYERROR.
                trade_status = wxpay_trade_state.PAYERROR;
                LabelReturnMsg = "支付失败：" + Reason(ret);
            }
            // Payments always clear the pending-order file; refunds and queries clear it unless
            // QueryThenCloseWin is set.
            if (tradeType == MyTradeType.pay || !QueryThenCloseWin)
            {
                File.Delete(GParam.LastQueryOrderIniFname);
            }
            return true;
        }
    }
}

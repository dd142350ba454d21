/*
 * Shape of the pay service's JSON reply as FrmWaitEvmetor.Post deserializes it. Ended upper-cases
 * code, and trims and upper-cases trade_status, before comparing, so letter case in the reply does
 * not matter.
 */
namespace EvmetorWxpayWCF
{
    /// <summary>
    /// 支付服务的返回
    /// </summary>
    public class EvmetorPayRetInfo
    {
        /// <summary>
        /// SUCCESS 处理过程正常，FAIL 失败
        /// </summary>
        public string code { get; set; }
        public string msg { get; set; }
        public string qr_code { get; set; }
        /// <summary>
        /// TRADE_SUCCESS、WAIT_BUYER_PAY、TRADE_CLOSED
        /// </summary>
        public string trade_status { get; set; }
        public string trade_no { get; set; }
        public string out_trade_no { get; set; }
        /// <summary>
        /// Read through SIString.TryDec, so an unparsable amount becomes 0.
        /// </summary>
        public string total_amount { get; set; }
        public string evmetor_pay_channel { get; set; }
        /// <summary>
        /// WX 或 ALI
        /// </summary>
        public string pay_way { get; set; }
        public string trade_time { get; set; }
        public string third_trade_no { get; set; }
        public string attach { get; set; }
        public string wft_pay_info { get; set; }
    }
}

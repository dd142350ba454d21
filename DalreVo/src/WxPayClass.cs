using System;
using GalriNex;

namespace DalreVo
{
    /// <summary>
    /// 收银软件传入的微信支付信息，金额单位为分
    /// </summary>
    [Serializable()]
    public class WxPayInfo
    {
        /// <summary>
        /// 公众账号ID
        /// </summary>
        public string appid { get; set; }

        /// <summary>
        /// 商户号
        /// </summary>
        public string mch_id { get; set; }

        /// <summary>
        /// 子商户号
        /// </summary>
        public string sub_mch_id { get; set; }

        /// <summary>
        /// 商户密钥
        /// </summary>
        public string key { get; set; }

        /// <summary>
        /// 随机字符串
        /// </summary>
        public string nonce_str { get; set; }

        /// <summary>
        /// 商户订单号
        /// </summary>
        public string out_trade_no { get; set; }

        /// <summary>
        /// 商户退款单号
        /// </summary>
        public string out_refund_no { get; set; }

        /// <summary>
        /// 微信支付订单号
        /// </summary>
        public string transaction_id { get; set; }

        /// <summary>
        /// 订单金额，单位:分
        /// </summary>
        public int total_fee { get; set; }

        /// <summary>
        /// 退款金额，单位:分
        /// </summary>
        public int refund_fee { get; set; }

        /// <summary>
        /// 扫描的付款码
        /// </summary>
        public string auth_code { get; set; }

        /// <summary>
        /// 销售方式：A 销售 B 退货
        /// </summary>
        public string sell_way { get; set; }

        /// <summary>
        /// 流水号
        /// </summary>
        public string flow_no { get; set; }

        /// <summary>
        /// 锁号
        /// </summary>
        public string softdog_id { get; set; }

        /// <summary>
        /// 门店号
        /// </summary>
        public string branch_no { get; set; }

        /// <summary>
        /// 微信支付服务IP
        /// </summary>
        public string wxpay_serverip { get; set; }

        /// <summary>
        /// 扫码支付的通知地址
        /// </summary>
        public string notify_url { get; set; }

        /// <summary>
        /// 0 产品模式，2 扫码支付只生成二维码
        /// </summary>
        public int interface_type { get; set; }

        /// <summary>
        /// 1：支付前检查网络
        /// </summary>
        public int TestBeforePay { get; set; }

        /// <summary>
        /// 1：允许手工核销
        /// </summary>
        public int EnableQueryOrderBtn { get; set; }

        /// <summary>
        /// 1：手工核销
        /// </summary>
        public string evmetor_is_checkorder { get; set; }

        /// <summary>
        /// 加密库版本号
        /// </summary>
        public string version { get; set; }

        /// <summary>
        /// 加密的字段，服务端验证不一致时拒绝操作
        /// </summary>
        public string request_data { get; set; }

        /// <summary>
        /// 浅拷贝
        /// </summary>
        public WxPayInfo ShallowCopy()
        {
            return (WxPayInfo)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// 微信支付服务的返回
    /// </summary>
    public class WxPayReturnInfo
    {
        /// <summary>
        /// 通信标识：SUCCESS FAIL
        /// </summary>
        public string return_code { get; set; }
        public string return_msg { get; set; }

        /// <summary>
        /// 业务结果：SUCCESS FAIL
        /// </summary>
        public string result_code { get; set; }
        public string err_code { get; set; }
        public string err_code_des { get; set; }
        public string code_url { get; set; }
        public string transaction_id { get; set; }
        public string time_end { get; set; }
        public string total_fee { get; set; }
        public string out_trade_no { get; set; }

        /// <summary>
        /// wxpay_trade_state 的名称
        /// </summary>
        public string trade_state { get; set; }
        public string refund_id { get; set; }

        /// <summary>
        /// wxpay_refund_state 的名称
        /// </summary>
        public string refund_status { get; set; }
    }

    /// <summary>
    /// 返回给收银软件的结果
    /// </summary>
    public class WxReturnToProduct
    {
        /// <summary>
        /// 0 失败或取消 1 成功
        /// </summary>
        public int wxpay_tradeflag { get; set; }
        public string auth_code { get; set; }
        public string out_trade_no { get; set; }
        public string transaction_id { get; set; }
        public string out_refund_no { get; set; }
        public string refund_id { get; set; }
        public string code_url { get; set; }
        public string qr_code_img_full_name { get; set; }
        public string time_end { get; set; }
        public int total_fee { get; set; }
        public string return_code { get; set; }
        public string return_msg { get; set; }
        public string result_code { get; set; }
        public string err_code { get; set; }
        public string err_code_des { get; set; }
        public PayClientOperType PayClientOperType { get; set; }
    }

    public enum wxpay_trade_state
    {
        SUCCESS,
        REFUND,
        NOTPAY,
        CLOSED,
        REVOKED,
        USERPAYING,
        PAYERROR
    }

    public enum wxpay_refund_state
    {
        SUCCESS,
        PROCESSING,
        CHANGE,
        REFUNDCLOSE
    }
}

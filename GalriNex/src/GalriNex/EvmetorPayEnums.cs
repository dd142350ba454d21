namespace GalriNex
{
    /// <summary>
    /// 等待窗体要做的交易
    /// </summary>
    public enum MyTradeType
    {
        pay,
        refund,
        payquery,
        /// <summary>
        /// 支付前检查网络
        /// </summary>
        testbeforepay
    }

    /// <summary>
    /// 等待窗体的交易结果
    /// </summary>
    public enum MyTradeStatus
    {
        /// <summary>
        /// 交易中，尚无结果
        /// </summary>
        waiting,
        success,
        fail,
        /// <summary>
        /// 收银员取消
        /// </summary>
        cancel
    }

    /// <summary>
    /// 本次操作：普通的支付退货，或手工核销
    /// </summary>
    public enum PayClientOperType
    {
        Common,
        QueryOrder
    }

    /// <summary>
    /// 0条码支付 1退款 2二维码 3查询订单 8商户名称
    /// </summary>
    public enum InterfaceType
    {
        PAY_BAR_CODE = 0,
        REFUND = 1,
        CREATE_QR = 2,
        QUERY_ORDER = 3,
        MCH_NAME = 8
    }

    public enum ResultFlag
    {
        FAIL = 0,
        SUCCESS = 1
    }

    /// <summary>
    /// tradeflag：0 无结果 1 成功 2 失败
    /// </summary>
    public enum PayResultFlag
    {
        ERROR = 0,
        SUCCESS = 1,
        FAIL = 2
    }

    public enum EvmetorPayReturnCode
    {
        SUCCESS,
        FAIL
    }

    public enum EvmetorPayTradeStatus
    {
        TRADE_SUCCESS,
        WAIT_BUYER_PAY,
        TRADE_CLOSED
    }

    public enum EvmetorMobilePayWay
    {
        ALI,
        WX
    }

    /// <summary>
    /// 取商户名称的请求
    /// </summary>
    public class MchInfoIn
    {
        public string version { get; set; }
        public string request_data { get; set; }
    }

    /// <summary>
    /// 取商户名称的返回
    /// </summary>
    public class MchInfoOut
    {
        public string merchant_name { get; set; }
        public string evmetor_pay_channel { get; set; }
    }
}

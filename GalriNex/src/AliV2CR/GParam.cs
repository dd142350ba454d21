using GalriNex;

namespace AliV2CR
{
    /// <summary>
    /// 全局参数：PayMain、FrmMain、等待窗体与 MU 共用的设置
    /// </summary>
    public static class GParam
    {
        /// <summary>
        /// http请求超时时间，单位秒
        /// </summary>
        public static int httpTimeOut = 30;

        /// <summary>
        /// 是否使用系统代理，EvmetorPayCR.exe.config 中 usesystemdefault="false" 时为 false
        /// </summary>
        public static bool proxy_usesystemdefault = true;

        /// <summary>
        /// 等待窗体的取消按钮在多少秒后可用
        /// </summary>
        public static int CancelButtonEnableTrigger = 30;

        public static string CfgIniName = "EvmetorPayCfg.ini";
        public static string CfgIniFullName = CfgIniName;

        /// <summary>
        /// 是否显示手工核销按钮：1 是
        /// </summary>
        public static string EnableQueryOrderBtn = "0";

        /// <summary>
        /// 未完成的支付单据，等待查询
        /// </summary>
        public static string EvmetorPayLastQueryOrderIni = "EvmetorPayLastQueryOrder.ini";
        public static string EvmetorPayLastQueryOrderIniFname = EvmetorPayLastQueryOrderIni;

        public static string IniSectionName = "EvmetorPay";

        public static string InputIniName = "EvmetorPayInput.ini";
        public static string InputIniFullName = InputIniName;
        public static string InputTXTName = "EvmetorPayInput.txt";
        public static string InputTXTFullName = InputTXTName;
        public static string InputXmlName = "EvmetorPayInput.xml";
        public static string InputXmlFullName = InputXmlName;
        public static string ResultIniName = "EvmetorPayResult.ini";
        public static string ResultIniFullName = ResultIniName;

        /// <summary>
        /// 商户单号末尾随机数的位数
        /// </summary>
        public static int RandomNoLen = 3;

        /// <summary>
        /// 主窗口按ESC时是否确认：1 是
        /// </summary>
        public static string _MainEscCfm = "0";

        public static PayClientOperType _curPayCliOperType = PayClientOperType.Common;

        /// <summary>
        /// 支付服务端口
        /// </summary>
        public static int _evmetorPayPort = 18917;

        public static string _payWayName = "移动支付";

        /// <summary>
        /// 支付通道，记在 CfgIniName 中
        /// </summary>
        public static string evmetor_pay_channel = "";

        /// <summary>
        /// 待加密字段之间的分隔符
        /// </summary>
        public static string _spay_sp = "|";

        /// <summary>
        /// 0条码支付 1退款 2二维码 3查询订单 8商户名称
        /// </summary>
        public static int interface_type;

        /// <summary>
        /// 本次是否继续查询上次未完成的单据
        /// </summary>
        public static bool isLastOrderQuery;
    }
}

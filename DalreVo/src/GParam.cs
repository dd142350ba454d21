/*
 * Holds settings as mutable static fields, with its files resolved in the assembly's folder;
 * FrmWaitWx writes the pending payment under IniSectionName in LastQueryOrderIniFname.
 */
using System.IO;
using GalriNex;

namespace DalreVo
{
    /// <summary>
    /// 全局参数，文件都在程序集所在目录下
    /// </summary>
    public static class GParam
    {
        /// <summary>
        /// Resolved once, from Assembly.Location, when the class is first used.
        /// </summary>
        static readonly string Folder = Path.GetDirectoryName(typeof(GParam).Assembly.Location);

        public static string IniSectionName = "Wxpay";

        /// <summary>
        /// 未完成的支付单据，等待查询
        /// </summary>
        public static string LastQueryOrderIniFname = Path.Combine(Folder, "WxpayLastQueryOrder.ini");

        public static string ResultIniFullName = Path.Combine(Folder, "WxpayResult.ini");

        /// <summary>
        /// 商户单号末尾随机数的位数
        /// </summary>
        public static int RandomNoLen = 3;

        /// <summary>
        /// 1：窗口最大化
        /// </summary>
        public static string WindowMax = "0";

        /// <summary>
        /// 主窗口按ESC时是否确认：1 是
        /// </summary>
        public static string _MainEscCfm = "0";

        public static PayClientOperType _curPayCliOperType = PayClientOperType.Common;

        public static string _payWayName = "微信支付";
    }
}

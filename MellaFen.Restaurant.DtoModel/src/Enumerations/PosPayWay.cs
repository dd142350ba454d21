namespace MellaFen.Restaurant.DtoModel.Enumerations
{
    /// <summary>
    /// 付款类型 收銀端和雲端傳輸的數據格式
    /// </summary>
    public class PosPayWay
    {
        /// <summary>
        /// CAS-現金
        /// </summary>
        public const string Cash = "CAS";
        /// <summary>
        /// CRD-刷卡付款
        /// </summary>
        public const string BankCard = "CRD";
        /// <summary>
        /// ODD-找零不諳付款
        /// </summary>
        public const string SmallChange = "ODD";
        /// <summary>
        /// ZFB-支付宝
        /// </summary>
        public const string AliPay = "ZFB";
        /// <summary>
        /// SYT-消費串通
        /// </summary>
        public const string CashThrough = "SYT";
    }
}

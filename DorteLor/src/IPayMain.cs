/*
 * Declares the COM-visible entry points; the fixed Guid keeps the interface identity stable for
 * COM callers.
 */
using System.Runtime.InteropServices;
using GalriNex;

namespace DorteLor
{
    /// <summary>
    /// 收银软件通过COM调用的支付控件接口
    /// </summary>
    [ComVisible(true)]
    [Guid("5E0F1C52-7A43-4C3B-9E27-3B2C8D1F6A90")]
    public interface IPayMain
    {
        PayReturnToProduct Main(EvmetorPayInfo payinfo);

        int AddGoodsDetail(EvmetorPayInfo payinfo, string goods_id, string goods_name, string quantity, string price);
    }
}

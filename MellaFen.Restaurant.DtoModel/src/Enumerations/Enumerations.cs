/*
 * Enums for client visit source and printer type.
 */
namespace MellaFen.Restaurant.DtoModel.Enumerations
{
    public enum ClientVisitSource
    {
        /// <summary>
        /// PC浏览器访问
        /// </summary>
        PC,

        WIN8TABLETPC,

        /// <summary>
        /// 收银机
        /// </summary>
        ASSISTANT
    }

    public enum PrinterType
    {
        /// <summary>
        /// Only NONE is set; the rest count up, TCP = 1 through USB = 6.
        /// </summary>
        NONE = 0, TCP, BLUETOOTH, COM, LPT, WIN, USB
    }
}

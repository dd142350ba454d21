namespace MellaFen.Restaurant.DtoModel.Enumerations
{
    /// <summary>
    /// API请求与响应报文中对应整型值的取值常数
    /// </summary>
    public class VALUES
    {
        /// <summary>
        /// API调用成功 常数
        /// </summary>
        public const int SUCCESS = 0;
        /// <summary>
        /// API调用失败 常数
        /// </summary>
        public const int FAILED = 1;
    }
}

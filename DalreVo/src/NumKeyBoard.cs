namespace DalreVo
{
    /// <summary>
    /// FrmMain 的数字键盘：即 GalriNex 的 NumKeyBoard
    /// </summary>
    public class NumKeyBoard : GalriNex.NumKeyBoard
    {
    }
}

namespace GalriNex.Properties
{
    /// <summary>
    /// 强类型资源类：FrmMain 的图片（空白占位图）
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("GalriNex.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap 思迅支付logo
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("思迅支付logo"); }
        }

        internal static global::System.Drawing.Bitmap win_close
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("win_close"); }
        }
    }
}

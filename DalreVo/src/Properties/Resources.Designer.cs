namespace DalreVo.Properties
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
                    resourceMan = new global::System.Resources.ResourceManager("DalreVo.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap 微信_手工核销
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("微信_手工核销"); }
        }

        internal static global::System.Drawing.Bitmap 微信_返回
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("微信_返回"); }
        }

        internal static global::System.Drawing.Bitmap 微信_小键盘_取消
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("微信_小键盘_取消"); }
        }

        internal static global::System.Drawing.Bitmap 输入框支付
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("输入框支付"); }
        }

        internal static global::System.Drawing.Bitmap 输入框核销
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("输入框核销"); }
        }

        internal static global::System.Drawing.Bitmap 微信支付0
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("微信支付0"); }
        }
    }
}

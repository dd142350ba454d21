/*
 * Provides FindWindow and SetForegroundWindow with the usual signatures, but works only on this
 * process's open forms.
 */
using System;
using System.Windows.Forms;

namespace AliV2CR
{
    /// <summary>
    /// 把本程序的窗体按标题找出并带到最前。user32 在 Mono 下不存在，所以在打开的窗体中查找。
    /// </summary>
    public static class SINativeMethods
    {
        public static IntPtr FindWindow(string lpClassName, string lpWindowName)
        {
            // lpClassName is ignored; the first open form with that exact title and a created
            // handle wins, otherwise IntPtr.Zero is returned.
            foreach (Form form in Application.OpenForms)
            {
                if (form.Text == lpWindowName && form.IsHandleCreated)
                {
                    return form.Handle;
                }
            }
            return IntPtr.Zero;
        }

        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            // A handle that belongs to no form of this process gives false.
            Form form = Control.FromHandle(hWnd) as Form;
            if (form == null)
            {
                return false;
            }
            form.Activate();
            return true;
        }
    }
}

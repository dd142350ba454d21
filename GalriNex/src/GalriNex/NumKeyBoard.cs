/*
 * On-screen keypad of twelve non-focusable buttons laid out three across. A press finds the form's
 * innermost active control and, if it is an enabled, editable TextBox, types into it at the caret.
 */
using System.Windows.Forms;

namespace GalriNex
{
    /// <summary>
    /// 屏幕数字键盘：按键输入到当前有焦点的文本框
    /// </summary>
    public class NumKeyBoard : UserControl
    {
        const string Back = "←";
        /// <summary>
        /// The order fills rows left to right: 7 8 9, 4 5 6, 1 2 3, 0 . ←.
        /// </summary>
        static readonly string[] KeyTexts = { "7", "8", "9", "4", "5", "6", "1", "2", "3", "0", ".", Back };

        public NumKeyBoard()
        {
            foreach (string key in KeyTexts)
            {
                Button btn = new KeyButton();
                btn.Text = key;
                btn.Font = new System.Drawing.Font("宋体", 14F);
                btn.Click += delegate { TypeKey(key); };
                Controls.Add(btn);
            }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int w = ClientSize.Width / 3;
            int h = ClientSize.Height / 4;
            for (int i = 0; i < Controls.Count; i++)
            {
                // Example: index 10, the dot, lands in column 1 of row 3; the 2-pixel shrink
                // leaves gaps between keys.
                Controls[i].SetBounds(i % 3 * w, i / 3 * h, w - 2, h - 2);
            }
        }

        void TypeKey(string key)
        {
            Control focused = FindForm();
            // Follows ActiveControl down through nested containers, since the form's own
            // ActiveControl may be a panel or user control.
            while (focused is ContainerControl && ((ContainerControl)focused).ActiveControl != null)
            {
                focused = ((ContainerControl)focused).ActiveControl;
            }
            TextBox box = focused as TextBox;
            if (box == null || box.ReadOnly || !box.Enabled)
            {
                return;
            }
            // With no selection, backspace first selects the character before the caret, so 123
            // with the caret at the end becomes 12. A selection is deleted whole, and at the start
            // of the text nothing changes.
            if (key == Back && box.SelectionLength == 0 && box.SelectionStart > 0)
            {
                box.Select(box.SelectionStart - 1, 1);
            }
            // Setting SelectedText replaces any selection, so typing over highlighted text
            // overwrites it.
            box.SelectedText = key == Back ? "" : key;
        }

        /// <summary>
        /// 不取得焦点的按键，焦点留在文本框中
        /// </summary>
        class KeyButton : Button
        {
            public KeyButton()
            {
                SetStyle(ControlStyles.Selectable, false);
            }
        }
    }
}

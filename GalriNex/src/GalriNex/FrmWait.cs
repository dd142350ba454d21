/*
 * Base dialog that runs DoTrade on a thread-pool thread once the form is shown, and closes itself
 * with OK when DoTrade returns or throws. Subclasses report progress through ShowMsg, pause with
 * Wait and poll with QueryUntilEnd. Wait and QueryUntilEnd stop early once the cancelled event is
 * set by the Cancel button or by the form closing. UI updates from the worker go through
 * BeginInvoke, so the worker never blocks on the UI thread.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using AliV2CR;

namespace GalriNex
{
    /// <summary>
    /// 等待窗体的基类：模态显示交易进度，交易在后台线程进行，完成后关闭。
    /// 取消按钮在 GParam.CancelButtonEnableTrigger 秒后可用，按下后 ManualCancel 为 true。
    /// </summary>
    public class FrmWait : Form
    {
        /// <summary>
        /// 两次查询之间的秒数
        /// </summary>
        protected const int QuerySeconds = 3;

        readonly Label lblMsg = new Label();
        readonly Button btnCancel = new Button();
        readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Set by Cancel or by FormClosed and never reset; it is what ends Wait early.
        /// </summary>
        readonly ManualResetEvent cancelled = new ManualResetEvent(false);
        /// <summary>
        /// Seconds since the form was shown, counted by the one-second timer.
        /// </summary>
        int seconds;

        /// <summary>
        /// 交易没有成功时的原因，主窗体显示它
        /// </summary>
        public string LabelReturnMsg = "";

        /// <summary>
        /// 收银员按了取消
        /// </summary>
        public bool ManualCancel;

        /// <summary>
        /// 只查询一次就关闭（手工核销）
        /// </summary>
        public bool QueryThenCloseWin;

        public FrmWait()
        {
            Text = "请稍候";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 130);
            lblMsg.Name = "lblMsg";
            lblMsg.SetBounds(12, 12, 336, 70);
            lblMsg.Text = "正在处理，请稍候……";
            btnCancel.Name = "btnCancel";
            btnCancel.SetBounds(130, 92, 100, 28);
            btnCancel.Click += delegate
            {
                ManualCancel = true;
                // The event is set before closing so that a worker inside Wait returns false at
                // once instead of sleeping out its interval.
                cancelled.Set();
                DialogResult = DialogResult.Cancel;
            };
            Controls.Add(lblMsg);
            Controls.Add(btnCancel);
            timer.Interval = 1000;
            timer.Tick += delegate
            {
                seconds++;
                ShowCancel();
            };
            Shown += delegate
            {
                ShowCancel();
                timer.Start();
                // Started from Shown so the form's handle exists before the worker's first
                // BeginInvoke.
                ThreadPool.QueueUserWorkItem(Run);
            };
            FormClosed += delegate
            {
                timer.Stop();
                // Closing by any route also releases a waiting worker.
                cancelled.Set();
            };
        }

        void ShowCancel()
        {
            // Example: with a trigger of 10 and 3 seconds elapsed, left is 7, so the button reads
            // 取消(7) and stays disabled.
            int left = GParam.CancelButtonEnableTrigger - seconds;
            btnCancel.Enabled = left <= 0;
            btnCancel.Text = left <= 0 ? "取消" : "取消(" + left + ")";
        }

        void Run(object state)
        {
            try
            {
                DoTrade();
            }
            catch (Exception ex)
            {
                GLog.WLog(GetType().Name + "：" + MU.GetExceptionDetail(ex));
                LabelReturnMsg = ex.Message;
            }
            // Runs whether DoTrade succeeded or failed; if the cashier already cancelled, the form
            // is closed and OnUi drops this call.
            OnUi(delegate { DialogResult = DialogResult.OK; });
        }

        /// <summary>
        /// 交易本身，在后台线程执行
        /// </summary>
        protected virtual void DoTrade()
        {
        }

        protected void ShowMsg(string msg)
        {
            OnUi(delegate { lblMsg.Text = msg; });
        }

        /// <summary>
        /// 等待若干秒；收银员取消或窗体已关闭时返回 false
        /// </summary>
        protected bool Wait(int waitSeconds)
        {
            // WaitOne returns true when the event is set, so Wait(3) returns true after three
            // quiet seconds and false right after a cancel.
            return !cancelled.WaitOne(waitSeconds * 1000);
        }

        /// <summary>
        /// 每隔 QuerySeconds 秒查询一次，直到 queryEnded 返回 true 或收银员取消；
        /// 手工核销（QueryThenCloseWin）只查一次，未结束时 LabelReturnMsg 为 unpaid 给出的原因
        /// </summary>
        protected void QueryUntilEnd(Func<bool> queryEnded, Func<string> unpaid)
        {
            // The first query runs at once. With QueryThenCloseWin, a pending result stops after
            // that one query; otherwise each pending result is followed by a QuerySeconds pause.
            while (!queryEnded())
            {
                if (QueryThenCloseWin)
                {
                    LabelReturnMsg = unpaid();
                    return;
                }
                if (!Wait(QuerySeconds))
                {
                    return;
                }
            }
        }

        void OnUi(MethodInvoker action)
        {
            try
            {
                // Queues the action on the UI thread and returns without waiting.
                BeginInvoke(action);
            }
            catch (Exception)
            {
                // the form is already closed
            }
        }
    }
}

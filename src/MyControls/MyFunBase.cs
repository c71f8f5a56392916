/*
 * Shared base for the scan-driven work screens: it builds a status title, a scan box, three
 * overlapping lists for orders, boxes and part numbers, and a bottom bar with a back image. A
 * scanner in keyboard mode types a code and presses Enter; the key handler queues the trimmed code
 * in dataHandle on the UI thread. Once the window handle exists, a background thread runs the
 * subclass's ThreadHandle to work through that queue, and any UI change it makes has to go through
 * Control.Invoke. Clicks on list items record the current order and box in Mfg and Box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using MyListBox;

namespace yStock.MyControls
{
    /// <summary>
    /// 扫描作业画面：标题与状态、扫描栏、三层列表（订单、货箱、料号）与底部信息栏。
    /// 扫描到的条码放入 dataHandle，由 ThreadHandle 在后台线程处理。
    /// </summary>
    public abstract class MyFunBase : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// 标题颜色，建立画面前由各画面设定
        /// </summary>
        protected static Color colorTitle = Color.Aqua;

        protected internal System.Windows.Forms.Label lblStatus;
        protected internal System.Windows.Forms.TextBox txtScan;
        /// <summary>
        /// All three lists dock Fill into the same area, so they overlap; sListBox1, added first,
        /// sits on top of the z-order.
        /// </summary>
        protected internal SmoothListBox sListBox1;
        protected internal SmoothListBox sListBox2;
        protected internal SmoothListBox sListBox3;
        protected internal System.Windows.Forms.Panel pnlBottom;
        protected internal System.Windows.Forms.Label lblItemInfo;
        protected internal System.Windows.Forms.PictureBox picBack;

        /// <summary>
        /// 待处理的扫描数据（先入先出）
        /// </summary>
        protected internal List<string> dataHandle = new List<string>();
        /// <summary>
        /// 处理异常的数据
        /// </summary>
        protected internal List<string> dataError = new List<string>();

        /// <summary>
        /// 扫描处理完毕后需加载货箱列表
        /// </summary>
        protected internal bool IsLoad;
        /// <summary>
        /// Mfg is set to the clicked order by MyListMfg and Box to the clicked box by MyListBoxes;
        /// each row finds this screen through its Parent.Parent.
        /// </summary>
        protected internal string Mfg;
        protected internal string Box;
        protected internal string Loc;

        /// <summary>
        /// Started at most once per control, in OnHandleCreated.
        /// </summary>
        private Thread threadHandle;

        /// <summary>
        /// colorTitle is read here, in the base constructor, which runs before any subclass
        /// constructor body; a subclass that assigns it in its own constructor is too late for its
        /// own title and only colours screens built afterwards.
        /// </summary>
        public MyFunBase()
        {
            this.lblStatus = new System.Windows.Forms.Label();
            this.txtScan = new System.Windows.Forms.TextBox();
            this.sListBox1 = new SmoothListBox();
            this.sListBox2 = new SmoothListBox();
            this.sListBox3 = new SmoothListBox();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.lblItemInfo = new System.Windows.Forms.Label();
            this.picBack = new System.Windows.Forms.PictureBox();
            // Layout is suspended while the children are set up and resumed once at the end, so
            // docking is worked out in one pass.
            this.pnlBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblStatus
            // 
            this.lblStatus.BackColor = colorTitle;
            this.lblStatus.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblStatus.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(240, 45);
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtScan
            // 
            this.txtScan.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtScan.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.txtScan.Name = "txtScan";
            this.txtScan.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtScan_KeyDown);
            // 
            // sListBox1, sListBox2, sListBox3
            // 
            this.sListBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sListBox1.Name = "sListBox1";
            this.sListBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sListBox2.Name = "sListBox2";
            this.sListBox3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sListBox3.Name = "sListBox3";
            // 
            // pnlBottom
            // 
            this.pnlBottom.BackColor = System.Drawing.Color.Gainsboro;
            this.pnlBottom.Controls.Add(this.lblItemInfo);
            this.pnlBottom.Controls.Add(this.picBack);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(240, 32);
            // 
            // lblItemInfo
            // 
            this.lblItemInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblItemInfo.Name = "lblItemInfo";
            this.lblItemInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // picBack
            // 
            this.picBack.Dock = System.Windows.Forms.DockStyle.Right;
            this.picBack.Image = yStock.Properties.Resources.return_up;
            this.picBack.Name = "picBack";
            this.picBack.Size = new System.Drawing.Size(32, 32);
            this.picBack.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picBack_MouseUp);
            // 
            // MyFunBase
            // 
            this.BackColor = System.Drawing.Color.White;
            // Docking is applied from the last-added control back to the first: lblStatus takes
            // the top, txtScan goes under it, pnlBottom takes the bottom, and the three lists
            // share what is left.
            this.Controls.Add(this.sListBox1);
            this.Controls.Add(this.sListBox2);
            this.Controls.Add(this.sListBox3);
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.txtScan);
            this.Controls.Add(this.lblStatus);
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Size = new System.Drawing.Size(240, 235);
            this.pnlBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// 取得窗口句柄后启动扫描处理线程
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The handle can be destroyed and created again, which calls this method again; the
            // null check keeps it to one processing thread per screen.
            if (threadHandle == null)
            {
                threadHandle = new Thread(new ThreadStart(ThreadHandle));
                // A background thread does not keep the process alive, so closing the main window
                // ends the app even if ThreadHandle never returns.
                threadHandle.IsBackground = true;
                threadHandle.Start();
            }
        }

        /// <summary>
        /// 扫描枪（键盘模式）输入条码后按 Enter，条码放入待处理集合
        /// </summary>
        private void txtScan_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter acts. A code of "  A123 " is queued as "A123", a code of only spaces is
            // dropped, and the box is cleared in both cases so the next scan starts empty; Handled
            // stops any further handling of the key.
            if (e.KeyCode == Keys.Enter)
            {
                if (txtScan.Text.Trim().Length != 0)
                    dataHandle.Add(txtScan.Text.Trim());
                txtScan.Text = "";
                e.Handled = true;
            }
        }

        /// <summary>
        /// 扫描处理
        /// </summary>
        protected abstract void ThreadHandle();

        /// <summary>
        /// 后退
        /// </summary>
        protected abstract void picBack_MouseUp(object sender, MouseEventArgs e);
    }
}

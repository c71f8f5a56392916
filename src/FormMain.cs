/*
 * Main window: a menu strip docked at the top holds four buttons, and the panel below shows one
 * work screen at a time. Every button goes through btnFun_Click to ShowFun, which picks the
 * screen's shared Instance by comparing the clicked button by reference and swaps it into the body
 * panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using yStock.MyControls;

namespace yStock
{
    /// <summary>
    /// 主画面：上方为包装、移库、出库与右上角的权限按钮，下方显示所选作业画面
    /// </summary>
    public class FormMain : Form
    {
        private System.Windows.Forms.Panel pnlMenu;
        private System.Windows.Forms.Button btnPack;
        private System.Windows.Forms.Button btnMove;
        private System.Windows.Forms.Button btnShipment;
        private System.Windows.Forms.Button btnAuthority;
        private System.Windows.Forms.Panel pnlBody;

        public FormMain()
        {
            InitializeComponent();
            // Starts on the authority screen, where the operator is chosen.
            ShowFun(btnAuthority);
        }

        private void btnFun_Click(object sender, EventArgs e)
        {
            ShowFun((Button)sender);
        }

        /// <summary>
        /// 显示作业画面；重新选择作业人员后，订单列表重新加载
        /// </summary>
        private void ShowFun(Button btn)
        {
            // IsRefresh is cleared as soon as it becomes IsFirst, so the reload flag is raised
            // once per change of operator, not on every switch of screen.
            if (MySysInfo.IsRefresh)
            {
                MySysInfo.IsFirst = true;
                MySysInfo.IsRefresh = false;
            }

            Control fun;
            if (btn == btnPack)
                fun = MyFunPack.Instance;
            else if (btn == btnMove)
                fun = MyFunMove.Instance;
            else if (btn == btnShipment)
                fun = MyFunShipment.Instance;
            else
                fun = MyFunAuthority.Instance;

            // Controls.Clear detaches the previous screen without disposing it, so the same
            // Instance can be added back on a later click.
            pnlBody.Controls.Clear();
            pnlBody.Controls.Add(fun);
        }

        /// <summary>
        /// Every menu button shares btnFun_Click, so ShowFun must be able to tell them apart by
        /// reference.
        /// </summary>
        private Button NewButton(string strName, string strText, Point location)
        {
            Button btn = new Button();
            btn.Name = strName;
            btn.Location = location;
            btn.Size = new System.Drawing.Size(56, 26);
            btn.Text = strText;
            btn.Click += new System.EventHandler(this.btnFun_Click);
            pnlMenu.Controls.Add(btn);
            return btn;
        }

        /// <summary>
        /// pnlBody is added before pnlMenu so the top strip docks first and the fill panel takes
        /// only the space left under it.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlMenu = new System.Windows.Forms.Panel();
            this.pnlBody = new System.Windows.Forms.Panel();
            this.pnlMenu.Name = "pnlMenu";
            this.pnlMenu.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlMenu.Size = new System.Drawing.Size(240, 30);
            this.btnPack = NewButton("btnPack", "包装", new Point(2, 2));
            this.btnMove = NewButton("btnMove", "移库", new Point(60, 2));
            this.btnShipment = NewButton("btnShipment", "出库", new Point(118, 2));
            this.btnAuthority = NewButton("btnAuthority", "权限", new Point(182, 2));
            this.pnlBody.Name = "pnlBody";
            this.pnlBody.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ClientSize = new System.Drawing.Size(240, 295);
            this.Controls.Add(this.pnlBody);
            this.Controls.Add(this.pnlMenu);
            this.Text = "yStock";
        }
    }
}

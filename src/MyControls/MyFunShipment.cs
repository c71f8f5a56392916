/*
 * Runs the box-shipment screen with the same singleton and polling design as the move screen, but
 * it needs no location. Each 10-character code has its manufacturer and box cut out and passed to
 * MyOperate.BoxOut, while 5- or 6-character codes only reset the prompt. Codes that throw are kept
 * in dataError. sListBox2 is reloaded with argument 5 once dataHandle and dataError are both empty
 * and a box was handled. Reading Instance runs Initial each time, and picBack walks the three list
 * boxes back one level.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using yStock.MyControls;
using Devart.Data.Oracle;

namespace yStock.MyControls
{
    public class MyFunShipment : MyFunBase
    {
        #region 字段、属性

        /// <summary>
        /// 单例实例
        /// </summary>
        private static MyFunShipment instance;

        protected override void Dispose(bool disposing)
        {
            // Disposes only the container made in InitializeComponent, then hands on to the base
            // class.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        }


        /// <summary>
        /// 单例访问接口
        /// </summary>
        public static MyFunShipment Instance
        {
            // Every read runs Initial, which resets the prompt unless a shipped box is still
            // awaiting its list refresh.
            get
            {
                if (instance == null)
                {
                    // Set on first creation only, before the constructor; because it is static on
                    // MyFunBase, whichever screen is created last overwrites it.
                    MyFunBase.colorTitle = Color.GreenYellow;
                    instance = new MyFunShipment();
                }
                Initial();
                return instance;
            }
        }
        #endregion
        private System.ComponentModel.IContainer components = null;

        #region 构造
        public MyFunShipment()
        {
            // 这个调用是 Windows 窗体设计器必需的。
            InitializeComponent();
        }
        #endregion

        #region 方法
        /// <summary>
        /// 初始化
        /// </summary>
        private static void Initial()
        {
            instance.pnlBottom.Visible = false;
            // IsLoad true means a box was handled and its list not yet reloaded, so the prompt and
            // dataError are kept.
            if (!instance.IsLoad)
            {
                instance.lblStatus.Text = "请扫描箱号";
                // Shares MySysInfo.IsFirst with the move screen, so only the first screen to
                // initialise loads manufacturers here; this one passes 2.
                if (MySysInfo.IsFirst)//厂商库存查询 
                {
                    MyOperate.LoadMfgs(instance.sListBox1, 2);
                    MySysInfo.IsFirst = false;
                }
                // ThreadHandle reloads the list only while dataError is empty, so clearing it
                // re-enables the refresh.
                instance.dataError.Clear();//清除错误异常,把之前错误数据重新执行
            }
        }
        /// <summary>
        /// 扫描处理
        /// </summary>
        protected override void ThreadHandle()
        {
            string strHandle = null;
            while (true)
            {
                if (dataHandle.Count != 0)
                {
                    strHandle = dataHandle[0];//先入先出
                    // Length decides the code's kind; lengths other than 10, 5 and 6 fall through
                    // and are discarded.
                    switch (strHandle.Length)
                    {
                        case 10://箱号
                            try
                            {
                                // Set before shipping so the list reloads after the queue empties,
                                // whichever result BoxOut gives.
                                IsLoad = true;
                                Mfg = strHandle.Substring(MySysInfo.IndexOfMfg, MySysInfo.LengthOfMfg);
                                Box = strHandle.Substring(MySysInfo.IndexOfBox, MySysInfo.LengthOfBox);
                                this.Invoke(new EventHandler(delegate
                                {
                                    lblStatus.Text = Mfg + " " + Box + " 出库中...";
                                    Application.DoEvents();
                                }));
                                // False is reported as the box already being out and returns to
                                // the scan prompt; it is not stored as an error.
                                if (!MyOperate.BoxOut(Mfg, Box))
                                {
                                    this.Invoke(new EventHandler(delegate
                                    {
                                        lblStatus.Text = Mfg + " " + Box + " 已出库\r\n请扫描箱号";
                                        Application.DoEvents();
                                    }));
                                }
                                else
                                {
                                    this.Invoke(new EventHandler(delegate
                                    {
                                        lblStatus.Text = Mfg + " " + Box + " 出库完成";
                                        Application.DoEvents();
                                    }));
                                }
                            }
                            catch (Exception ex)
                            {
                                // Cleared so that no list refresh follows a failed box.
                                IsLoad = false;
                                this.Invoke(new EventHandler(delegate
                                {
                                    lblStatus.Text = Mfg + " " + Box + " 出库异常\r\n请重新扫描箱号";
                                    Application.DoEvents();
                                }));
                                // The scanned code is stored, so a code that fails again is
                                // moved to the front instead of being added twice.
                                if (!dataError.Contains(strHandle))//异常数据
                                {
                                    dataError.Insert(0, strHandle);//插入到最前
                                }
                                else
                                {
                                    dataError.Remove(strHandle);//移除数据
                                    dataError.Insert(0, strHandle);//插入到最前
                                }
                            }
                            break;
                        // Location scans are accepted but not stored, since shipping needs only
                        // the box.
                        case 6://库位
                        case 5:
                            this.Invoke(new EventHandler(delegate
                            {
                                lblStatus.Text = "请扫描箱号";
                                Application.DoEvents();
                            }));
                            break;
                    }
                    // Removed after handling in every outcome; only failures are remembered, in
                    // dataError.
                    dataHandle.Remove(strHandle);
                    Application.DoEvents();
                }
                else
                {
                    if (dataError.Count == 0)//没有异常数据
                    {
                        // With no queue and no errors left, the list is loaded once for the latest
                        // Mfg and Box. IsLoad is then cleared so it is not reloaded every 10 ms.
                        if (IsLoad)
                        {
                            this.Invoke(new EventHandler(delegate
                            {
                                picBack.Visible = false;
                                Application.DoEvents();
                                MyOperate.LoadBoxes(sListBox2, Mfg, Box, 5);
                                Application.DoEvents();
                            }));
                            IsLoad = false;
                        }
                    }
                }
                // Each pass handles at most one code, then sleeps 10 ms before polling again.
                Thread.Sleep(10);//让出线程10ms
                Application.DoEvents();
            }
        }

        protected override void picBack_MouseUp(object sender, MouseEventArgs e)
        {
            picBack.Image = Properties.Resources.return_up;
            Application.DoEvents();
            // Back from sListBox3 shows sListBox2 and keeps picBack, since one more step remains;
            // back from sListBox2 shows sListBox1 and hides picBack.
            if (this.sListBox3.Visible)
            {
                picBack.Visible = true;
                Application.DoEvents();
                this.sListBox1.Visible = false;
                this.sListBox2.Visible = true;
                this.sListBox3.Visible = false;
                this.lblItemInfo.Text = Mfg + " 共 " + this.sListBox2.Items.Count + " 条记录";
            }
            else if (this.sListBox2.Visible)
            {
                picBack.Visible = false;
                Application.DoEvents();
                this.sListBox1.Visible = true;
                this.sListBox2.Visible = false;
                this.sListBox3.Visible = false;
                this.lblItemInfo.Text = "共 " + this.sListBox1.Items.Count + " 条记录";
            }
        }
        #endregion
    }
}

/*
 * Runs the box-relocation screen as a lazily created singleton. Its polling loop takes codes from
 * dataHandle in arrival order. A 5- or 6-character code becomes the target location, and a
 * 10-character code is a box that MyOperate.BoxMove moves there. Codes whose handling throws are
 * kept in dataError, and sListBox2 is reloaded only after dataHandle empties with dataError empty.
 * Every read of Instance also runs Initial, and picBack steps the three list boxes back one level
 * at a time.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using yStock.MyControls;
using Devart.Data.Oracle;
using Microsoft.Win32;

namespace yStock.MyControls
{
    /// <summary>
    /// 箱子移库
    /// </summary>
    public class MyFunMove : MyFunBase
    {
        #region 字段、属性

        /// <summary>
        /// 单例实例
        /// </summary>
        private static MyFunMove instance;
        /// <summary>
        /// 单例访问接口
        /// </summary>
        public static MyFunMove Instance
        {
            // Every read runs Initial, not just the first one, so fetching the screen again resets
            // its prompt unless a handled box is still waiting for its list refresh.
            get
            {
                if (instance == null)
                {
                    // The static title color is set only on first creation, before the constructor
                    // runs; it is shared through MyFunBase, so whichever screen is created last
                    // decides it.
                    MyFunBase.colorTitle = Color.OrangeRed;
                    instance = new MyFunMove();
                }
                Initial();
                return instance;
            }
        }
        #endregion
        private System.ComponentModel.IContainer components = null;

        #region 构造
        public MyFunMove()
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
            // Initial is only called after instance is assigned, so instance is never null here.
            // IsLoad true means a box was handled and its list not yet reloaded, so the prompt and
            // dataError are left untouched.
            if (!instance.IsLoad)
            {
                if (string.IsNullOrEmpty(instance.Loc))
                    instance.lblStatus.Text = "请先扫描库位";
                else
                    instance.lblStatus.Text = "库位： " + instance.Loc + "\r\n请扫描箱号";
                // IsFirst lives in MySysInfo, not on this screen, so once this screen or
                // MyFunShipment clears it, neither loads the manufacturer list here again; this
                // screen passes 1.
                if (MySysInfo.IsFirst)//厂商库存查询 
                {
                    MyOperate.LoadMfgs(instance.sListBox1, 1);
                    MySysInfo.IsFirst = false;
                }
                // ThreadHandle reloads the list only while dataError is empty, so clearing it lets
                // the next idle pass run the refresh.
                instance.dataError.Clear();//清除错误异常,把之前错误数据重新执行
            }
        }
        /// <summary>
        /// 扫描处理
        /// </summary>
        protected override void ThreadHandle()
        {
            string strHandle = null;
            // The loop has no exit; each pass handles at most one code and then sleeps 10 ms.
            while (true)
            {
                if (dataHandle.Count != 0)
                {
                    strHandle = dataHandle[0];//先入先出
                    // The code's length picks its meaning: 10 is a box, 5 or 6 a location, and any
                    // other length matches no case and is dropped.
                    switch (strHandle.Length)
                    {
                        case 10://箱号
                            try
                            {
                                // A box scanned before any location is discarded with a prompt to
                                // scan the location first; it is not kept for later.
                                if (string.IsNullOrEmpty(Loc))
                                {
                                    this.Invoke(new EventHandler(delegate
                                    {
                                        lblStatus.Text = "请先扫描库位";
                                        Application.DoEvents();
                                    }));
                                }
                                else
                                {
                                    // IsLoad is set before the move, so the list refresh follows
                                    // once the queue drains, whether BoxMove returns true or
                                    // false.
                                    IsLoad = true;
                                    // Manufacturer and box number are cut from fixed positions
                                    // held in MySysInfo; for instance, with IndexOfMfg 0,
                                    // LengthOfMfg 4, IndexOfBox 4 and LengthOfBox 6, the code
                                    // ABCD123456 gives Mfg ABCD and Box 123456.
                                    Mfg = strHandle.Substring(MySysInfo.IndexOfMfg, MySysInfo.LengthOfMfg);
                                    Box = strHandle.Substring(MySysInfo.IndexOfBox, MySysInfo.LengthOfBox);
                                    // Label changes go through Invoke so they run on the thread
                                    // that owns the control.
                                    this.Invoke(new EventHandler(delegate
                                    {
                                        lblStatus.Text = "库位： " + Loc + "\r\n" + Mfg + " " + Box + " 移库中...";
                                        Application.DoEvents();
                                    }));
                                    // A false result only restores the scan prompt; the code is
                                    // not recorded in dataError.
                                    if (!MyOperate.BoxMove(Mfg, Box, Loc))
                                    {
                                        this.Invoke(new EventHandler(delegate
                                        {
                                            lblStatus.Text = "库位： " + Loc + "\r\n请扫描箱号";
                                            Application.DoEvents();
                                        }));
                                    }
                                    else
                                    {
                                        this.Invoke(new EventHandler(delegate
                                        {
                                            lblStatus.Text = "库位： " + Loc + "\r\n" + Mfg + " " + Box + " 移库完成";
                                            Application.DoEvents();
                                        }));
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                IsLoad = false;
                                this.Invoke(new EventHandler(delegate
                                {
                                    lblStatus.Text = "库位： " + Loc + "\r\n" + Mfg + " " + Box + " 移库异常";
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
                        // A location scan replaces Loc and forgets the last box, so later box
                        // codes go to the new location.
                        case 6://库位
                        case 5:
                            Loc = strHandle;
                            Mfg = null;
                            Box = null;
                            this.Invoke(new EventHandler(delegate
                            {
                                lblStatus.Text = "库位： " + Loc + "\r\n请扫描箱号";
                            }));
                            break;
                    }
                    // The code leaves dataHandle in every outcome (success, failure or no matching
                    // case); failures survive only in dataError.
                    dataHandle.Remove(strHandle);
                    Application.DoEvents();
                }
                else
                {
                    if (dataError.Count == 0)//没有异常数据
                    {
                        // Runs only with an empty queue and no recorded errors, so a burst of box
                        // scans loads the list once, for the latest Mfg and Box, with argument 4;
                        // clearing IsLoad afterwards stops a reload every pass.
                        if (IsLoad)
                        {
                            this.Invoke(new EventHandler(delegate
                            {
                                picBack.Visible = false;
                                Application.DoEvents();
                                MyOperate.LoadBoxes(sListBox2, Mfg, Box, 4);
                                Application.DoEvents();
                            }));
                            IsLoad = false;
                        }
                    }                    
                }
                Thread.Sleep(10);//让出线程10ms
                Application.DoEvents();
            }
        }
        /// <summary>
        /// 后退
        /// </summary>
        protected override void picBack_MouseUp(object sender, MouseEventArgs e)
        {
            picBack.Image = Properties.Resources.return_up;
            Application.DoEvents();
            // Back goes one level: from sListBox3 to sListBox2, keeping picBack because one more
            // step remains, or from sListBox2 to sListBox1, where picBack hides. With neither
            // visible, only the image is reset.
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

        #region 组件设计器生成的代码

        protected override void Dispose(bool disposing)
        {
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

        #endregion
    }
}

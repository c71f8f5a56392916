/*
 * Runs the packing screen on top of MyFunBase. A worker loop takes scanned codes from dataHandle,
 * registers 10-character box codes through MyOperate.BoxPack, and reports each step on lblStatus
 * through Invoke. Failed codes are kept in dataError, newest first. Once the queue is empty and no
 * errors remain, the boxes of the last registered batch are listed in sListBox2. IsLoad links the
 * loop to the static Instance getter, whose Initial resets the prompt and clears errors only when
 * no batch is pending.
 */
using System;
using System.Collections.Generic;
using MyListBox;
using System.Windows.Forms;
using yStock.MyControls;
using System.Drawing;

namespace yStock.MyControls
{
    /// <summary>
    /// pack function control
    /// 包装
    /// </summary>
    public class MyFunPack : MyFunBase
    {
        /// <summary>
        /// static instance of the class
        /// </summary>
        private static MyFunPack instance = null;

        /// <summary>
        /// dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initial
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        }

        /// <summary>
        /// static instance of MyFunPack
        /// </summary>
        public static MyFunPack Instance
        {
            get
            {
                if (instance == null)
                {
                    // The title colour is assigned once, before the single instance is built.
                    colorTitle = Color.DeepSkyBlue;
                    instance = new MyFunPack();
                }

                // Runs on every access, so each return to this screen hides the bottom panel and
                // all three lists.
                Initial();

                return instance;
            }
        }

        /// <summary>
        /// the container
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// constructor
        /// </summary>
        public MyFunPack() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initial
        /// </summary>
        private static void Initial()
        {
            instance.pnlBottom.Visible = false;
            instance.sListBox1.Visible = false;
            instance.sListBox2.Visible = false;
            instance.sListBox3.Visible = false;

            // While a batch is pending, the status text and error list are kept, so returning
            // mid-batch loses neither.
            if (!instance.IsLoad)
            {
                instance.lblStatus.Text = "请扫描箱号";

                instance.dataError.Clear();
            }
        }

        /// <summary>
        /// Thread Handle
        /// </summary>
        protected override void ThreadHandle()
        {
            string scanCode = null;

            while (true)
            {
                if (dataHandle.Count != 0)
                {
                    // Only the head of the queue is handled per pass; it is removed after the
                    // switch.
                    scanCode = dataHandle[0];

                    // Lengths 5 and 6 only reset the prompt, 10 registers a box, and any other
                    // length is dropped without a message.
                    switch (scanCode.Length)
                    {
                        //启动信号
                        case 5:
                        case 6:
                            this.Invoke(new EventHandler(
                                delegate(object sender, EventArgs args)
                                {
                                    lblStatus.Text = "请扫描箱号";
                                    Application.DoEvents();
                                }));
                            break;
                        case 10:
                            try
                            {
                                // Set before registering so the idle branch later knows a batch
                                // needs listing.
                                IsLoad = true;

                                // Mfg and Box are cut at positions and lengths from MySysInfo; if
                                // they fall outside the code, Substring throws and the scan is
                                // treated as a failure.
                                Mfg = scanCode.Substring(MySysInfo.IndexOfMfg, MySysInfo.LengthOfMfg);
                                Box = scanCode.Substring(MySysInfo.IndexOfBox, MySysInfo.LengthOfBox);

                                this.Invoke(new EventHandler(
                                    delegate(object sender, EventArgs args)
                                    {
                                        lblStatus.Text = Mfg + " " + Box + " 登记中...";
                                        Application.DoEvents();
                                    }));

                                // A false result means the box was already registered; both
                                // outcomes count as success and add nothing to dataError.
                                if (!MyOperate.BoxPack(Mfg, Box))
                                {
                                    this.Invoke(new EventHandler(
                                      delegate(object sender, EventArgs args)
                                      {
                                          lblStatus.Text = Mfg + " " + Box + " 已登记\r\n请扫描箱号";
                                          Application.DoEvents();
                                      }));
                                }
                                else
                                {
                                    this.Invoke(new EventHandler(
                                        delegate(object sender, EventArgs args)
                                        {
                                            lblStatus.Text = Mfg + " " + Box + " 登记完成";
                                            Application.DoEvents();
                                        }));
                                }
                            }
                            catch (Exception e)
                            {
                                // Clearing IsLoad, together with the non-empty dataError, keeps
                                // the idle branch from listing boxes after a failure.
                                IsLoad = false;

                                this.Invoke(new EventHandler(
                                      delegate(object sender, EventArgs args)
                                      {
                                          lblStatus.Text = Mfg + " " + Box + " 登记异常\r\n请重新扫描箱号";
                                          Application.DoEvents();
                                      }));

                                // The scan code is stored once; the newest failure always goes to
                                // index 0.
                                if (!dataError.Contains(scanCode))
                                    dataError.Insert(0, scanCode);
                                else
                                {
                                    dataError.Remove(scanCode);
                                    dataError.Insert(0, scanCode);
                                }

                            }
                            break;

                        default: break;
                    }

                    // Remove deletes the first entry equal to scanCode, which is the head just
                    // read.
                    dataHandle.Remove(scanCode);

                    Application.DoEvents();
                }
                else
                {
                    //当处理扫描数据完毕，数据异常集合无数据时，加载箱登记完成的箱信息
                    if (dataError.Count == 0)
                    {
                        // Listing happens only when the queue is empty, no errors remain and a
                        // batch was registered; IsLoad is then cleared so it runs once per batch.
                        if (IsLoad)
                        {
                            this.Invoke(new EventHandler(
                               delegate(object sender, EventArgs args)
                               {
                                   picBack.Visible = false;
                                   Application.DoEvents();

                                   // Runs on the UI thread through Invoke, since it fills a list
                                   // control.
                                   MyOperate.LoadBoxes(sListBox2, Mfg, Box, 4);
                               }));

                            IsLoad = false;

                        }

                    }
                }

                // The 10 ms pause keeps the idle loop from spinning the processor.
                System.Threading.Thread.Sleep(10);
                Application.DoEvents();
            }

        }

        /// <summary>
        /// picBack_MouseUp
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void picBack_MouseUp(object sender, MouseEventArgs e)
        {
            // The released-state image is set and painted before the picture hides.
            this.picBack.Image = yStock.Properties.Resources.return_up;
            Application.DoEvents();

            this.picBack.Visible = false;
            Application.DoEvents();

            // Only the registered-box list stays visible when going back.
            this.sListBox1.Visible = false;
            this.sListBox2.Visible = true;
            this.sListBox3.Visible = false;

            // Shows the count of listed boxes; three items yield Mfg + " 共 3 条记录".
            this.lblItemInfo.Text = Mfg + " 共 " + sListBox2.Items.Count.ToString() + " 条记录";
        }

    }
}

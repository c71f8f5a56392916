/*
 * Lets an operator pick an employee code from Oracle rows matched to this device's ID. It then
 * stores that operator's authority fields in MySysInfo, fetches box-control lines over HTTP and
 * sends a version-log request. The static Instance getter creates one shared control and, on every
 * read, reloads the operator list and refreshes the title bar, so the static methods work through
 * the instance field and need it set first. The static DataSet ds ties combo box positions to the
 * rows that the selection handler reads. A database error reveals a reconnect button, which joins
 * a wireless network and then counts down eight one-second timer ticks before prompting the user
 * again.
 */
using System;
using System.Windows.Forms;
using System.Data;
using yStock.MyControls;
using System.Drawing;
using OpenNETCF.Net.NetworkInformation;
using System.Resources;
using Devart.Data.Oracle;
using System.Threading;
using System.Net;
using System.IO;

namespace yStock.MyControls
{
    /// <summary>
    /// user
    /// </summary>
    public class MyFunAuthority : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// ds
        /// </summary>
        private static DataSet ds;

        /// <summary>
        /// static instance of the class
        /// </summary>
        private static MyFunAuthority instance = null;

        private System.Windows.Forms.ComboBox cBoxOperator;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.Panel pnlTitle;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label lblUser;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button btnConnect;
        private System.Windows.Forms.Timer timer1;

        /// <summary>
        /// instance
        /// </summary>
        public static MyFunAuthority Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MyFunAuthority();
                }

                // These run on every read of Instance, not only on creation, so each access
                // re-queries the database and may open the upload dialog from Initial.
                LoadOperators();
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
        public MyFunAuthority()
        {
            InitializeComponent();
            // Filling the parent lets the fixed 240-wide layout stretch through the Anchor
            // settings on the combo box, labels and button.
            this.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// LoadOperators
        /// </summary>
        public static void LoadOperators()
        {
            try
            {
                // Clearing first keeps repeated Instance reads from stacking duplicate entries.
                instance.cBoxOperator.Items.Clear();

                // The device ID is upper-cased and each single quote doubled so it stays inside
                // the SQL literal; only rows whose content equals this device's ID become
                // operators.
                string strSQL = "select field_name,code_name,content,remark,user_flag from bcd_user "
                    + "where content='" + DeviceID.GetDeviceID_32().ToUpper().Replace("'", "''") + "'";

                // ds is replaced here and read later by the selection handler, so it must hold the
                // same rows the combo box shows.
                ds = MyOracleDB.Instance.ExecuteQuery2(strSQL);

                // Row i becomes item i, so SelectedIndex maps straight back to a row; choosing the
                // third entry reads row 2.
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    instance.cBoxOperator.Items.Add(ds.Tables[0].Rows[i]["code_name"].ToString());
                }
            }
            catch (OracleException oe)
            {
                // Only a database exception reveals the reconnect button; any other failure just
                // shows a message.
                instance.btnConnect.Visible = true;
                instance.btnConnect.Text = "重新连接网络";
                instance.btnConnect.Enabled = true;

                MessageBox.Show("网络连接异常或数据库异常，请重试！", "错误提示1",
                       MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
            catch (Exception ex)
            {
                MessageBox.Show("系统异常，请重试！", "错误提示",
                     MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Fills the same combo box with distinct content values for three field names and replaces
        /// ds; its rows carry only the content and field_name columns.
        /// </summary>
        public static void LoadOperators2()
        {
            try
            {
                instance.cBoxOperator.Items.Clear();

                string strSQL = "select distinct content,field_name from it.code "
                    + "where field_name='inv_move_user' or field_name='inv_out_user' or field_name='inv_pack_user'";

                ds = MyOracleDB.Instance.ExecuteQuery(strSQL);

                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    instance.cBoxOperator.Items.Add(ds.Tables[0].Rows[i]["content"].ToString());
                }
            }
            catch (OracleException oe)
            {
                MessageBox.Show("网络连接异常或数据库异常，请重试！", "错误提示",
                       MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
            catch (Exception ex)
            {
                MessageBox.Show("系统异常，请重试！", "错误提示",
                     MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Initial
        /// </summary>
        public static void Initial()
        {
            // Either the user number or the name being set counts as signed in; number "1001" with
            // an empty name shows "1001 ".
            if (!string.IsNullOrEmpty(MySysInfo.UserNo) || !string.IsNullOrEmpty(MySysInfo.UserName))
            {
                instance.lblUser.Text = MySysInfo.UserNo + " " + MySysInfo.UserName;
                instance.lblStatus.Visible = true;

                // When the log file exists, a modal upload form blocks until closed and is
                // disposed, which also holds up the Instance getter and the selection handler.
                if (File.Exists(MySysInfo.PathLog))
                {
                    FormUpload f = new FormUpload();
                    f.ShowDialog();
                    f.Dispose();
                }
            }
            else
            {
                // With nobody signed in, the label is emptied and the working-status line hidden.
                instance.lblUser.Text = null;
                instance.lblStatus.Visible = false;
            }
        }

        /// <summary>
        /// cBoxOperator_SelectedIndexChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cBoxOperator_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                lblInfo.Text = "权限加载中...";
                // Lets the loading text paint before the slow network calls below.
                Application.DoEvents();

                // The chosen row's four columns go into MySysInfo before the network steps,
                // because LogVersion builds its file name from UserNo.
                MySysInfo.UserNo = ds.Tables[0].Rows[cBoxOperator.SelectedIndex]["code_name"].ToString();
                MySysInfo.FlagAuthority = ds.Tables[0].Rows[cBoxOperator.SelectedIndex]["field_name"].ToString();
                MySysInfo.FlagFunction = ds.Tables[0].Rows[cBoxOperator.SelectedIndex]["remark"].ToString();
                MySysInfo.Flag = ds.Tables[0].Rows[cBoxOperator.SelectedIndex]["user_flag"].ToString();

                // Throws on failure, jumping to the catch, so LogVersion, Initial and IsRefresh
                // are skipped while the MySysInfo user fields stay set.
                GetBoxControl();

                LogVersion();

                Initial();

                // Reached only when every step above succeeded.
                MySysInfo.IsRefresh = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "异常信息",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
            finally
            {
                // Restores the selection prompt on both the success and error paths.
                lblInfo.Text = "请选择作业人员员工号\r\n后继续作业";
            }

        }

        /// <summary>
        /// button1_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click(object sender, EventArgs e)
        {
            // Shows the same upper-cased ID the operator query matches against the content column.
            MessageBox.Show(DeviceID.GetDeviceID_32().ToUpper());
        }

        /// <summary>
        /// GetBoxControl
        /// </summary>
        private void GetBoxControl()
        {
            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(MySysInfo.PathBoxControl);
                // Timeout is in milliseconds, so an unreachable server fails after about five
                // seconds.
                httpWebRequest.Timeout = 5000;
                httpWebRequest.Method = "GET";
                httpWebRequest.AllowWriteStreamBuffering = true;

                HttpWebResponse webResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                Stream s1 = webResponse.GetResponseStream();
                StreamReader streamRead = new StreamReader(s1);

                int count = 0;

                // At most three lines are read, in order, into BoxOutsource, BoxOutSelf and
                // BoxSelf; a shorter reply leaves the remaining fields unchanged, and the count
                // check stops before a fourth read.
                while (!streamRead.EndOfStream)
                {
                    if (count > 2) break;
                    if (count == 0) MySysInfo.BoxOutsource = streamRead.ReadLine();
                    if (count == 1) MySysInfo.BoxOutSelf = streamRead.ReadLine();
                    if (count == 2) MySysInfo.BoxSelf = streamRead.ReadLine();
                    count++;
                }

                streamRead.Close();
                webResponse.Close();
            }
            catch (Exception ex)
            {
                // Any failure becomes a fixed-message exception, which the selection handler
                // displays.
                throw new Exception("获取箱号管制信息出现异常，请重试。");
            }
        }

        private void LogVersion()
        {
            // The GET request itself is the record; the body is never read and every failure is
            // ignored, so selection continues regardless.
            try
            {
                // The name joins user number, version and a minute-precision timestamp with
                // hyphens and a .ver suffix, and is appended to PathVersionLog.
                string version = MySysInfo.UserNo + "-" + MySysInfo.strVersion + "-" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm") + ".ver";

                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(MySysInfo.PathVersionLog + version);

                httpWebRequest.Timeout = 5000;
                httpWebRequest.Method = "GET";
                httpWebRequest.AllowWriteStreamBuffering = true;

                HttpWebResponse webResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                Stream s1 = webResponse.GetResponseStream(); //得到原为流 

                webResponse.Close();

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// btnConnect_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConnect_Click(object sender, EventArgs e)
        {
            // Joins the network with WPA2-PSK and AES; if ConnectAP returns false or throws,
            // nothing changes and the button stays enabled for another try.
            Application.DoEvents();
            try
            {
                MyWifi myWifi = new MyWifi();

                AuthenticationMode authentication = AuthenticationMode.WPA2PSK;

                string sMsg;

                WEPStatus wEPStatus = WEPStatus.AESEnabled;

                if (myWifi.ConnectAP("warehouse-ap", "<wifi-password>", authentication, wEPStatus, out sMsg))
                {
                    // Resets the shared tick counter and disables the button so a second click
                    // cannot restart the countdown.
                    count = 0;
                    btnConnect.Enabled = false;
                    Application.DoEvents();

                    timer1.Interval = 1000;
                    timer1.Enabled = true;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Shared between the connect handler, which resets it, and the timer, which advances it
        /// once per tick.
        /// </summary>
        int count = 0;

        /// <summary>
        /// timer1_Tick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Ticks with count 0 to 7 show 8 down to 1 seconds left; at count 8, about eight
            // seconds after connecting, the timer stops, the button hides and the user is prompted
            // to press the authority button again.
            if (count >= 8)
            {
                timer1.Enabled = false;
                btnConnect.Visible = false;

                MessageBox.Show("请再次点击\r\n右上角“权限”按钮", "信息提示",
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            }
            else
            {
                btnConnect.Text = "连接中，请稍候...(" + (8 - count).ToString() + "秒)";
            }

            count++;
        }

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
            this.cBoxOperator = new System.Windows.Forms.ComboBox();
            this.lblInfo = new System.Windows.Forms.Label();
            this.pnlTitle = new System.Windows.Forms.Panel();
            this.button1 = new System.Windows.Forms.Button();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblUser = new System.Windows.Forms.Label();
            this.btnConnect = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer();
            this.pnlTitle.SuspendLayout();
            this.SuspendLayout();
            // 
            // cBoxOperator
            // 
            this.cBoxOperator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cBoxOperator.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.cBoxOperator.Location = new System.Drawing.Point(30, 67);
            this.cBoxOperator.Name = "cBoxOperator";
            this.cBoxOperator.Size = new System.Drawing.Size(180, 27);
            this.cBoxOperator.TabIndex = 0;
            this.cBoxOperator.SelectedIndexChanged += new System.EventHandler(this.cBoxOperator_SelectedIndexChanged);
            // 
            // lblInfo
            // 
            this.lblInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblInfo.BackColor = System.Drawing.Color.White;
            this.lblInfo.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.lblInfo.Location = new System.Drawing.Point(3, 100);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(234, 43);
            this.lblInfo.Text = "请选择作业人员员工号\r\n后继续作业";
            this.lblInfo.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // pnlTitle
            // 
            this.pnlTitle.BackColor = System.Drawing.Color.Aqua;
            this.pnlTitle.Controls.Add(this.button1);
            this.pnlTitle.Controls.Add(this.lblStatus);
            this.pnlTitle.Controls.Add(this.lblUser);
            this.pnlTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTitle.Location = new System.Drawing.Point(0, 0);
            this.pnlTitle.Name = "pnlTitle";
            this.pnlTitle.Size = new System.Drawing.Size(240, 45);
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.SystemColors.MenuText;
            this.button1.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.button1.Location = new System.Drawing.Point(3, 9);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(48, 25);
            this.button1.TabIndex = 2;
            this.button1.Text = "设备ID";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // lblStatus
            // 
            this.lblStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblStatus.ForeColor = System.Drawing.Color.Black;
            this.lblStatus.Location = new System.Drawing.Point(3, 27);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(234, 18);
            this.lblStatus.Text = "作业中...";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblUser
            // 
            this.lblUser.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.lblUser.ForeColor = System.Drawing.Color.Black;
            this.lblUser.Location = new System.Drawing.Point(3, 9);
            this.lblUser.Name = "lblUser";
            this.lblUser.Size = new System.Drawing.Size(234, 20);
            this.lblUser.Text = "12345 张三三";
            this.lblUser.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // btnConnect
            // 
            this.btnConnect.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.btnConnect.BackColor = System.Drawing.Color.DodgerBlue;
            this.btnConnect.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.btnConnect.Location = new System.Drawing.Point(45, 150);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(150, 22);
            this.btnConnect.TabIndex = 2;
            this.btnConnect.Text = "重新连接网络";
            this.btnConnect.Visible = false;
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // MyFunAuthority
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.btnConnect);
            this.Controls.Add(this.pnlTitle);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.cBoxOperator);
            this.Name = "MyFunAuthority";
            this.Size = new System.Drawing.Size(240, 235);
            this.pnlTitle.ResumeLayout(false);
            this.ResumeLayout(false);
        }

    }
}

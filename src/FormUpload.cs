/*
 * Small window that uploads the offline record file at MySysInfo.PathLog as soon as it appears,
 * shows either a completion message or the exception text, and then closes itself.
 */
using System;
using System.Windows.Forms;

namespace yStock
{
    /// <summary>
    /// 离线记录上传
    /// </summary>
    public class FormUpload : Form
    {
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.ProgressBar pBar;

        public FormUpload()
        {
            this.lblInfo = new System.Windows.Forms.Label();
            this.pBar = new System.Windows.Forms.ProgressBar();
            this.lblInfo.Location = new System.Drawing.Point(10, 40);
            this.lblInfo.Size = new System.Drawing.Size(220, 40);
            this.lblInfo.Text = "离线记录上传中...";
            this.pBar.Location = new System.Drawing.Point(10, 90);
            this.pBar.Size = new System.Drawing.Size(220, 20);
            this.ClientSize = new System.Drawing.Size(240, 160);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.pBar);
            this.Text = "离线记录上传";
            // The work starts from Shown rather than the constructor so the window is on screen
            // before the upload begins.
            this.Shown += new System.EventHandler(this.FormUpload_Shown);
        }

        private void FormUpload_Shown(object sender, EventArgs e)
        {
            // Lets pending paint messages run so the label and empty progress bar are drawn, since
            // the import then blocks the UI thread.
            Application.DoEvents();
            try
            {
                MyOperate.Import(MySysInfo.PathLog, pBar);
                MessageBox.Show("离线记录上传完成", "信息提示",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "错误提示",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
            // Reached after either message box, so the window closes whether the upload succeeded
            // or threw.
            this.Close();
        }
    }
}

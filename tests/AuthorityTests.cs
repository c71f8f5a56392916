/*
 * UI tests for the authority screen, driven through the shared Ui fixture, which finds controls by
 * name, runs code on the UI thread and returns the text of message boxes. They cover the start
 * screen, sign-in with its flags, the box-control download and version request, the messages for
 * an unreachable web or database server, the reconnect countdown, the device id, and the upload of
 * an offline log.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using yStock.MyControls;
using Xunit;

namespace yStock.Tests
{
    /// <summary>
    /// Tests in one xUnit collection run one after another, which these need because they share one
    /// window and the static MySysInfo.
    /// </summary>
    [Collection("ui")]
    public class AuthorityTests
    {
        private readonly Ui ui;

        public AuthorityTests(Ui ui)
        {
            this.ui = ui;
        }

        [Fact]
        public void Start_OpensOnAuthorityWithTheHandheldsOperators()
        {
            ComboBox operators = ui.Find<ComboBox>("cBoxOperator");
            // The app opens on the authority screen because FormMain's constructor shows it first.
            Assert.True(ui.Get(() => operators.Visible && operators.Parent is MyFunAuthority));
            // The operator list is copied out on the UI thread and compared in order.
            Assert.Equal(new object[] { "10001", "10002" }, ui.Get(() => { object[] items = new object[operators.Items.Count]; operators.Items.CopyTo(items, 0); return items; }));
        }

        [Fact]
        public void SignIn_SetsTheOperatorReadsBoxControlAndLogsTheVersion()
        {
            ui.SignIn("10002");

            // Operator 10002 gets the move user's authority, function M and flag 1.
            Assert.Equal("inv_move_user", MySysInfo.FlagAuthority);
            Assert.Equal("M", MySysInfo.FlagFunction);
            Assert.Equal("1", MySysInfo.Flag);
            string[] lines = new WebClient().DownloadString(MySysInfo.PathBoxControl).Split('\n');
            // The first three lines of the box-control file become BoxOutsource, BoxOutSelf and
            // BoxSelf.
            Assert.Equal(new[] { lines[0], lines[1], lines[2] }, new[] { MySysInfo.BoxOutsource, MySysInfo.BoxOutSelf, MySysInfo.BoxSelf });
            // Sign-in requests a version path made of the operator number, a dash, strVersion and
            // a dash; the web server's request log is searched for it.
            Assert.Contains("GET /version/10002-" + MySysInfo.strVersion + "-", new WebClient().DownloadString(new Uri(new Uri(MySysInfo.PathBoxControl), "/requests.log")));
            // The user label keeps a trailing space after the operator number.
            Assert.Equal("10002 ", ui.Get(() => ui.Find<Label>("lblUser").Text));
            Assert.True(ui.Get(() => ui.Find<Label>("lblStatus").Visible));
        }

        [Fact]
        public void SignIn_WebServerUnreachable_SaysBoxControlFailed()
        {
            string path = MySysInfo.PathBoxControl;
            ui.Menu("btnAuthority");
            // Port 1 on the loopback address refuses the connection; the finally block restores
            // the path so later tests can sign in normally.
            MySysInfo.PathBoxControl = "http://127.0.0.1:1/BoxControl.txt";
            try
            {
                Assert.Equal("获取箱号管制信息出现异常，请重试。", ui.Message(ui.Choose("10001")));
            }
            finally
            {
                MySysInfo.PathBoxControl = path;
            }
        }

        [Fact]
        public void DatabaseUnreachable_ShowsMessageAndReconnectButton()
        {
            // Clearing the private singleton makes the next Instance read connect to the changed
            // server; clearing it again afterwards makes later tests reconnect to the real one.
            FieldInfo instance = typeof(MyOracleDB).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
            string server = MySysInfo.DBServer;
            instance.SetValue(null, null);
            MySysInfo.DBServer = "127.0.0.2";
            try
            {
                Assert.Equal("网络连接异常或数据库异常，请重试！", ui.Message(() => ui.Menu("btnAuthority")));
                Assert.True(ui.Get(() => ui.Find<Button>("btnConnect").Visible));
            }
            finally
            {
                MySysInfo.DBServer = server;
                instance.SetValue(null, null);
            }
        }

        [Fact]
        public void ReconnectButton_ConnectsCountsDownAndPrompts()
        {
            Button connect = ui.Find<Button>("btnConnect");
            ui.Do(() => connect.Visible = true);
            ui.Raise(connect, "OnClick", EventArgs.Empty);

            // Polls until the button shows the countdown at 8 seconds, then checks that it is
            // disabled while counting.
            Ui.Until(() => ui.Get(() => connect.Text) == "连接中，请稍候...(8秒)");
            Assert.False(ui.Get(() => connect.Enabled));
            // No action is passed, so the message checked is the one the countdown raises on its
            // own, after which the button is hidden.
            Assert.Equal("请再次点击\r\n右上角“权限”按钮", ui.Message(null));
            Assert.False(ui.Get(() => connect.Visible));
        }

        [Fact]
        public void DeviceIdButton_ShowsTheEncodedId()
        {
            ui.Menu("btnAuthority");
            // The screen shows the dashed 32-character device id in upper case; DeviceTests checks
            // the same digits in lower case from GetDeviceID_32.
            Assert.Equal("3377-33FF-3953-9B5B-1AD0-FE9C-2365-CFA9", ui.Message(ui.Find<Button>("button1").PerformClick));
        }

        [Fact]
        public void SignIn_WithOfflineLog_UploadsItOnceAndDeletesIt()
        {
            ui.Menu("btnAuthority");
            // Three records, the first two identical; each holds order, packing, status flag,
            // operator and time.
            File.WriteAllText(MySysInfo.PathLog, "T2612005,03,0,10001,2026-12-01 08:00:00\r\n"
                + "T2612005,03,0,10001,2026-12-01 08:00:00\r\nT2612005,04,3,10002,2026-12-01 09:00:00\r\n");

            Assert.Equal("离线记录上传完成", ui.Message(ui.Choose("10001")));
            // The log file is deleted once its records are imported.
            Assert.False(File.Exists(MySysInfo.PathLog));
            var rows = Ui.Db("select packing, statusflag, operate, remark, operate_time from bcd.bcd_storage where mfg_no = @p0 order by packing", "T2612005").Rows;
            // The duplicate is stored once, so two rows remain, ordered by packing and marked
            // upload in remark; the first record gives packing 03, flag 0 and operator 10001.
            Assert.Equal(2, rows.Count);
            Assert.Equal(new object[] { "03", "0", "10001", "upload", new DateTime(2026, 12, 1, 8, 0, 0) }, rows[0].ItemArray);
            Assert.Equal(new object[] { "04", "3", "10002", "upload", new DateTime(2026, 12, 1, 9, 0, 0) }, rows[1].ItemArray);
        }
    }
}

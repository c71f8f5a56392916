/*
 * Drives MyOperate's box-step calls directly against the database. Each test checks the call's
 * return value, the exact exception message it throws, and the rows it leaves in bcd.bcd_storage
 * and it.inv_store_work. A test seeds rows through Storage or Ui.Db, makes one call, then reads
 * back the newest row through Latest. The shared Ui fixture clears rows whose mfg_no starts with T
 * once per collection, so each test uses its own order number to keep its rows apart.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using yStock.MyControls;
using Xunit;

namespace yStock.Tests
{
    /// <summary>MyOperate's calls that no screen makes, as a caller makes them.</summary>
    [Collection("ui")]
    public class OperateTests
    {
        private readonly Ui ui;

        public OperateTests(Ui ui)
        {
            this.ui = ui;
            // xUnit builds a new instance for every test, so each test runs with this operator
            // number; the employee_no and log-line checks below expect it.
            MySysInfo.UserNo = "10001";
        }

        /// <summary>
        /// Reads the newest row for the box; when operate_time ties, the higher statusflag comes
        /// first. An empty result makes Rows[0] throw and fails the test.
        /// </summary>
        private static object[] Latest(string mfg, string box)
        {
            return Ui.Db("select statusflag, location from bcd.bcd_storage where mfg_no = @p0 and packing = @p1 order by operate_time desc, statusflag desc", mfg, box).Rows[0].ItemArray;
        }

        /// <summary>
        /// Seeds a step dated one day back, so Latest's order puts any row written later at the
        /// current time ahead of it.
        /// </summary>
        private static void Storage(string mfg, string box, string flag)
        {
            Ui.Db("insert into bcd.bcd_storage (mfg_no, packing, statusflag, operate_time) values (@p0, @p1, @p2, sysdate - 1)", mfg, box, flag);
        }

        /// <summary>
        /// Assert.Throws matches the exact type, so only a plain Exception passes and a derived
        /// exception fails the test.
        /// </summary>
        private static string Error(Func<bool> call)
        {
            return Assert.Throws<Exception>(() => call()).Message;
        }

        [Fact]
        public void BoxNotice_TrueWhileSomeBoxIsOnlyPacked()
        {
            Storage("T2612201", "T1", "0");
            Assert.True(MyOperate.BoxNotice());
        }

        [Fact]
        public void BoxGuide_GivesThePackPlaceOrNull()
        {
            Assert.Equal("A-01", MyOperate.BoxGuide("03"));
            Assert.Null(MyOperate.BoxGuide("98"));
        }

        [Fact]
        public void BoxPack2_RegistersANewBoxOnce()
        {
            Assert.True(MyOperate.BoxPack2("T2612202", "03"));
            // A fresh box gets step 0 with no location, which reads as DBNull rather than an empty
            // string.
            Assert.Equal(new object[] { "0", DBNull.Value }, Latest("T2612202", "03"));
            Assert.Equal("T2612202 03 已登记", Error(() => MyOperate.BoxPack2("T2612202", "03")));
        }

        [Fact]
        public void BoxLoad2_LoadsOnlyARegisteredBox()
        {
            Assert.Equal("T2612203 03 尚未登记，禁止装车", Error(() => MyOperate.BoxLoad2("T2612203", "03")));
            Storage("T2612203", "03", "0");
            Assert.True(MyOperate.BoxLoad2("T2612203", "03"));
            Assert.Equal("3", Latest("T2612203", "03")[0]);
        }

        [Fact]
        public void BoxCut_PostsThroughTheProcedureThenAccepts()
        {
            // The fixture does not clear it.spread_out_log, so this order's old rows are removed
            // first and Rows[0] is the row this call writes.
            Ui.Db("delete from it.spread_out_log where mfg_no = @p0", "T2612204");
            Assert.True(MyOperate.BoxCut("T2612204", "03"));
            Assert.Equal(new object[] { "T2612204", "03", "10001" }, Ui.Db("select mfg_no, packing, employee_no from it.spread_out_log where mfg_no = @p0", "T2612204").Rows[0].ItemArray);
            Assert.Equal("2", Latest("T2612204", "03")[0]);
            Assert.False(MyOperate.BoxCut("T2612204", "03"));
        }

        [Fact]
        public void BoxCheck_PassesANewBoxOnlyWhileItsOrderHasNoBox()
        {
            Assert.True(MyOperate.BoxCheck("T2612210", "03"));
            Storage("T2612210", "03", "0");
            // Once the order has a box on record, another box of the same order no longer passes,
            // and the recorded box itself throws.
            Assert.False(MyOperate.BoxCheck("T2612210", "04"));
            Assert.Equal("T2612210 03 已入库于03", Error(() => MyOperate.BoxCheck("T2612210", "03")));
        }

        [Fact]
        public void BoxIn_StoresALoadedBox_AnyStepOtherThanTheRulesAllowIsUnknownAndLogged()
        {
            // MySysInfo.BoxSelf is static, so this value stays for later tests until another one
            // sets it, as RuleTests does.
            MySysInfo.BoxSelf = "03";
            Storage("T2612205", "04", "3");
            Assert.True(MyOperate.BoxIn("T2612205", "04", "A0101"));
            Assert.Equal(new object[] { "4", "A0101" }, Latest("T2612205", "04"));
            try
            {
                Assert.Equal("未知异常", Error(() => MyOperate.BoxIn("T2612205", "03", "A0101")));
                // The unknown-error path writes a log line that starts with order, box, target
                // step 4 and operator; deleting the file in finally keeps later log checks reading
                // only their own line.
                Assert.StartsWith("T2612205,03,4,10001,", File.ReadAllText(MySysInfo.PathLog));
            }
            finally
            {
                File.Delete(MySysInfo.PathLog);
            }
        }

        [Fact]
        public void BoxIn2_StoresANewOrKnownBoxButNotAShippedOne()
        {
            Assert.True(MyOperate.BoxIn2("T2612206", "03", "A0101"));
            Assert.Equal(new object[] { "4", "A0101" }, Latest("T2612206", "03"));
            Assert.True(MyOperate.BoxIn2("T2612206", "03", "A0202"));
            Assert.Equal(new object[] { "4", "A0202" }, Latest("T2612206", "03"));
            Storage("T2612206", "05", "8");
            Assert.Equal("T2612206 05 已出库，请确认", Error(() => MyOperate.BoxIn2("T2612206", "05", "A0101")));
        }

        [Fact]
        public void BoxMove2_MovesAStoredBoxAndDatesTheMoveTask()
        {
            Assert.Equal("T2612207 03 未在库", Error(() => MyOperate.BoxMove2("T2612207", "03", "B0101")));
            Storage("T2612207", "03", "4");
            // The move row for this box receives today's date in real_move_date.
            Ui.Db("insert into it.inv_store_work (mfg_no, packing, move_flag) values (@p0, '03', 'M')", "T2612207");
            Assert.True(MyOperate.BoxMove2("T2612207", "03", "B0101"));
            Assert.Equal(new object[] { "6", "B0101" }, Latest("T2612207", "03"));
            Assert.Equal(DateTime.Today, Ui.Db("select real_move_date from it.inv_store_work where mfg_no = @p0", "T2612207").Rows[0][0]);
        }

        [Fact]
        public void BoxOut2_ShipsAStoredBoxThatHasAnOutTask()
        {
            Storage("T2612208", "03", "6");
            Assert.Equal("T2612208 03 无出货任务", Error(() => MyOperate.BoxOut2("T2612208", "03")));
            Ui.Db("insert into it.inv_store_work (mfg_no, packing, out_flag) values (@p0, '03', 'O')", "T2612208");
            Assert.True(MyOperate.BoxOut2("T2612208", "03"));
            // Shipping leaves the location as an empty string, not null.
            Assert.Equal(new object[] { "8", "" }, Latest("T2612208", "03"));
            Assert.Equal(DateTime.Today, Ui.Db("select real_out_date from it.inv_store_work where mfg_no = @p0", "T2612208").Rows[0][0]);
            // Box 04 has no storage row at all, yet with an out task it still ships to step 8.
            Ui.Db("insert into it.inv_store_work (mfg_no, packing, out_flag) values (@p0, '04', 'O')", "T2612208");
            Assert.True(MyOperate.BoxOut2("T2612208", "04"));
            Assert.Equal("8", Latest("T2612208", "04")[0]);
        }

        [Fact]
        public void BoxOutDirect_ShipsOnlyABoxWithNoRecord()
        {
            // Only work_type O is set here; the direct shipment stamps real_finish_date, and the
            // second call fails because the box now has a record.
            Ui.Db("insert into it.inv_store_work (mfg_no, packing, work_type) values (@p0, '03', 'O')", "T2612209");
            Assert.True(MyOperate.BoxOutDirect("T2612209", "03"));
            Assert.Equal("8", Latest("T2612209", "03")[0]);
            Assert.Equal(DateTime.Today, Ui.Db("select real_finish_date from it.inv_store_work where mfg_no = @p0", "T2612209").Rows[0][0]);
            Assert.Equal("T2612209 03 已扣帐，须依正常流程执行", Error(() => MyOperate.BoxOutDirect("T2612209", "03")));
        }

        [Fact]
        public void LoadOperators2_ListsTheMoveOutAndPackUsers()
        {
            ui.Menu("btnAuthority");
            ComboBox operators = ui.Find<ComboBox>("cBoxOperator");
            ui.Do(MyFunAuthority.LoadOperators2);
            // Sorting makes the check independent of load order; 10001 appears twice, so a user
            // found in more than one list is kept once per list.
            Assert.Equal(new[] { "10001", "10001", "10002" }, ui.Get(() => operators.Items.Cast<string>().OrderBy(s => s).ToArray()));
        }
    }
}

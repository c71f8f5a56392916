/*
 * Walks the program's screens as an operator would, through the shared Ui fixture. Each test signs
 * in, opens a menu screen and scans codes into it. It then checks the status text, the list rows
 * and the database rows that each scan leaves. A scanned code is the order number followed by the
 * two-digit box, e.g. T261200103 is order T2612001, box 03. Storage and Task seed history and work
 * rows with fixed times, so list contents and their order can be predicted.
 */
using System;
using System.IO;
using System.Linq;
using yStock.MyControls;
using Xunit;

namespace yStock.Tests
{
    [Collection("ui")]
    public class ScreenTests
    {
        private readonly Ui ui;

        public ScreenTests(Ui ui)
        {
            this.ui = ui;
        }

        /// <summary>
        /// Seeds a step with an explicit operate_time, operator 10001 and flag 1; time is parsed
        /// into a DateTime before it is bound.
        /// </summary>
        private static void Storage(string mfg, string box, string flag, string location, string time)
        {
            Ui.Db("insert into bcd.bcd_storage (mfg_no, packing, location, statusflag, operate, flag, operate_time) values (@p0, @p1, @p2, @p3, '10001', '1', @p4)",
                mfg, box, location, flag, DateTime.Parse(time));
        }

        /// <summary>
        /// When move is true, 10001 goes into move_worker, otherwise into out_worker, and the other
        /// worker column stays null.
        /// </summary>
        private static void Task(string mfg, string box, bool move)
        {
            Ui.Db("insert into it.inv_store_work (mfg_no, packing, move_worker, out_worker, pre_move_date, real_move_date, pre_out_date, real_out_date, move_flag, out_flag) "
                + "values (@p0, @p1, @p2, @p3, '2026-12-20', null, '2026-12-21', null, 'M', 'O')",
                mfg, box, move ? "10001" : null, move ? null : "10001");
        }

        [Fact]
        public void Pack_RegistersTheBoxAndListsItsHistory()
        {
            ui.SignIn("10001");
            MyFunBase pack = (MyFunBase)ui.Menu("btnPack");

            ui.Scan(pack, "T261200103");

            Assert.Equal("T2612001 03 登记完成", ui.Get(() => pack.lblStatus.Text));
            Assert.Equal(new object[] { "0", "10001", "1" },
                Ui.Db("select statusflag, operate, flag from bcd.bcd_storage where mfg_no = @p0 and packing = @p1", "T2612001", "03").Rows[0].ItemArray);
            // The history list fills after the status text is set, so the test waits for it rather
            // than reading it at once.
            Ui.Until(() => ui.Get(() => pack.sListBox2.Visible && pack.lblItemInfo.Text == "T2612001 共 1 条记录"));
            Assert.Equal(new[] { "#03 包装\r\n" }, ui.Rows(pack.sListBox2));
        }

        [Fact]
        public void Pack_Failures_ShowRegistrationErrorAndLogOnlyTheUnexpected()
        {
            // Box 04 is seeded as already packed. The three scans below then fail for different
            // reasons, yet all show the same registration-error text.
            Storage("T2612006", "04", "0", "", "2026-12-01 08:00:00");
            ui.SignIn("10001");
            MyFunBase pack = (MyFunBase)ui.Menu("btnPack");
            try
            {
                ui.Scan(pack, "T261200604");
                Assert.Equal("T2612006 04 登记异常\r\n请重新扫描箱号", ui.Get(() => pack.lblStatus.Text));
                ui.Scan(pack, "T261200601");
                Assert.Equal("T2612006 01 登记异常\r\n请重新扫描箱号", ui.Get(() => pack.lblStatus.Text));
                ui.Scan(pack, "T261200699");
                Assert.Equal("T2612006 99 登记异常\r\n请重新扫描箱号", ui.Get(() => pack.lblStatus.Text));

                // One row means none of the failed scans added a row. The log holds a single line,
                // for box 99, so the failures for 04 and 01 are not logged.
                Assert.Equal(1, Ui.Db("select * from bcd.bcd_storage where mfg_no = @p0", "T2612006").Rows.Count);
                Assert.StartsWith("T2612006,99,0,10001,", File.ReadAllText(MySysInfo.PathLog));
                Assert.Single(File.ReadAllLines(MySysInfo.PathLog));
            }
            finally
            {
                File.Delete(MySysInfo.PathLog);
            }
        }

        [Fact]
        public void Move_ListsOrdersAsksForLocationThenMovesTheBox()
        {
            Task("T2612002", "03", true);
            Storage("T2612002", "03", "4", "B0101", "2026-12-01 08:00:00");
            Storage("T2612002", "04", "0", "", "2026-12-01 08:00:00");
            ui.SignIn("10001");
            MyFunBase move = (MyFunBase)ui.Menu("btnMove");
            Assert.Contains("T2612002\r\n12/20/2026 00:00:00", ui.Rows(move.sListBox1));
            // Clears the location so the first box scan takes the ask-for-location branch,
            // whatever an earlier test left on this shared screen.
            ui.Do(() => move.Loc = null);

            ui.Scan(move, "T261200203");
            Assert.Equal("请先扫描库位", ui.Get(() => move.lblStatus.Text));
            ui.Scan(move, "B0202");
            Assert.Equal("库位： B0202\r\n请扫描箱号", ui.Get(() => move.lblStatus.Text));
            ui.Scan(move, "T261200203");
            Assert.Equal("库位： B0202\r\nT2612002 03 移库完成", ui.Get(() => move.lblStatus.Text));
            Assert.Equal(new object[] { "6", "B0202" }, Ui.Db("select statusflag, location from bcd.bcd_storage where mfg_no = @p0 and packing = @p1 order by operate_time desc", "T2612002", "03").Rows[0].ItemArray);
            try
            {
                // Box 04 is only packed, so moving it fails; the log line carries target step 6.
                ui.Scan(move, "T261200204");
                Assert.Equal("库位： B0202\r\nT2612002 04 移库异常", ui.Get(() => move.lblStatus.Text));
                Assert.StartsWith("T2612002,04,6,10001,", File.ReadAllText(MySysInfo.PathLog));
            }
            finally
            {
                File.Delete(MySysInfo.PathLog);
            }
        }

        [Fact]
        public void Ship_ListsOrdersShipsTheBoxAndListsTheLatestRows()
        {
            Task("T2612003", "05", false);
            Storage("T2612003", "05", "0", "", "2026-12-01 08:00:00");
            Storage("T2612003", "05", "3", "", "2026-12-02 08:00:00");
            Storage("T2612003", "07", "0", "", "2026-12-13 08:00:00");
            // This row belongs to another order, T2612013, and must not show up in T2612003's
            // lists.
            Storage("T2612013", "07", "3", "", "2026-12-14 08:00:00");
            ui.SignIn("10001");
            MyFunBase ship = (MyFunBase)ui.Menu("btnShipment");
            Assert.Contains("T2612003\r\n12/21/2026 00:00:00", ui.Rows(ship.sListBox1));
            // Clicks the order row found by its text, which fills sListBox2 with that order's box
            // history.
            ui.Raise(ui.Get(() => ship.sListBox1.Items[Array.IndexOf(ui.Rows(ship.sListBox1), "T2612003\r\n12/21/2026 00:00:00")]), "OnClick", EventArgs.Empty);
            Assert.Equal(new[] { "#05 包装\r\n", "#05 装车\r\n" }, ui.Rows(ship.sListBox2));

            ui.Scan(ship, "T261200305");
            Assert.Equal("T2612003 05 出库完成", ui.Get(() => ship.lblStatus.Text));
            Assert.Equal("8", Ui.Db("select max(statusflag) from bcd.bcd_storage where mfg_no = @p0 and packing = @p1", "T2612003", "05").Rows[0][0]);
            Ui.Until(() => ui.Rows(ship.sListBox2).Contains("#05 出库\r\n"));
            // After shipping, the list holds only the newest row per box, in no fixed order, so
            // rows are sorted before comparing. Box 05's pack and load rows give way to its ship
            // row.
            Assert.Equal(new[] { "#05 出库\r\n", "#07 包装\r\n" }, ui.Rows(ship.sListBox2).OrderBy(row => row));
            ui.Scan(ship, "T261200307");
            Assert.Equal("T2612003 07 出库异常\r\n请重新扫描箱号", ui.Get(() => ship.lblStatus.Text));
            // The code from the failed scan is kept in dataError.
            Assert.Equal(new[] { "T261200307" }, ui.Get(() => ship.dataError.ToArray()));
        }

        [Fact]
        public void Lists_OrderThenBoxThenMaterials_AndBackOneLevelAtATime()
        {
            Task("T2612004", "03", true);
            Task("T2612004", "04", true);
            Storage("T2612004", "03", "6", "C0101", "2026-12-01 08:00:00");
            Ui.Db("insert into it.des_out (mfg_no, packing, part_no, item, china_name, material, out_code, qty) values (@p0, '03', 'P-9', '001', '螺丝', 'M3', 'O-9', 5)", "T2612004");
            ui.SignIn("10001");
            MyFunBase move = (MyFunBase)ui.Menu("btnMove");
            int index = Array.FindIndex(ui.Rows(move.sListBox1), row => row.StartsWith("T2612004"));
            MyListMfg order = ui.Get(() => (MyListMfg)move.sListBox1.Items[index]);

            ui.Raise(order, "OnClick", EventArgs.Empty);
            // Box 04 has a task but no storage row, so its row shows no step or location, while
            // box 03 shows both.
            Assert.Equal(new[] { "#04 \r\n", "#03 移库\r\nC0101" }, ui.Rows(move.sListBox2));
            Assert.True(ui.Get(() => move.sListBox2.Visible && move.picBack.Visible));

            // Opening box 03 lists its it.des_out material rows and counts them in lblItemInfo.
            ui.Raise(ui.Get(() => move.sListBox2.Items[1]), "OnClick", EventArgs.Empty);
            Assert.Equal(new[] { "001 P-9 螺丝 M3\r\nO-9 数量 5 " }, ui.Rows(move.sListBox3));
            Assert.Equal("T2612004 #03 共 1 条记录", ui.Get(() => move.lblItemInfo.Text));

            // Each release on the back picture returns one level: first from materials to boxes,
            // then from boxes to orders, where the back picture hides.
            ui.Raise(move.picBack, "OnMouseUp", new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, 0, 0, 0));
            Assert.True(ui.Get(() => move.sListBox2.Visible && !move.sListBox3.Visible && move.picBack.Visible));
            ui.Raise(move.picBack, "OnMouseUp", new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, 0, 0, 0));
            Assert.True(ui.Get(() => move.sListBox1.Visible && !move.sListBox2.Visible && !move.picBack.Visible));
        }
    }
}

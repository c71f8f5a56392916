/*
 * Runs the pack, load and ship calls over a table of boxes, FlagBoxControl values and prior steps.
 * Each case checks either the step written or the exact error message, and whether a log line was
 * written. The constructor fixes the three box lists so that each case's box falls in a known
 * list.
 */
using System;
using System.IO;
using Xunit;

namespace yStock.Tests
{
    [Collection("ui")]
    public class RuleTests
    {
        public RuleTests(Ui ui)
        {
            MySysInfo.UserNo = "10001";
            MySysInfo.BoxOutsource = "01,02,06";
            MySysInfo.BoxOutSelf = "20,21,22,23";
            MySysInfo.BoxSelf = "03,04,05";
        }

        /// <summary>Packing (0), loading (3) or shipping (8) a box whose latest step is latest (null: no row yet).</summary>
        [Theory]
        [InlineData("T2612101", "01", "B", null, "0", "T2612101 01 直接出货，无需装箱记录", false)]
        [InlineData("T2612102", "02", "B", null, "3", null, false)]
        [InlineData("T2612103", "06", "B", null, "8", "T2612103 06 尚未入库", false)]
        [InlineData("T2612104", "20", "B", null, "0", null, false)]
        [InlineData("T2612105", "21", "B", null, "3", "T2612105 21 尚未装箱", false)]
        [InlineData("T2612106", "22", "A", null, "0", "T2612106 22 直接出货，无需装箱记录", false)]
        [InlineData("T2612107", "23", "A", null, "3", null, false)]
        [InlineData("T2612108", "04", "B", null, "8", "T2612108 04 尚未装箱", false)]
        [InlineData("T2612109", "99", "B", null, "0", "箱号不在扫描范围内", true)]
        [InlineData("T2612110", "03", "B", "0", "3", null, false)]
        [InlineData("T2612111", "03", "B", "3", "0", "T2612111 03 已转入后续作业", false)]
        [InlineData("T2612112", "03", "B", "0", "8", "T2612112 03 尚未入库", false)]
        [InlineData("T2612113", "03", "B", "4", "8", null, false)]
        public void ProcessCheck4_ByListAndStep(string mfg, string box, string flagBoxControl, string latest, string step, string error, bool logged)
        {
            // FlagBoxControl is static; it is saved here and restored in finally so that one
            // case's value does not leak into the next.
            string flag = MySysInfo.FlagBoxControl;
            MySysInfo.FlagBoxControl = flagBoxControl;
            if (latest != null)
                Ui.Db("insert into bcd.bcd_storage (mfg_no, packing, statusflag, operate_time) values (@p0, @p1, @p2, sysdate - 1)", mfg, box, latest);
            try
            {
                // Picks the call from step: 0 packs, 3 loads, anything else ships.
                Func<string, string, bool> operation = step == "0" ? MyOperate.BoxPack : step == "3" ? (Func<string, string, bool>)MyOperate.BoxLoad : MyOperate.BoxOut;
                if (error == null)
                {
                    Assert.True(operation(mfg, box));
                    // max(statusflag) is a string maximum. Every passing case writes a step above
                    // its seeded one, e.g. seeded 4 then shipped gives 8.
                    Assert.Equal(step, Ui.Db("select max(statusflag) from bcd.bcd_storage where mfg_no = @p0", mfg).Rows[0][0]);
                }
                else
                    Assert.Equal(error, Assert.Throws<Exception>(() => operation(mfg, box)).Message);
                // Only the box 99 case, which is in none of the three lists, expects a log line,
                // and that line must start with T2612109,99,0,10001,.
                Assert.Equal(logged, File.Exists(MySysInfo.PathLog) && File.ReadAllText(MySysInfo.PathLog).StartsWith(mfg + "," + box + "," + step + ",10001,"));
            }
            finally
            {
                MySysInfo.FlagBoxControl = flag;
                File.Delete(MySysInfo.PathLog);
            }
        }
    }
}

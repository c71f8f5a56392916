/*
 * Records each box's progress through packing, loading, storing, moving and shipping as rows of
 * bcd_storage, keyed by order number (MFG_NO) and box (PACKING) and tagged with a numeric
 * STATUSFLAG, and fills SmoothListBox controls from Oracle queries. The station methods BoxPack,
 * BoxLoad, BoxIn, BoxMove and BoxOut ask ProcessCheck4 whether the requested flag may follow the
 * box's highest stored flag, then append a row through InsertRecord. The check signals refusals
 * with the short messages exp1 to exp4, which each caller turns into a readable message, logging
 * anything else through Log. The "2" variants, BoxCut and BoxOutDirect read the pair's rows
 * themselves, then insert or update one row and some also stamp dates in it.inv_store_work. Import
 * reads a comma-separated file and inserts every line not already stored. State comes from the
 * MySysInfo settings and the MyOracleDB.Instance connection, and caller strings spliced into SQL
 * text first pass through SqlText.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.IO;
using MyListBox;
using Devart.Data.Oracle;

namespace yStock
{
    /// <summary>
    /// Holds only static methods and no fields. The state they share lives outside the class:
    /// MySysInfo (UserNo, Flag, PathLog, the box lists and FlagBoxControl) and the
    /// MyOracleDB.Instance and MyOracleDB2.Instance objects.
    /// </summary>
    class MyOperate
    {
        //提示有无进出料任务
        public static bool BoxNotice()
        {
            string strSql = null;
            DataSet ds = null;
            try
            {
                // The inner query takes the highest statusflag per packing over all rows, and the
                // outer filter keeps packings whose highest flag equals 0. A box with rows at 0
                // and 3 has a maximum of 3 and is not counted. The method returns true when at
                // least one box remains.
                strSql = "select * from (select max(statusflag) as statusflag from (select * from bcd_storage) u group by packing) where statusflag=0";
                ds = MyOracleDB.Instance.ExecuteQuery(strSql);
            }
            catch (Exception)
            {
                // A failed query returns false, the same answer as "no boxes", so callers cannot
                // tell the two cases apart.
                return false;
            }

            if (ds.Tables[0].Rows.Count == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        //料箱引导
        public static string BoxGuide(string strBox)
        {
            try
            {
                // Looks up the bcd_user row whose field_name is 'inv_pack_place' and whose
                // code_name equals the box. This goes through ExecuteQuery2, not ExecuteQuery like
                // the rest of the file.
                string strSql = "select * from bcd_user where field_name='inv_pack_place' and code_name='" + SqlText(strBox) + "'";
                DataSet ds = MyOracleDB.Instance.ExecuteQuery2(strSql);
                if (ds.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                else
                {
                    // Only the first matching row is read. An empty content gives null, the same
                    // result as no row at all.
                    if (!string.IsNullOrEmpty(ds.Tables[0].Rows[0]["content"].ToString())) return ds.Tables[0].Rows[0]["content"].ToString();
                    return null;
                }
            }
            catch (Exception)
            {
                // Any exception, including a failed connection, also yields null, so a null result
                // never says why no place was found.
                return null;
            }
        }

        //料箱检查
        public static bool BoxCheck(string strMfg, string strBox)
        {
            string strSql = null;
            DataSet ds = null;
            try
            {
                // First looks for the exact order-and-box pair. That branch decides between an
                // error (the pair exists) and the order-wide check below.
                strSql = "select * from bcd_storage where MFG_NO='" + SqlText(strMfg) + "' and PACKING='" + SqlText(strBox) + "'";
                ds = MyOracleDB.Instance.ExecuteQuery(strSql);
            }
            catch (Exception)
            {
                throw new Exception(strMfg + " " + strBox + " 系统或数据库异常14");
            }

            // The pair is not stored yet, so the next query looks at the order under any box.
            if (ds.Tables[0].Rows.Count == 0)    //无重复
            {
                strSql = "select * from bcd_storage where MFG_NO='" + SqlText(strMfg) + "'";    //判断要入、出库的产品是否已装箱
                ds = MyOracleDB.Instance.ExecuteQuery(strSql);
                if (ds.Tables[0].Rows.Count == 0)                                         //没装箱
                {
                    strSql = "select * from bcd_storage where MFG_NO='" + SqlText(strMfg) + "'";   //判断剩下的需要入库的产品是否已装箱
                    ds = MyOracleDB.Instance.ExecuteQuery(strSql);

                    // True only when the order has no rows in bcd_storage at all.
                    return true;
                }
                else if (ds.Tables[0].Rows.Count == 1)                                                       //单装
                {
                    // One row for the order under some other box gives false, not an exception.
                    return false;
                }
                else                                                                                     //多个装箱
                {
                    // Several rows give false too, so callers see one answer however many other
                    // boxes hold the order.
                    return false;
                }
            }
            else
            {
                // The pair already exists. With exactly one row the message names its PACKING,
                // which equals strBox because the query filtered on it. Two or more rows get the
                // generic data error instead.
                if (ds.Tables[0].Rows.Count == 1)   //有重复
                {
                    throw new Exception(strMfg + " " + strBox + " 已入库于" + ds.Tables[0].Rows[0]["PACKING"].ToString());
                }
                else
                {
                    throw new Exception(strMfg + " " + strBox + " 数据库资料异常");
                }
            }
        }

        //过站流程检查1
        private static bool ProcessCheck4(string strMfg, string strBox, string strStatusFlag)//扫描当前流水号对应的包装号
        {
            string strSql = null;
            DataSet ds = null;
            try
            {
                // Rows come back highest STATUSFLAG first, so Rows[0] below holds the furthest
                // step this pair has reached. The table is named with the bcd schema here, while
                // most other queries in this file use it unqualified.
                strSql = "select STATUSFLAG from bcd.bcd_storage where MFG_NO='" + SqlText(strMfg) + "' and PACKING='" + SqlText(strBox) + "' order by STATUSFLAG desc";
                ds = MyOracleDB.Instance.ExecuteQuery(strSql);
            }
            catch (Exception)
            {
                throw new Exception(strMfg + " " + strBox + " 系统或数据库异常15");
            }

            // No history for the pair: the allowed first step depends on which MySysInfo list
            // reports the box, tested in the order BoxOutsource, BoxOutSelf, BoxSelf. The first
            // list that finds the box decides.
            if (ds.Tables[0].Rows.Count == 0)
            {
                if (MySysInfo.BoxOutsource.IndexOf(strBox) != -1)
                {
                    // Boxes found in BoxOutsource must start at flag 3. A request for 0 throws
                    // exp3, a request for 8 throws exp1, and any other flag throws 未知异常.
                    switch (strStatusFlag)
                    {
                        case "0":
                            throw new Exception("exp3");
                        case "3":
                            return true;
                        case "8":
                            throw new Exception("exp1");
                        default:
                            throw new Exception("未知异常");
                    }
                }
                else if (MySysInfo.BoxOutSelf.IndexOf(strBox) != -1)
                {
                    // With FlagBoxControl set to "A", BoxOutSelf boxes follow the BoxOutsource
                    // rules and start at 3. With any other value they follow the BoxSelf rules and
                    // start at 0.
                    if (MySysInfo.FlagBoxControl == "A")
                    {
                        switch (strStatusFlag)
                        {
                            case "0":
                                throw new Exception("exp3");
                            case "3":
                                return true;
                            case "8":
                                throw new Exception("exp1");
                            default:
                                throw new Exception("未知异常");
                        }
                    }
                    else
                    {
                        // A first step of 3 or 8 here throws exp2, which the callers report as
                        // 尚未装箱.
                        switch (strStatusFlag)
                        {
                            case "0":
                                return true;
                            case "3":
                                throw new Exception("exp2");
                            case "8":
                                throw new Exception("exp2");
                            default:
                                throw new Exception("未知异常");
                        }
                    }
                }
                else if (MySysInfo.BoxSelf.IndexOf(strBox) != -1)
                {
                    // BoxSelf boxes must start at flag 0, and asking for 3 or 8 first throws exp2.
                    switch (strStatusFlag)
                    {
                        case "0":
                            return true;
                        case "3":
                            throw new Exception("exp2");
                        case "8":
                            throw new Exception("exp2");
                        default:
                            throw new Exception("未知异常");
                    }
                }
                else
                {
                    // A box in none of the lists throws a message that is not an exp code, so
                    // every station caller logs it through Log before rethrowing it.
                    throw new Exception("箱号不在扫描范围内");
                }
            }

            // History exists. The highest stored flag and the requested flag are compared as
            // integers, and a non-numeric value makes int.Parse throw, which callers log. A
            // request lower than the stored flag gives false, for example stored 4 and requested
            // 3, and the callers report that as 已转入后续作业.
            if (int.Parse(ds.Tables[0].Rows[0]["STATUSFLAG"].ToString()) > int.Parse(strStatusFlag))
            {
                return false;
            }
            else if (int.Parse(ds.Tables[0].Rows[0]["STATUSFLAG"].ToString()) == int.Parse(strStatusFlag))
            {
                // Equal flags are allowed only for 6, so a box can be moved again. Stored 6 with
                // requested 6 gives true, but stored 3 with requested 3 gives false.
                if (strStatusFlag == "6")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            // The upward steps let through are 0→3, 3→4 or 8, and 4 or 6→6 or 8. Any other
            // upward step, for example a latest 0 with a request for 6, throws 未知异常.
            switch (ds.Tables[0].Rows[0]["STATUSFLAG"].ToString())
            {
                // From 0, jumping straight to 8 throws exp1 instead of the generic error, so the
                // caller shows 尚未入库.
                case "0":
                    switch (strStatusFlag)
                    {
                        case "3":
                            return true;
                        case "8":
                            throw new Exception("exp1");
                        default:
                            throw new Exception("未知异常");
                    }
                case "3":
                    switch (strStatusFlag)
                    {
                        case "4":
                        case "8":
                            return true;
                        default:
                            throw new Exception("未知异常");
                    }
                case "4":
                case "6":
                    switch (strStatusFlag)
                    {
                        case "6":
                        case "8":
                            return true;
                        default:
                            throw new Exception("未知异常");
                    }
                default:
                    throw new Exception("未知异常");
            }
        }

        //过站流程检查2
        private static bool ProcessCheck3(string strMfg, string strBox, string strStatusFlag)
        {
            string strSql = null;
            DataSet ds = null;
            try
            {
                strSql = "select STATUSFLAG from bcd_storage where MFG_NO='" + SqlText(strMfg) + "' and PACKING='" + SqlText(strBox) + "' order by STATUSFLAG desc";
                ds = MyOracleDB.Instance.ExecuteQuery(strSql);
            }
            catch (Exception)
            {
                throw new Exception(strMfg + " " + strBox + " 系统或数据库异常16");
            }

            if (ds.Tables[0].Rows.Count == 0)
            {
                // Boxes whose code is in this case list must start at flag 3, and every other code
                // must start at 0. The codes are compared as exact strings, so "1" does not match
                // "01".
                switch (strBox)
                {
                    case "01":
                    case "02":
                    case "06":
                    case "09":
                    case "10":
                    case "17":
                    case "19":
                    case "30":
                    case "37":
                    case "45":
                    case "47":
                    case "50":
                    case "52":
                    case "53":
                        switch (strStatusFlag)
                        {
                            case "0":
                                throw new Exception("exp3");
                            case "3":
                                return true;
                            case "8":
                                throw new Exception("exp1");
                            default:
                                throw new Exception("未知异常");
                        }
                    default:
                        switch (strStatusFlag)
                        {
                            case "0":
                                return true;
                            case "3":
                                throw new Exception("exp2");
                            case "8":
                                throw new Exception("exp2");
                            default:
                                throw new Exception("未知异常");
                        }
                }
            }

            if (int.Parse(ds.Tables[0].Rows[0]["STATUSFLAG"].ToString()) > int.Parse(strStatusFlag))
            {
                return false;
            }
            else if (int.Parse(ds.Tables[0].Rows[0]["STATUSFLAG"].ToString()) == int.Parse(strStatusFlag))
            {
                if (strStatusFlag == "6")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            // A stored flag of 4 or 6 reaches the default case, so any higher request from there
            // throws 未知异常. Stored 4 with requested 8 is an example.
            switch (ds.Tables[0].Rows[0]["STATUSFLAG"].ToString())
            {
                case "0":
                    switch (strStatusFlag)
                    {
                        case "3":
                            return true;
                        case "8":
                            throw new Exception("exp1");
                        default:
                            throw new Exception("未知异常");
                    }
                case "3":
                    switch (strStatusFlag)
                    {
                        case "8":
                            return true;
                        default:
                            throw new Exception("未知异常");
                    }
                default:
                    throw new Exception("未知异常");
            }
        }

        //过站流程检查3
        private static bool ProcessCheck2(string strMfg, string strBox, string strStatusFlag, string strOperator, string strDate)
        {
            string strSql = null;
            DataSet ds = null;
            try
            {
                // Matches on order, box and flag together, with the flag compared as quoted text.
                // This is the only check Import uses: it blocks exact duplicates but does not
                // enforce the step order.
                strSql = "select * from bcd.bcd_storage where MFG_NO='" + SqlText(strMfg) + "' and PACKING='" + SqlText(strBox) + "' and STATUSFLAG='" + SqlText(strStatusFlag) + "'";
                ds = MyOracleDB.Instance.ExecuteQuery(strSql);
            }
            catch (Exception)
            {
                throw new Exception(strMfg + " " + strBox + " 系统或数据库异常17");
            }

            // True means the line is new and may be inserted. A line already stored with the same
            // flag returns false and Import skips it.
            if (ds.Tables[0].Rows.Count == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //资料入库
        static bool InsertRecord(string strMfg, string strBox, string strLoc, string strStatusFlag)
        {
            string strSql = null;
            try
            {
                // The operator is taken from MySysInfo.UserNo and the flag column from
                // MySysInfo.Flag. operate_time is sysdate, which is evaluated on the database
                // server, not on the client.
                strSql = "insert into bcd_storage(mfg_no,packing,location,statusflag,operate,flag,operate_time) values('" + SqlText(strMfg) + "','" + SqlText(strBox) + "','" + SqlText(strLoc) + "','" + SqlText(strStatusFlag) + "','" + SqlText(MySysInfo.UserNo) + "','" + SqlText(MySysInfo.Flag) + "',sysdate)";
                MyOracleDB.Instance.ExecuteCmd(strSql);
                // Returns true or throws, and never returns false.
                return true;
            }
            catch (Exception)
            {
                // The failing statement is included in the message, and the station callers pass
                // this message to Log and rethrow it unchanged.
                throw new Exception(strSql + " " + strMfg + " " + strBox + " 系统或数据库异常18");
            }
        }

        //资料转入
        static bool InsertRecord2(string strMfg, string strBox, string strLoc, string strStatusFlag, string strOperate, string strDate)
        {
            string strSql = null;
            try
            {
                string remark = "upload";
                // The remark 'upload' marks rows that came from Import. Oracle's to_date parses
                // strDate with the pattern yyyy-mm-dd hh24:mi:ss, so a file time in any other
                // layout makes the insert fail and aborts the whole import.
                strSql = "insert into bcd.bcd_storage(mfg_no,packing,location,statusflag,remark,flag,operate,operate_time) values('" + SqlText(strMfg) + "','" + SqlText(strBox) + "','" + SqlText(strLoc) + "','" + SqlText(strStatusFlag) + "','" + remark + "','" + SqlText(MySysInfo.Flag) + "','" + SqlText(strOperate) + "',to_date('" + SqlText(strDate) + "','yyyy-mm-dd hh24:mi:ss'))";
                MyOracleDB.Instance.ExecuteCmd(strSql);
                return true;
            }
            catch (Exception)
            {
                throw new Exception(strMfg + " " + strBox + " 系统或数据库异常1");
            }
        }

        //系统错误日志记录
        public static void Log(string strMfg, string strBox, string strStatusFlag)
        {
            try
            {
                // Builds one comma-separated line from order, box, flag, user and the client's
                // local time, ends it with CRLF, and passes it with MySysInfo.PathLog to
                // MyDeal.SaveLog.
                MyDeal.SaveLog(MySysInfo.PathLog, strMfg + "," + strBox + "," + strStatusFlag + "," + MySysInfo.UserNo + "," + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n");
            }
            catch (Exception)
            {
                // If logging fails, this exception, not the station's original error, is what
                // reaches the station method's caller.
                throw new Exception("系统错误日志记录异常");
            }
        }

        //资料转入/ 及时性介面
        public static bool Import(string strFilePath, ProgressBar pBar)
        {
            string strSql = "";
            try
            {
                // The whole file is read into memory before any database work starts, so a badly
                // formed line stops the import before anything has been inserted.
                FileStream fs = new FileStream(strFilePath, FileMode.Open, FileAccess.Read);
                StreamReader sr = new StreamReader(fs);
                sr.BaseStream.Seek(0, SeekOrigin.Begin);

                string line = null;
                char[] dot = new char[1] { ',' };
                string mfg_no = null;
                string packing = null;
                string statusflag = null;
                string operate = null;
                string operate_time = null;

                List<string> Boxes = new List<string>();

                while (sr.EndOfStream == false)
                {
                    line = sr.ReadLine();
                    // Each line is split on commas into order, box, flag, operator and time, in
                    // that order. Fields after the fifth are ignored. A line with fewer than five
                    // fields makes GetValue throw, which the outer catch turns into the generic
                    // message and leaves the file in place.
                    mfg_no = line.Split(dot).GetValue(0).ToString();
                    packing = line.Split(dot).GetValue(1).ToString();
                    statusflag = line.Split(dot).GetValue(2).ToString();
                    operate = line.Split(dot).GetValue(3).ToString();
                    operate_time = line.Split(dot).GetValue(4).ToString();

                    // Only the first five fields are kept, re-joined with commas. The second loop
                    // splits them again at the same positions.
                    Boxes.Add(mfg_no + "," + packing + "," + statusflag + "," + operate + "," + operate_time);
                }

                fs.Close();
                sr.Close();

                int intRow = Boxes.Count;
                // The bar's maximum equals the line count and it moves by one per line whether or
                // not the line was inserted. So it ends exactly at Maximum, for example 120 of 120
                // with 30 lines skipped.
                pBar.Maximum = intRow;
                pBar.Minimum = 0;
                pBar.Value = 0;

                for (int i = 0; i < intRow; i++)
                {
                    mfg_no = Boxes[i].Split(dot).GetValue(0).ToString();
                    packing = Boxes[i].Split(dot).GetValue(1).ToString();
                    statusflag = Boxes[i].Split(dot).GetValue(2).ToString();
                    operate = Boxes[i].Split(dot).GetValue(3).ToString();
                    operate_time = Boxes[i].Split(dot).GetValue(4).ToString();

                    // Lines already stored with the same flag are skipped. Every other line is
                    // inserted with an empty location and its own flag, operator and time, and is
                    // not checked against the step order.
                    if (ProcessCheck2(mfg_no, packing, statusflag, operate, operate_time))
                    {
                        if (!(InsertRecord2(mfg_no, packing, "", statusflag, operate, operate_time)))
                        {

                        }
                    }

                    pBar.Value += 1;
                }

                // The file is deleted only after every line has been handled. If a line throws,
                // the lines before it stay inserted and the file stays, so a rerun skips those
                // lines as duplicates through ProcessCheck2.
                File.Delete(strFilePath);

                return true;
            }
            catch (Exception)
            {
                // Every failure, whether from the file, the parsing or the database, collapses
                // into this one message.
                throw new Exception("系统或数据库异常，请后续再试。");
            }
        }

        //包装作业
        public static bool BoxPack(string strMfg, string strBox)
        {
            try
            {
                // Asks for flag 0. A false answer means the box has already moved on, and exp4 is
                // thrown inside the try so this method's own catch translates it like the codes
                // that come from the check.
                if (ProcessCheck4(strMfg, strBox, "0"))
                {
                    if (!(InsertRecord(strMfg, strBox, "", "0")))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    throw new Exception("exp4");
                }
            }
            catch (Exception ee)
            {
                // The exp codes become readable messages built from order and box. Any other
                // message, such as a database error or a box outside all lists, is logged with
                // flag 0 and rethrown as a new exception with the same text.
                switch (ee.Message)
                {
                    case "exp1":
                        throw new Exception(strMfg + " " + strBox + " 尚未入库");
                    case "exp2":
                        throw new Exception(strMfg + " " + strBox + " 尚未装箱");
                    case "exp3":
                        throw new Exception(strMfg + " " + strBox + " 直接出货，无需装箱记录");
                    case "exp4":
                        throw new Exception(strMfg + " " + strBox + " 已转入后续作业");
                    default:
                        {
                            Log(strMfg, strBox, "0");       //系统错误日志记录
                            throw new Exception(ee.Message);
                        }
                }
            }
        }

        //包装作业
        public static bool BoxPack2(string strMfg, string strBox)
        {
            string strSql = null;
            DataSet ds = null;
            try
            {
                // Unlike BoxPack, this performs no step check. Any stored row for the pair,
                // whatever its flag, blocks the insert.
                strSql = "select STATUSFLAG from bcd_storage where MFG_NO='" + SqlText(strMfg) + "' and PACKING='" + SqlText(strBox) + "'";
                ds = MyOracleDB.Instance.ExecuteQuery(strSql);
            }
            catch (Exception)
            {
                throw new Exception(strMfg + " " + strBox + " 系统或数据库异常2");
            }

            if (ds.Tables[0].Rows.Count == 0)
            {
                try
                {
                    // Inserts flag 0 with no location and no flag column, so MySysInfo.Flag is not
                    // recorded here, unlike in InsertRecord.
                    strSql = "insert into bcd_storage(mfg_no,packing,statusflag,operate,operate_time) values('" + SqlText(strMfg) + "','" + SqlText(strBox) + "','0','" + SqlText(MySysInfo.UserNo) + "',sysdate)";
                    MyOracleDB.Instance.ExecuteCmd(strSql);
                    return true;
                }
                catch (Exception)
                {
                    throw new Exception(strMfg + " " + strBox + " 系统或数据库异常3");
                }
            }
            else
            {
                throw new Exception(strMfg + " " + strBox + " 已登记");
            }
        }

        //装车
        public static bool BoxLoad(string strMfg, string strBox)
        {
            try
            {
                // Asks for flag 3. From an empty history this is the first step for BoxOutsource
                // boxes, and from a stored 0 it is the next one. The catch below maps the codes
                // the same way BoxPack does.
                if (ProcessCheck4(strMfg, strBox, "3"))
                {
                    if (!(InsertRecord(strMfg, strBox, "", "3")))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    throw new Exception("exp4");
                }
            }
            catch (Exception e)
            {
                switch (e.Message)
                {
                    case "exp1":
                        throw new Exception(strMfg + " " + strBox + " 尚未入库");
                    case "exp2":
                        throw new Exception(strMfg + " " + strBox + " 尚未装箱");
                    case "exp3":
                        throw new Exception(strMfg + " " + strBox + " 直接出货，无需装箱记录");
                    case "exp4":
                        throw new Exception(strMfg + " " + strBox + " 已转入后续作业");
                    default:
                        {
                            Log(strMfg, strBox, "3");       //系统错误日志记录
                            throw new Exception(e.Message);
                        }
                }
            }
        }

        //装车
        public static bool BoxLoad2(string strMfg, string strBox)
        {
            string strSql = null;
            DataSet ds = null;
            try
            {
                strSql = "select STATUSFLAG from bcd_storage where MFG_NO='" + SqlText(strMfg) + "' and PACKING='" + SqlText(strBox) + "'";
                ds = MyOracleDB.Instance.ExecuteQuery(strSql);
            }
            catch (Exception)
            {
                throw new Exception(strMfg + " " + strBox + " 系统或数据库异常4");
            }

            // At least one row for the pair must exist. Its flag is not examined, so a second call
            // adds another flag-3 row.
            if (ds.Tables[0].Rows.Count == 0)
            {
                throw new Exception(strMfg + " " + strBox + " 尚未登记，禁止装车");
            }
            else
            {
                try
                {
                    strSql = "insert into bcd_storage(mfg_no,packing,statusflag,operate,operate_time) values('" + SqlText(strMfg) + "','" + SqlText(strBox) + "','3','" + SqlText(MySysInfo.UserNo) + "',sysdate)";
                    MyOracleDB.Instance.ExecuteCmd(strSql);

                    return true;
                }
                catch (Exception)
                {
                    throw new Exception(strMfg + " " + strBox + " 系统或数据库异常5");
                }
            }
        }

        //验收
        public static bool BoxCut(string strMfg, string strBox)
        {
            // This method has no try around its queries, so database errors reach the caller as
            // they are, without an added message or a log entry.
            string strSql = "select STATUSFLAG from bcd_storage where MFG_NO='" + SqlText(strMfg) + "' and PACKING='" + SqlText(strBox) + "'";
            DataSet ds = MyOracleDB.Instance.ExecuteQuery(strSql);

            if (ds.Tables[0].Rows.Count == 0)
            {
                // With no stored rows, the flag-2 row is inserted only when
                // MyOracleDB2.Instance.ExecuteCmd returns true. Otherwise the method throws 扣帐失败.
                if (MyOracleDB2.Instance.ExecuteCmd(strMfg, strBox, MySysInfo.UserNo))
                {
                    strSql = "insert into bcd_storage(mfg_no,packing,statusflag) values('" + SqlText(strMfg) + "','" + SqlText(strBox) + "','2')";
                    MyOracleDB.Instance.ExecuteCmd(strSql);

                    return true;
                }
                else
                {
                    throw new Exception(strMfg + " " + strBox + " 扣帐失败");
                }
            }
            else if (ds.Tables[0].Rows.Count == 1)
            {
                // With exactly one row, a flag of 2 or more returns false and nothing is posted.
                // For example, a box whose single row holds 4 is left alone.
                if (int.Parse(ds.Tables[0].Rows[0]["STATUSFLAG"].ToString()) >= 2)
                {
                    return false;
                }
                else
                {
                    // The result of this call is ignored, so the update to 2 runs whatever it
                    // returns, unlike the empty-history branch above.
                    MyOracleDB2.Instance.ExecuteCmd(strMfg, strBox, MySysInfo.UserNo);
                    strSql = "update bcd_storage set STATUSFLAG=2 where MFG_NO='" + SqlText(strMfg) + "' and PACKING='" + SqlText(strBox) + "'";
                    MyOracleDB.Instance.ExecuteCmd(strSql);

                    return true;
                }
            }
            else
            {
                // Two or more rows land here. The station methods append a row per step, so a box
                // that went through BoxPack and then BoxLoad has two rows and gets this error.
                throw new Exception(strMfg + " " + strBox + " 数据库资料异常6");
            }
        }

        //入库
        public static bool BoxIn(string strMfg, string strBox, string strLoc)
        {
            try
            {
                // Asks for flag 4 and stores the given location. This is allowed only after a
                // stored 3, per ProcessCheck4.
                if (ProcessCheck4(strMfg, strBox, "4"))
                {
                    if (!(InsertRecord(strMfg, strBox, strLoc, "4")))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    // This message is not an exp code, so the catch below sends it to the default
                    // case, where it is logged with flag 4 and rethrown unchanged.
                    throw new Exception(strMfg + " " + strBox + " 已转入后续作业");
                }
            }
            catch (Exception e)
            {
                switch (e.Message)
                {
                    case "exp1":
                        throw new Exception(strMfg + " " + strBox + " 尚未入库");
                    case "exp2":
                        throw new Exception(strMfg + " " + strBox + " 尚未装箱");
                    case "exp3":
                        throw new Exception(strMfg + " " + strBox + " 直接出货，无需装箱记录");
                    default:
                        {
                            Log(strMfg, strBox, "4");       //系统错误日志记录
                            throw new Exception(e.Message);
                        }
                }
            }
        }

        //入库
        public static bool BoxIn2(string strMfg, string strBox, string strLoc)
        {
            string strSql = null;
            DataSet ds = null;
            try
            {
                strSql = "select STATUSFLAG from bcd_storage where MFG_NO='" + SqlText(strMfg) + "' and PACKING='" + SqlText(strBox) + "'";
                ds = MyOracleDB.Instance.ExecuteQuery(strSql);
            }
            catch (Exception e)
            {
                // Unlike the numbered messages elsewhere, both catches in this method append the
                // inner error text.
                throw new Exception(strMfg + " " + strBox + " 系统或数据库异常" + e.Message);
            }

            if (ds.Tables[0].Rows.Count == 0)
            {
                try
                {
                    strSql = "insert into bcd_storage(mfg_no,packing,location,statusflag,operate,operate_time) values('" + SqlText(strMfg) + "','" + SqlText(strBox) + "','" + SqlText(strLoc) + "','4','" + SqlText(MySysInfo.UserNo) + "',sysdate)";
                    MyOracleDB.Instance.ExecuteCmd(strSql);

                    return true;
                }
                catch (Exception e)
                {
                    throw new Exception(strMfg + " " + strBox + " 系统或数据库异常" + e.Message);
                }
            }
            else if (ds.Tables[0].Rows.Count == 1)
            {
                // With one row, flag 8 is refused. Any other flag is overwritten in place with 4,
                // the new location, the current user and sysdate, so this variant keeps a single
                // row instead of appending one.
                if ((int.Parse(ds.Tables[0].Rows[0]["STATUSFLAG"].ToString()) == 8))
                {
                    throw new Exception(strMfg + " " + strBox + " 已出库，请确认");
                }
                else
                {
                    strSql = "update bcd_storage set location='" + SqlText(strLoc) + "',statusflag=4,operate='" + SqlText(MySysInfo.UserNo) + "',operate_time=sysdate where MFG_NO='" + SqlText(strMfg) + "' and PACKING='" + SqlText(strBox) + "'";
                    MyOracleDB.Instance.ExecuteCmd(strSql);

                    return true;
                }
            }
            else
            {
                throw new Exception(strMfg + " " + strBox + " 数据库资料异常");
            }
        }

        //搬运
        public static bool BoxMove(string strMfg, string strBox, string strLoc)
        {
            try
            {
                // Asks for flag 6. It is allowed after a stored 4 or 6, and stored 6 with
                // requested 6 is the one equal-flag case ProcessCheck4 accepts.
                if (ProcessCheck4(strMfg, strBox, "6"))
                {
                    if (!(InsertRecord(strMfg, strBox, strLoc, "6")))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    // As in BoxIn, this readable message goes to the default case and is logged
                    // with flag 6.
                    throw new Exception(strMfg + " " + strBox + " 已转入后续作业");
                }
            }
            catch (Exception e)
            {
                switch (e.Message)
                {
                    case "exp1":
                        throw new Exception(strMfg + " " + strBox + " 尚未入库");
                    case "exp2":
                        throw new Exception(strMfg + " " + strBox + " 尚未装箱");
                    case "exp3":
                        throw new Exception(strMfg + " " + strBox + " 直接出货，无需装箱记录");
                    default:
                        {
                            Log(strMfg, strBox, "6");       //系统错误日志记录
                            throw new Exception(e.Message);
                        }
                }
            }
        }

        //搬运
        public static bool BoxMove2(string strMfg, string strBox, string strLoc)
        {
            string strSql = null;
            DataSet ds = null;
            try
            {
                strSql = "select STATUSFLAG from bcd_storage where MFG_NO='" + SqlText(strMfg) + "' and PACKING='" + SqlText(strBox) + "'";
                ds = MyOracleDB.Instance.ExecuteQuery(strSql);
            }
            catch (Exception)
            {
                throw new Exception(strMfg + " " + strBox + " 系统或数据库异常7");
            }

            if (ds.Tables[0].Rows.Count == 0)
            {
                throw new Exception(strMfg + " " + strBox + " 未在库");
            }
            else if (ds.Tables[0].Rows.Count == 1)
            {
                // Only a single row at 4 or 6 may be moved. Any other flag returns false without a
                // message.
                if (int.Parse(ds.Tables[0].Rows[0]["STATUSFLAG"].ToString()) == 4 || int.Parse(ds.Tables[0].Rows[0]["STATUSFLAG"].ToString()) == 6)
                {
                    try
                    {
                        // The row is updated in place to 6 with the new location. The next
                        // statement then stamps real_move_date in it.inv_store_work with the
                        // client's date as yyyy-MM-dd text, only for rows with move_flag 'M'.
                        strSql = "update bcd_storage set STATUSFLAG=6,LOCATION='" + SqlText(strLoc) + "' where MFG_NO='" + SqlText(strMfg) + "' and PACKING='" + SqlText(strBox) + "'";
                        MyOracleDB.Instance.ExecuteCmd(strSql);

                        strSql = "update it.inv_store_work set real_move_date='" + DateTime.Now.ToString("yyyy-MM-dd") + "' where MFG_NO='" + SqlText(strMfg) + "' and PACKING='" + SqlText(strBox) + "' and move_flag='M'";
                        MyOracleDB.Instance.ExecuteCmd(strSql);

                        return true;
                    }
                    catch (Exception)
                    {
                        throw new Exception(strMfg + " " + strBox + " 系统或数据库异常8");
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                throw new Exception(strMfg + " " + strBox + " 数据库资料异常");
            }
        }

        //出库
        public static bool BoxOut(string strMfg, string strBox)
        {
            try
            {
                // Asks for flag 8. ProcessCheck4 allows that after 3, 4 or 6, and a first step
                // straight to 8 throws exp1 or exp2 depending on the box list.
                if (ProcessCheck4(strMfg, strBox, "8"))
                {
                    if (!(InsertRecord(strMfg, strBox, "", "8")))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    throw new Exception("exp4");
                }
            }
            catch (Exception e)
            {
                switch (e.Message)
                {
                    case "exp1":
                        throw new Exception(strMfg + " " + strBox + " 尚未入库");
                    case "exp2":
                        throw new Exception(strMfg + " " + strBox + " 尚未装箱");
                    case "exp3":
                        throw new Exception(strMfg + " " + strBox + " 直接出货，无需装箱记录");
                    case "exp4":
                        throw new Exception(strMfg + " " + strBox + " 已转入后续作业");
                    default:
                        {
                            Log(strMfg, strBox, "8");       //系统错误日志记录
                            throw new Exception(e.Message);
                        }
                }
            }
        }

        //出库
        public static bool BoxOut2(string strMfg, string strBox)
        {
            string strSql = null;
            DataSet ds = null;
            try
            {
                // Shipping needs a task: a row in it.inv_store_work for this pair with out_flag
                // 'O'. Without one, the method throws 无出货任务 before bcd_storage is read.
                strSql = "select * from it.inv_store_work where MFG_NO='" + SqlText(strMfg) + "' and PACKING='" + SqlText(strBox) + "' and out_flag='O'";
                ds = MyOracleDB.Instance.ExecuteQuery(strSql);
            }
            catch (Exception)
            {
                throw new Exception(strMfg + " " + strBox + " 系统或数据库异常9");
            }

            if (ds.Tables[0].Rows.Count == 0)
            {
                throw new Exception(strMfg + " " + strBox + " 无出货任务");
            }

            try
            {
                strSql = "select STATUSFLAG from bcd_storage where MFG_NO='" + SqlText(strMfg) + "' and PACKING='" + SqlText(strBox) + "'";
                ds = MyOracleDB.Instance.ExecuteQuery(strSql);
            }
            catch (Exception)
            {
                throw new Exception(strMfg + " " + strBox + " 系统或数据库异常10");
            }

            // No storage row: it inserts flag 8 with no location and stamps real_out_date. These
            // two statements sit outside any try, so their errors reach the caller without the
            // numbered message.
            if (ds.Tables[0].Rows.Count == 0)
            {
                strSql = "insert into bcd_storage(mfg_no,packing,statusflag) values('" + SqlText(strMfg) + "','" + SqlText(strBox) + "','8')";
                MyOracleDB.Instance.ExecuteCmd(strSql);

                strSql = "update it.inv_store_work set real_out_date='" + DateTime.Now.ToString("yyyy-MM-dd") + "' where MFG_NO='" + SqlText(strMfg) + "' and PACKING='" + SqlText(strBox) + "' and out_flag='O'";
                MyOracleDB.Instance.ExecuteCmd(strSql);

                return true;
            }
            else if (ds.Tables[0].Rows.Count == 1)
            {
                // A single row at 4 or 6 is set to 8 with its location cleared. Any other flag,
                // such as 0 or 3, returns false.
                if (int.Parse(ds.Tables[0].Rows[0]["STATUSFLAG"].ToString()) == 4 || int.Parse(ds.Tables[0].Rows[0]["STATUSFLAG"].ToString()) == 6)
                {
                    try
                    {
                        strSql = "update bcd_storage set STATUSFLAG=8,LOCATION='' where MFG_NO='" + SqlText(strMfg) + "' and PACKING='" + SqlText(strBox) + "'";
                        MyOracleDB.Instance.ExecuteCmd(strSql);

                        strSql = "update it.inv_store_work set real_out_date='" + DateTime.Now.ToString("yyyy-MM-dd") + "' where MFG_NO='" + SqlText(strMfg) + "' and PACKING='" + SqlText(strBox) + "' and out_flag='O'";
                        MyOracleDB.Instance.ExecuteCmd(strSql);

                        return true;
                    }
                    catch (Exception)
                    {
                        throw new Exception(strMfg + " " + strBox + " 系统或数据库异常11");
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                throw new Exception(strMfg + " " + strBox + " 数据库资料异常");
            }
        }

        //直接出货
        public static bool BoxOutDirect(string strMfg, string strBox)
        {
            string strSql = null;
            DataSet ds = null;
            try
            {
                strSql = "select STATUSFLAG from bcd_storage where MFG_NO='" + SqlText(strMfg) + "' and PACKING='" + SqlText(strBox) + "'";
                ds = MyOracleDB.Instance.ExecuteQuery(strSql);
            }
            catch (Exception)
            {
                throw new Exception(strMfg + " " + strBox + " 系统或数据库异常12");
            }

            // Direct shipping applies only to a pair with no stored rows. It inserts flag 8 and
            // then, only if a matching task exists, stamps real_finish_date. The task is matched
            // on work_type 'O', not on out_flag as BoxOut2 does.
            if (ds.Tables[0].Rows.Count == 0)
            {
                try
                {
                    strSql = "insert into bcd_storage(mfg_no,packing,statusflag) values('" + SqlText(strMfg) + "','" + SqlText(strBox) + "','8')";
                    MyOracleDB.Instance.ExecuteCmd(strSql);

                    strSql = "select * from it.inv_store_work where MFG_NO='" + SqlText(strMfg) + "' and PACKING='" + SqlText(strBox) + "' and work_type='O'";
                    ds = MyOracleDB.Instance.ExecuteQuery(strSql);
                    if (ds.Tables[0].Rows.Count != 0)
                    {
                        strSql = "update it.inv_store_work set real_finish_date='" + DateTime.Now.ToString("yyyy-MM-dd") + "' where MFG_NO='" + SqlText(strMfg) + "' and PACKING='" + SqlText(strBox) + "' and work_type='O'";
                        MyOracleDB.Instance.ExecuteCmd(strSql);
                    }

                    return true;
                }
                catch (Exception)
                {
                    throw new Exception(strMfg + " " + strBox + " 系统或数据库异常13");
                }
            }
            else
            {
                // Any existing row refuses direct shipping, and a single row points the user to
                // the normal flow.
                if (ds.Tables[0].Rows.Count == 1)
                {
                    throw new Exception(strMfg + " " + strBox + " 已扣帐，须依正常流程执行");
                }
                else
                {
                    throw new Exception(strMfg + " " + strBox + " 数据库资料异常");
                }
            }
        }

        //列出出货单号
        public static void LoadMfgs(SmoothListBox smoothListBox, int intShowMode)
        {
            ItemsClear(smoothListBox);
            System.Windows.Forms.Label lblInfo = null;

            // Walks the parent's controls by name: it shows sListBox1, hides sListBox2 and
            // sListBox3, hides picBack and finds lblItemInfo inside pnlBottom. Without that label,
            // lblInfo stays null and the next assignment throws outside the try.
            foreach (System.Windows.Forms.Control ctrl in smoothListBox.Parent.Controls)
            {
                if (ctrl.Name == "sListBox1")
                {
                    ctrl.Visible = true;
                }
                else if (ctrl.Name == "sListBox2")
                {
                    ctrl.Visible = false;
                }
                else if (ctrl.Name == "sListBox3")
                {
                    ctrl.Visible = false;
                }
                else if (ctrl.Name == "pnlBottom")
                {
                    ctrl.Visible = true;

                    foreach (System.Windows.Forms.Control ctrl02 in ctrl.Controls)
                    {
                        if (ctrl02.Name == "lblItemInfo")
                        {
                            lblInfo = ctrl02 as System.Windows.Forms.Label;
                        }
                        else if (ctrl02.Name == "picBack")
                        {
                            ctrl02.Visible = false;
                        }
                    }
                }
            }

            lblInfo.Text = "加载中...";
            // Lets the window repaint the loading text before the query blocks the UI thread.
            Application.DoEvents();

            try
            {
                string strSql = null;
                // Mode 1 lists orders with open move tasks for the current user, and mode 2 lists
                // orders with open ship tasks. Any other mode leaves strSql null, and whatever
                // ExecuteQuery then throws is caught below and shown in a message box.
                switch (intShowMode)
                {
                    case 1:
                        // An open task is one whose real date is still empty. Orders are listed
                        // by their earliest planned date, then by number.
                        strSql = "select distinct mfg_no,min(pre_move_date) as pre_move_date from it.inv_store_work where move_worker='" + SqlText(MySysInfo.UserNo) + "' and REAL_MOVE_DATE is null group by mfg_no order by pre_move_date,mfg_no";
                        break;
                    case 2:
                        // Same as mode 1 but uses the ship columns: out_worker, pre_out_date and
                        // real_out_date.
                        strSql = "select distinct mfg_no,min(pre_out_date) as pre_out_date from it.inv_store_work where out_worker='" + SqlText(MySysInfo.UserNo) + "' and real_out_date is null group by mfg_no order by pre_out_date,mfg_no";
                        break;
                }

                DataSet ds = MyOracleDB.Instance.ExecuteQuery(strSql);

                // Each row becomes one MyListMfg item showing the order and its earliest planned
                // date. The three empty strings fill the remaining text slots.
                switch (intShowMode)
                {
                    case 1:
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            //新增
                            smoothListBox.AddItem(new MyControls.MyListMfg(ds.Tables[0].Rows[i]["mfg_no"].ToString(), ds.Tables[0].Rows[i]["pre_move_date"].ToString(), "", "", "", Properties.Resources.splay_up, Properties.Resources.splan));
                        }
                        break;
                    case 2:
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            //新增
                            smoothListBox.AddItem(new MyControls.MyListMfg(ds.Tables[0].Rows[i]["mfg_no"].ToString(), ds.Tables[0].Rows[i]["pre_out_date"].ToString(), "", "", "", Properties.Resources.splay_up, Properties.Resources.splan));
                        }
                        break;
                }

                // The count is read back from the list's Items, so it reflects what the list holds
                // after the adds.
                lblInfo.Text = "共 " + smoothListBox.Items.Count.ToString() + " 条记录";
            }
            catch (Exception ee)
            {
                lblInfo.Text = "加载失败";
                MessageBox.Show(ee.Message);
            }
        }

        //列出该出货单号货箱
        public static void LoadBoxes(SmoothListBox smoothListBox, string strMfg, string strBox,int intShowMode)
        {
            // An empty order number returns at once, before the list is cleared or any control is
            // touched.
            if (string.IsNullOrEmpty(strMfg)) return;

            ItemsClear(smoothListBox);

            System.Windows.Forms.Label lblInfo = null;
            System.Windows.Forms.PictureBox picBack = null;

            // Shows sListBox2 and hides the other two lists. lblItemInfo and picBack must exist
            // inside pnlBottom, or the later uses of lblInfo and picBack throw.
            foreach (System.Windows.Forms.Control ctrl in smoothListBox.Parent.Controls)
            {
                if (ctrl.Name == "sListBox1")
                {
                    ctrl.Visible = false;
                }
                else if (ctrl.Name == "sListBox2")
                {
                    ctrl.Visible = true;
                }
                else if (ctrl.Name == "sListBox3")
                {
                    ctrl.Visible = false;
                }
                else if (ctrl.Name == "pnlBottom")
                {
                    ctrl.Visible = true;

                    foreach (System.Windows.Forms.Control ctrl02 in ctrl.Controls)
                    {
                        if (ctrl02.Name == "lblItemInfo")
                        {
                            lblInfo = ctrl02 as System.Windows.Forms.Label;
                        }
                        else if (ctrl02.Name == "picBack")
                        {
                            picBack = ctrl02 as System.Windows.Forms.PictureBox;
                        }
                    }
                }
            }

            lblInfo.Text = "加载中...";
            Application.DoEvents();

            string strSql = null;
            DataSet ds;
            // Modes 1, 4 and 5 read bcd_storage joined to it.bcd_code on statusflag = code_name,
            // so rows without a matching code are dropped. Mode 1 lists every stored row of the
            // order, mode 4 lists one box's history newest first, and mode 5 keeps each box's
            // latest row.
            switch (intShowMode)
            {
                case 1:
                    strSql = "select bcd_storage.packing as packing,bcd_storage.location as location,it.bcd_code.content as content from (bcd_storage cross join it.bcd_code) where bcd_storage.mfg_no='" + SqlText(strMfg) + "' and bcd_storage.statusflag=it.bcd_code.code_name order by packing";
                    break;
                case 2:
                    // Modes 2 and 3 start from the user's tasks in inv_store_work and left-join
                    // storage and code. A box with no storage rows still appears with empty
                    // location and status, and a box with several rows appears once per row.
                    strSql = "SELECT a.mfg_no, a.packing, b.location,  c.content FROM it.inv_store_work a LEFT JOIN bcd_storage b ON b.mfg_no = a.mfg_no AND b.packing = a.packing LEFT JOIN it.bcd_code c ON b.statusflag = c.code_name where a.mfg_no='" + SqlText(strMfg) + "' and a.move_worker='" + SqlText(MySysInfo.UserNo) + "' order by b.statusflag,a.packing";
                    break;
                case 3:
                    strSql = "SELECT a.mfg_no, a.packing, b.location, c.content FROM inv_store_work a LEFT JOIN bcd_storage b ON b.mfg_no = a.mfg_no AND b.packing = a.packing LEFT JOIN it.bcd_code c ON b.statusflag = c.code_name where a.mfg_no='" + SqlText(strMfg) + "' and a.out_worker='" + SqlText(MySysInfo.UserNo) + "' order by b.statusflag,a.packing";
                    break;
                case 4:
                    strSql = "select bcd_storage.packing as packing,bcd_storage.location as location,it.bcd_code.content as content from (bcd_storage cross join it.bcd_code) where bcd_storage.mfg_no='" + SqlText(strMfg) + "' and bcd_storage.packing='" + SqlText(strBox) + "' and bcd_storage.statusflag=it.bcd_code.code_name order by operate_time desc";
                    break;
                case 5:
                    // The latest row per packing is picked by matching the max operate_time of the
                    // same order and packing. Two rows of one box sharing that time both show.
                    strSql = "select * from (select bcd_storage.mfg_no as mfg_no,bcd_storage.packing as packing,bcd_storage.location as location,bcd_storage.operate_time as operate_time,it.bcd_code.content as content from (bcd_storage cross join it.bcd_code) where bcd_storage.mfg_no='" + SqlText(strMfg) + "' and bcd_storage.statusflag=it.bcd_code.code_name order by operate_time desc) t where operate_time in(select max(operate_time) from (select * from bcd_storage) u where u.mfg_no=t.mfg_no and u.packing=t.packing)";
                    break;
            }

            // There is no try in this method, so a query error, or a null statement from a mode
            // outside 1 to 5, reaches the caller with the label still showing 加载中.
            ds = MyOracleDB.Instance.ExecuteQuery(strSql);

            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                //新增
                smoothListBox.AddItem(new MyControls.MyListBoxes(strMfg, ds.Tables[0].Rows[i]["packing"].ToString(), ds.Tables[0].Rows[i]["location"].ToString(), ds.Tables[0].Rows[i]["content"].ToString(), Properties.Resources.splay_up, Properties.Resources.sbox));
            }

            lblInfo.Text = strMfg + " 共 " + smoothListBox.Items.Count.ToString() + " 条记录";

            // The back picture stays hidden for the modes opened from a plain order or box (1, 4,
            // 5) and is shown for the task views (2, 3).
            if (intShowMode == 1 || intShowMode == 4 || intShowMode == 5)
            {
                picBack.Visible = false;
            }
            else
            {
                picBack.Visible = true;
            }
        }

        //列出料箱里所有料号
        public static void LoadMaterials(SmoothListBox smoothListBox, string strMfg, string strBox)
        {
            // Both order and box are needed. If either is missing, the method returns without
            // changing the display.
            if (string.IsNullOrEmpty(strMfg) || string.IsNullOrEmpty(strBox)) return;

            ItemsClear(smoothListBox);

            System.Windows.Forms.Label lblInfo = null;
            System.Windows.Forms.PictureBox picBack = null;

            // Shows sListBox3 and hides the other two lists, the same way LoadMfgs and LoadBoxes
            // switch between the three views.
            foreach (System.Windows.Forms.Control ctrl in smoothListBox.Parent.Controls)
            {
                if (ctrl.Name == "sListBox1")
                {
                    ctrl.Visible = false;
                }
                else if (ctrl.Name == "sListBox2")
                {
                    ctrl.Visible = false;
                }
                else if (ctrl.Name == "sListBox3")
                {
                    ctrl.Visible = true;
                }
                else if (ctrl.Name == "pnlBottom")
                {
                    ctrl.Visible = true;

                    foreach (System.Windows.Forms.Control ctrl02 in ctrl.Controls)
                    {
                        if (ctrl02.Name == "lblItemInfo")
                        {
                            lblInfo = ctrl02 as System.Windows.Forms.Label;
                        }
                        else if (ctrl02.Name == "picBack")
                        {
                            picBack = ctrl02 as System.Windows.Forms.PictureBox;
                        }
                    }
                }
            }

            lblInfo.Text = "加载中...";
            Application.DoEvents();

            try
            {
                // Reads the parts listed in it.des_out for this order and box, ordered by part
                // number. Each row becomes one MyListMaterials item built from seven of its
                // columns.
                string strSql = "select * from it.des_out where mfg_no='" + SqlText(strMfg) + "' and packing='" + SqlText(strBox) + "' order by part_no";
                DataSet ds = MyOracleDB.Instance.ExecuteQuery(strSql);

                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    //新增
                    smoothListBox.AddItem(new MyControls.MyListMaterials(ds.Tables[0].Rows[i]["part_no"].ToString(), ds.Tables[0].Rows[i]["item"].ToString(), ds.Tables[0].Rows[i]["china_name"].ToString(), ds.Tables[0].Rows[i]["material"].ToString(), ds.Tables[0].Rows[i]["out_code"].ToString(), ds.Tables[0].Rows[i]["qty"].ToString(), ds.Tables[0].Rows[i]["stock_date"].ToString(), Properties.Resources.smaterial));
                }

                lblInfo.Text = strMfg + " #" + strBox + " 共 " + smoothListBox.Items.Count.ToString() + " 条记录";
                picBack.Visible = true;
            }
            catch (Exception)
            {
                lblInfo.Text = "加载失败";
                // The back picture is shown on failure as well, so the user can still leave this
                // view.
                picBack.Visible = true;
            }
        }

        /// <summary>
        /// Calls RemoveItem for each entry of Items, walking the indexes upward, then empties the
        /// Items collection with Clear, whatever RemoveItem did to it.
        /// </summary>
        public static void ItemsClear(SmoothListBox smoothListBox)
        {
            //移除控件内容
            for (int i = 0; i < smoothListBox.Items.Count; i++)
            {
                smoothListBox.RemoveItem(smoothListBox.Items[i]);
            }
            //清除集合
            smoothListBox.Items.Clear();
        }

        //SQL文本转义
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal: O'Neil
            // becomes O''Neil. Null stays null, and C# string concatenation turns null into empty
            // text, so the statement receives ''.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}

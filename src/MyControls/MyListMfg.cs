/*
 * Order row for the top list: clicking it makes the order current and loads its task boxes into
 * the middle list.
 */
using System;
using System.Drawing;

namespace yStock.MyControls
{
    /// <summary>
    /// 订单列表项目，点选后列出该订单的任务箱
    /// </summary>
    public class MyListMfg : MyListItem
    {
        private string strMfg;

        /// <summary>
        /// The second line is trimmed so blank trailing fields leave no spaces: a date with the
        /// other three fields empty gives the date alone.
        /// </summary>
        public MyListMfg(string strMfg, string strDate, string str3, string str4, string str5, Image imgPlay, Image imgIcon)
            : base(strMfg + "\r\n" + (strDate + " " + str3 + " " + str4 + " " + str5).Trim(), imgIcon, imgPlay)
        {
            this.strMfg = strMfg;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // Mfg is set first so the screen knows the order before its boxes appear.
            Fun.Mfg = strMfg;
            // 移库画面列出移库任务（2），出库画面列出出库任务（3）
            MyOperate.LoadBoxes(Fun.sListBox2, strMfg, null, Fun is MyFunMove ? 2 : 3);
        }
    }
}

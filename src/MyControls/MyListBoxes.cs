/*
 * Box row for the middle list: clicking it makes the box the screen's current box and fills the
 * part-number list with that box's contents.
 */
using System;
using System.Drawing;

namespace yStock.MyControls
{
    /// <summary>
    /// 货箱列表项目，点选后列出箱内料号
    /// </summary>
    public class MyListBoxes : MyListItem
    {
        private string strMfg;
        private string strBox;

        /// <summary>
        /// Box "05", status "OK" and location "A1" give "#05 OK" over "A1"; the icon and arrow
        /// arguments come in the opposite order from the base constructor.
        /// </summary>
        public MyListBoxes(string strMfg, string strBox, string strLoc, string strStatus, Image imgPlay, Image imgIcon)
            : base("#" + strBox + " " + strStatus + "\r\n" + strLoc, imgIcon, imgPlay)
        {
            this.strMfg = strMfg;
            this.strBox = strBox;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // Box is set before loading so the current box already matches the list being shown.
            Fun.Box = strBox;
            MyOperate.LoadMaterials(Fun.sListBox3, strMfg, strBox);
        }
    }
}

/*
 * Part-number row with no arrow and no click action: the first line joins item, part number, name
 * and material, and the second the out code, "数量" with the quantity, and the stock date.
 */
using System;
using System.Drawing;

namespace yStock.MyControls
{
    /// <summary>
    /// 料号列表项目
    /// </summary>
    public class MyListMaterials : MyListItem
    {
        public MyListMaterials(string strPartNo, string strItem, string strName, string strMaterial, string strOutCode,
            string strQty, string strStockDate, Image imgIcon)
            : base(strItem + " " + strPartNo + " " + strName + " " + strMaterial + "\r\n" + strOutCode + " 数量 " + strQty + " " + strStockDate,
                imgIcon, null)
        {
        }
    }
}

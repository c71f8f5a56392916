/*
 * Vertical scrolling list built on FlowLayoutPanel: items stack from top to bottom without
 * wrapping, and the class keeps its own Items list alongside Controls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MyListBox
{
    /// <summary>
    /// 可滚动的列表：项目自上而下排列
    /// </summary>
    public class SmoothListBox : FlowLayoutPanel
    {
        private List<Control> items = new List<Control>();

        public SmoothListBox()
        {
            this.AutoScroll = true;
            this.FlowDirection = FlowDirection.TopDown;
            this.WrapContents = false;
        }

        /// <summary>
        /// 列表项目
        /// </summary>
        public List<Control> Items
        {
            get { return items; }
        }

        /// <summary>
        /// 新增项目
        /// </summary>
        public void AddItem(Control item)
        {
            // Each item is as wide as the client area less a vertical scroll bar, so the list
            // never needs to scroll sideways once it grows past the visible height.
            item.Width = this.ClientSize.Width - SystemInformation.VerticalScrollBarWidth;
            item.Margin = new Padding(0);
            items.Add(item);
            this.Controls.Add(item);
        }

        /// <summary>
        /// 从画面移除项目，集合由 Items.Clear() 清除
        /// </summary>
        public void RemoveItem(Control item)
        {
            // The item stays in Items after this call, already disposed.
            this.Controls.Remove(item);
            item.Dispose();
        }
    }
}

/*
 * Base row for the scrolling lists: a 32-pixel icon, a two-line label and an optional 16-pixel
 * arrow on a 230 by 40 white control. Every child's click is passed to the row's own OnClick, so
 * subclasses override that one method.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace yStock.MyControls
{
    /// <summary>
    /// 列表项目：图标、文字与箭头，点任何一处都算点这一项
    /// </summary>
    public class MyListItem : UserControl
    {
        public MyListItem(string strText, Image imgIcon, Image imgPlay)
        {
            PictureBox picIcon = new PictureBox();
            picIcon.Image = imgIcon;
            picIcon.Location = new Point(2, 4);
            picIcon.Size = new Size(32, 32);

            Label lblText = new Label();
            lblText.Font = new Font("Tahoma", 9F, FontStyle.Regular);
            lblText.Location = new Point(38, 2);
            lblText.Size = new Size(170, 36);
            lblText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblText.Text = strText;

            this.BackColor = Color.White;
            this.Size = new Size(230, 40);
            this.Controls.Add(picIcon);
            this.Controls.Add(lblText);

            // Rows built with a null arrow image, as part-number rows are, get no arrow control.
            if (imgPlay != null)
            {
                PictureBox picPlay = new PictureBox();
                picPlay.Image = imgPlay;
                picPlay.Location = new Point(212, 12);
                picPlay.Size = new Size(16, 16);
                picPlay.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                this.Controls.Add(picPlay);
            }

            // Runs after all children are added; a child added later would not pass its click on.
            foreach (Control ctrl in this.Controls)
            {
                ctrl.Click += delegate { this.OnClick(EventArgs.Empty); };
            }
        }

        /// <summary>
        /// 项目所在的作业画面
        /// </summary>
        protected MyFunBase Fun
        {
            // The row's parent is the list and the list's parent is the work screen; a row not yet
            // in a list, or a list placed in another container, makes this throw.
            get { return (MyFunBase)this.Parent.Parent; }
        }
    }
}

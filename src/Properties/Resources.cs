/*
 * Each property builds a new blank bitmap on every read, 16 by 16 for the arrow and 32 by 32 for
 * the icons and the back image, so no two callers share an instance.
 */
using System.Drawing;

namespace yStock.Properties
{
    /// <summary>
    /// 列表与后退按钮的图片。原图缺失，这里是空白的占位图。
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap splay_up
        {
            get { return new Bitmap(16, 16); }
        }

        internal static Bitmap splan
        {
            get { return new Bitmap(32, 32); }
        }

        internal static Bitmap sbox
        {
            get { return new Bitmap(32, 32); }
        }

        internal static Bitmap smaterial
        {
            get { return new Bitmap(32, 32); }
        }

        internal static Bitmap return_up
        {
            get { return new Bitmap(32, 32); }
        }
    }
}

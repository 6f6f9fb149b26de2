/*
 * Turns an image resource of the running application into an ImageBrush.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PELVONOR.Utils
{
    public static class PELVONORImgUtil
    {
        /// <summary>
        /// 用程序资源里的图片（如 "/Images/x.png"）做画刷
        /// </summary>
        public static ImageBrush LoadImgBrushWithPath(string path)
        {
            return new ImageBrush(new BitmapImage(new Uri("pack://application:,,," + path)));
        }
    }
}

/*
 * Loads images into frozen WPF bitmaps and resamples stylus input. The list overload of
 * GetFormatPoints walks the input and calls the two-point overload for each step. Each step
 * interpolates from the last point already emitted. All methods are static and keep no state, so
 * they can be called in any order.
 */
using System;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Ink;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Resources;
using System.Windows.Media.Imaging;
using System.Collections.Generic;

namespace TalmeRen.Ink.Helper
{
    /// <summary>
    /// 图像处理类，用于对图像资源操作
    /// </summary>
    public class PaintHelper
    {
        /// <summary>
        /// 将图片转为BrushImage
        /// </summary>
        /// <param name="fileName">图片路径</param>
        /// <returns></returns>
        public static ImageBrush GetImageBrushByFileName(string fileName)
        {
            // The name must form an absolute URI that Application.GetResourceStream can resolve,
            // such as a pack URI; a relative string makes the Uri constructor throw.
            Uri uri = new Uri(fileName, UriKind.Absolute);
            StreamResourceInfo sr = Application.GetResourceStream(uri);
            BitmapImage bitmapImage = new BitmapImage();
            using (var stream = sr.Stream)
            {
                bitmapImage.BeginInit();
                // OnLoad decodes the whole image during EndInit, which lets the using block
                // dispose the resource stream right afterwards without breaking the bitmap.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.CreateOptions=BitmapCreateOptions.IgnoreColorProfile;
                bitmapImage.StreamSource = stream;
                bitmapImage.EndInit();
            }
            // Freezing makes the bitmap immutable so the returned brush can be shared across
            // threads.
            bitmapImage.Freeze();
            return new ImageBrush(bitmapImage);
        }

        /// <summary>  
        /// 缩放图片  
        /// </summary>  
        /// <param name="str_Path"></param>
        /// <param name="width">实际要显示的宽</param>  
        /// <param name="height">实际要显示的高</param>
        public static BitmapSource GetScaleBitmapSource(string str_Path, double width, double height)
        {
            try
            {
                BitmapImage image = new BitmapImage();

                using (System.IO.FileStream _fileStream = new System.IO.FileStream(str_Path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    image.BeginInit();
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                    //根据宽度大小来缩放显示  
                    if (width > height)
                    {
                        image.DecodePixelWidth = (int)width;
                    }
                    else
                    {
                        image.DecodePixelHeight = (int)height;
                    }
                    image.StreamSource = _fileStream;
                    image.EndInit();
                }
                image.Freeze();

                return image;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                GC.Collect();
                GC.Collect();
            }
        }

        /// <summary>
        /// 在相邻的输入点之间按线性插值补点, 压力值随之渐变
        /// </summary>
        /// <param name="stylusPoints">经过的点</param>
        /// <returns>补点后的点列表</returns>
        public static List<StylusPoint> GetFormatPoints(IList<StylusPoint> stylusPoints)
        {
            List<StylusPoint> result = new List<StylusPoint>();
            // Empty input yields an empty list; a single point yields just that point.
            if (stylusPoints.Count < 1)
            {
                return result;
            }

            result.Add(stylusPoints[0]);

            int index = 1;
            while (index < stylusPoints.Count)
            {
                // Each segment starts from the last emitted point rather than the previous input
                // point, so distance left over below one step carries into the next segment; input
                // points after the first are never copied, only the interpolated ones.
                StylusPoint p = result[result.Count - 1];
                result.AddRange(GetFormatPoints(p, stylusPoints[index]));

                index++;
            }

            return result;
        }

        /// <summary>
        /// 计算点1到点2的线性插值
        /// </summary>
        /// <param name="point1">点1</param>
        /// <param name="point2">点2</param>
        /// <returns>插值点列表</returns>
        public static List<StylusPoint> GetFormatPoints(StylusPoint point1, StylusPoint point2)
        {
            List<StylusPoint> result = new List<StylusPoint>();
            double xDis = point2.X - point1.X;
            double yDis = point2.Y - point1.Y;
            Vector vec = new System.Windows.Vector(xDis, yDis);

            // Points are placed every 3 units along the segment; e.g. from (0,0) with pressure 0.2
            // to (10,0) with 0.8, count is 3 and the pressure step 0.2, giving (3,0) 0.4, (6,0)
            // 0.6 and (9,0) 0.8; a segment shorter than 3 gives no points.
            int count = (int)(vec.Length / 3);
            Vector nv = vec;
            nv.Normalize();

            float pressureDis = point2.PressureFactor - point1.PressureFactor;

            if (count > 0)
            {
                pressureDis = pressureDis / count;
            }

            for (int index = 1; index <= count; index++)
            {
                Vector newV = nv * index * 3;
                float pres = point1.PressureFactor + index * pressureDis;
                // Clamping keeps the pressure inside the 0 to 1 range that StylusPoint accepts.
                if (pres > 1f)
                {
                    pres = 1f;
                }
                if (pres < 0f)
                {
                    pres = 0f;
                }

                StylusPoint stylusPoint = new StylusPoint(point1.X + newV.X, point1.Y + newV.Y, pres);
                result.Add(stylusPoint);
            }

            return result;
        }
    }
}

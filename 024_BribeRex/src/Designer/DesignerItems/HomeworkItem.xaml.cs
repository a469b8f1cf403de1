/*
 * Shows a homework image as a maskable designer element backed by SWHomework. SetDynamicAssignment
 * reuses a cached ImageBrush for StrPath when one exists, and otherwise loads a scaled bitmap;
 * either result is stored through SetSource.
 */
namespace BribeRex.Designer.DesignerItems;

using TalmeRen.Common;
using TalmeRen.Entity.Elements.Cloud;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Annotations.Storage;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

/// <summary>
/// HomeworkItem.xaml 的交互逻辑
/// </summary>
public partial class HomeworkItem : MaskableDesignerItem
    {

    #region 构造方法
    /// <summary>
    /// 构造方法
    /// </summary>
    /// <param name="sWHomework"></param>
    public HomeworkItem(SWHomework sWHomework)
        {
        this.InitializeComponent();
        this.SwElement = sWHomework;
        this.SetBinding();
        }
    #endregion


    #region 重写父方法
    /// <summary>
    /// 获取默认大小
    /// </summary>
    /// <returns></returns>
    public override Size GetDefaultSize()
        {
        // Uses the image's own size, shrunk with its aspect ratio kept so the longer side is at
        // most 600. Example: 1200 by 800 gives ratio 0.5 and a 600 by 400 default; 500 by 300 is
        // returned unchanged.
        SWHomework homework = this.SwElement as SWHomework;
        Size size = ImageHelper.Instance.GetImageSize(homework.StrPath);
        if (size.Width > 600 || size.Height > 600)
            {
            double ratio = 600 / Math.Max(size.Width, size.Height);
            size.Width = size.Width * ratio;
            size.Height = size.Height * ratio;
            }

        return size;
        }

    #endregion


    #region 业务方法
    /// <summary>
    /// 设置源
    /// </summary>
    /// <param name="originalPath"></param>
    /// <param name="path"></param>
    /// <param name="imageSource"></param>
    public void SetSource(string originalPath, string path, BitmapSource imageSource)
        {
        SWHomework homework = this.SwElement as SWHomework;
        homework.StrPath = path;
        homework.StrOriginalPath = originalPath;
        // The file name is taken from originalPath, not from path.
        homework.StrFileName = Path.GetFileName(originalPath);
        homework.ImageSource = imageSource;
        }

    /// <summary>
    /// 动态加载
    /// </summary>
    public override void SetDynamicAssignment()
        {
        base.SetDynamicAssignment();
        SWHomework homework = this.SwElement as SWHomework;
        ImageBrush imageBrushInstance = ImageResourceManager.Instance.GetImageBrush(homework.StrPath);
        if (imageBrushInstance is null)
            {
            Size size = ImageHelper.Instance.GetScaleSize(homework.StrPath);
            BitmapSource bitmapSource = ImageHelper.Instance.GetScaleBitmapSource(homework.StrPath, size.Width, size.Height);
            // If no bitmap could be made, the element keeps its previous source fields and image.
            if (bitmapSource is null)
                {
                return;
                }

            //加载修改后的图片
            this.SetSource(homework.StrOriginalPath, homework.StrPath, bitmapSource);
            }
        else
            {
            // A cached brush supplies its ImageSource directly, so the scaled decode above is
            // skipped.
            this.SetSource(homework.StrOriginalPath, homework.StrPath, imageBrushInstance.ImageSource as BitmapSource);
            }
        }
    #endregion


    }

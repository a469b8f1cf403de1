// Stand-in for HelixToolkit.Wpf's MaterialHelper (not served by any registry here): an image file as a
// diffuse material, decoded at the given pixel width (0: the image's own width).
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;

namespace HelixToolkit.Wpf
{
    public static class MaterialHelper
    {
        public static Material CreateImageMaterialWithWidth(string path, double width, double opacity, UriKind uriKind, bool freeze)
        {
            var image = new BitmapImage();
            image.BeginInit();
            image.UriSource = new Uri(path, uriKind);
            image.DecodePixelWidth = (int)width;
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.EndInit();
            var material = new DiffuseMaterial(new ImageBrush(image) { Opacity = opacity });
            if (freeze)
            {
                material.Freeze();
            }
            return material;
        }
    }
}

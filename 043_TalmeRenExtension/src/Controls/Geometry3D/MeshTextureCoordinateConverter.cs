/*
 * Lets a binding turn a mesh into texture coordinates. The converter reads the direction from the
 * parameter and passes the mesh and direction to the subclass's abstract Convert. Converting back
 * is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Media3D;

namespace TalmeRen.Extension.Controls.Geometry3D
{
    /// <summary>
    /// 绑定用的纹理坐标转换器：把网格（绑定值）按方向（转换参数，Vector3D 或其文本，缺省为 Y 轴）
    /// 转成纹理坐标。
    /// </summary>
    public abstract class MeshTextureCoordinateConverter : IValueConverter
    {
        public abstract object Convert(MeshGeometry3D mesh, Vector3D dir);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var mesh = value as MeshGeometry3D;
            if (mesh == null)
            {
                // A value that is not a MeshGeometry3D yields null instead of an exception.
                return null;
            }

            Vector3D dir = new Vector3D(0, 1, 0);
            if (parameter is Vector3D)
            {
                dir = (Vector3D)parameter;
            }
            else if (parameter is string)
            {
                // Vector3D.Parse takes text such as "0,0,1" and throws on text it cannot read.
                dir = Vector3D.Parse((string)parameter);
            }
            return Convert(mesh, dir);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

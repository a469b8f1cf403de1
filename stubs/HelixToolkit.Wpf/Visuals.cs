// Stand-in for HelixToolkit.Wpf's mesh visuals and sun light (not served by any registry here). Building
// meshes is the renderer's work: these are plain stand-ins that keep their materials and settings and
// hold no geometry.
using System.Windows;
using System.Windows.Media.Media3D;

namespace HelixToolkit.Wpf
{
    public abstract class MeshElement3D : ModelVisual3D
    {
        public static readonly DependencyProperty MaterialProperty =
            DependencyProperty.Register("Material", typeof(Material), typeof(MeshElement3D), new PropertyMetadata(null));

        public static readonly DependencyProperty BackMaterialProperty =
            DependencyProperty.Register("BackMaterial", typeof(Material), typeof(MeshElement3D), new PropertyMetadata(null));
    }

    public class SphereVisual3D : MeshElement3D
    {
        public double Radius { get; set; }

        public int ThetaDiv { get; set; }

        public int PhiDiv { get; set; }
    }

    public class RingVisual3D : MeshElement3D
    {
    }

    public class SunLight : ModelVisual3D
    {
        public double Brightness { get; set; }

        public double Ambient { get; set; }

        public double Altitude { get; set; }
    }
}

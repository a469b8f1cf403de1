using TalmeRen.Extension.Controls.Geometry3D;
using System;
using System.Windows.Media.Media3D;

namespace TalmeRen.Extension.Controls.Geometry3D
{
    /// <summary>
    /// Supplies cylindrical texture coordinates through the MeshTextureCoordinateConverter
    /// interface; all the work is done in MeshUtils.
    /// </summary>
    public class CylindricalTextureCoordinateGenerator : MeshTextureCoordinateConverter
    {
        #region Constructor
        /// <summary>
        /// Tne Default Constructor
        /// </summary>
        public CylindricalTextureCoordinateGenerator()
        {

        }
        #endregion

        #region Other Methods
        /// <summary>
        /// Converts the specified mesh.
        /// </summary>
        /// <param name="mesh">The mesh.</param>
        /// <param name="dir">The direction</param>
        /// <returns>The converted mesh</returns>
        public override object Convert(MeshGeometry3D mesh, Vector3D dir)
        {
            // The result goes back as an object to match the converter signature, and dir is
            // passed on as given.
            return MeshUtils.GenerateCylindricalTextureCoordinates(mesh, dir);
        } 
        #endregion
    }
}

/*
 * An entity carrying one Geometry3DData; Clone builds a new entity, clones that data when present
 * and assigns a new ID, leaving other base-class state at its defaults.
 */
using TalmeRen.Entity.Extension;
using TalmeRen.Extension.Controls.Geometry3D;
using System;

namespace TalmeRen.Extension.Entity.Geometry3D
{
    public class SWGeometry3DEntity : SWExtensionBase
    {
        public Geometry3DData this3DData;
        public override SWExtensionBase Clone()
        {
            SWGeometry3DEntity swequation = new SWGeometry3DEntity();
            if (this3DData != null)
            {
                swequation.this3DData = this3DData.Clone();
            }
            swequation.ID = Guid.NewGuid();
            return swequation;
        }
    }
}

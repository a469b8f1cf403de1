/*
 * Stores, as strings, the high-definition and thumbnail material sources for a star body and for
 * its ring, each raising a change notification when set; StarElementViewModel.SetCurrentImage
 * chooses between the HD and thumbnail pair.
 */
using TalmeRen.Entity.Extension;

namespace TalmeRen.Extension.Entity.Models3D
{
    public class SWStar : SWExtensionBase
    {
        private string _starType;

        public string StarType
        {
            get { return _starType; }
            set {  _starType = value; RaisePropertyChanged("StarType"); }
        }

        private string _hdMaterial;

        public string HDMaterial
        {
            get { return _hdMaterial; }
            set {  _hdMaterial = value; RaisePropertyChanged("HDMaterial"); }
        }

        private string _thumbnailMaterial;

        public string ThumbnailMaterial
        {
            get { return _thumbnailMaterial; }
            set {  _thumbnailMaterial = value; RaisePropertyChanged("ThumbnailMaterial"); }
        }
        private string _hdRingMaterial;
        /// <summary>
        /// 星环材质
        /// </summary>
        public string HDRingMaterial
        {
            get { return _hdRingMaterial; }
            set {  _hdRingMaterial = value; RaisePropertyChanged("HDRingMaterial"); }
        }
        private string _thumbnailRingMaterial;

        public string ThumbnailRingMaterial
        {
            get { return _thumbnailRingMaterial; }
            set {  _thumbnailRingMaterial = value;RaisePropertyChanged("ThumbnailRingMaterial"); }
        }

        public override SWExtensionBase Clone()
        {
            // Unlike the other entities, no new ID is assigned here; the memberwise copy carries
            // over every field, the strings included, as they are.
            return this.MemberwiseClone() as SWStar;
        }
    }
}

/*
 * View model for a star: it tracks the star type, the camera direction and the materials for the
 * body and, for Saturn, its ring. Setting Direct updates CameraDistance, which calls the ZoomStar
 * callback. SetCurrentImage loads materials off the calling thread and checks a version counter
 * under a lock, so only the latest call's results get assigned.
 */
using HelixToolkit.Wpf;
using TalmeRen.Extension.Controls.Models3D;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Media3D;
using System.ComponentModel;

namespace TalmeRen.Extension.Entity.Models3D
{
    //宇宙星体 与 可视区的ViewModel
    public class StarElementViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Optional callback that receives the new camera distance each time CameraDistance is set;
        /// when it is null, no zoom handling runs.
        /// </summary>
        public Action<double> ZoomStar;
        private ExStarType currentType;

        public ExStarType CurrentType
        {
            get { return currentType; }
            set { currentType = value; OnChangedProperty("CurrentType"); }
        }

        private Vector3D _direct;

        public Vector3D Direct
        {
            get { return _direct; }
            set {
                _direct = value;
                // The distance is the vector's length, e.g. a direction of (0, 3, 4) gives 5; this
                // runs ZoomStar and raises CameraDistance before the Direct notification.
                CameraDistance = Direct.Length;
                OnChangedProperty("Direct");
            }
        }
        private Material _material;

        public Material MaterialImg
        {
            get { return _material; }
            set { _material = value; OnChangedProperty("MaterialImg"); }
        }

        private Material _ringImg;

        public Material RingImg
        {
            get { return _ringImg; }
            set { _ringImg = value; OnChangedProperty("RingImg"); }
        }

        private Material _ringBackImg;

        public Material RingBackImg
        {
            get { return _ringBackImg; }
            set { _ringBackImg = value; OnChangedProperty("RingBackImg"); }
        }
        private double cameraDistance;

        public double CameraDistance
        {
            get { return cameraDistance; }
            set {
                cameraDistance = value;
                
                if (ZoomStar != null)
                {
                    ZoomStar(cameraDistance);
                }
                OnChangedProperty("CameraDistance");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnChangedProperty(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }


        private readonly object _loadLock = new object();
        /// <summary>
        /// Incremented by every SetCurrentImage call; a load assigns its material only if this
        /// still equals the value it took when it started.
        /// </summary>
        private int _loadVersion;

        //使用异步 设置对应的贴图 
        public void SetCurrentImage(SWStar sw,bool isHd = true) {
            int version;
            // Taking the version first means that if a newer call starts while this load runs,
            // this load's results are dropped instead of overwriting the newer ones.
            lock (_loadLock) { version = ++_loadVersion; }

            double width = 4096;
            string imgName = sw.HDMaterial;
            if (!isHd) {
                imgName = sw.ThumbnailMaterial;
                width = 256;
            }
            // Only Uranus and Venus keep 256 for a thumbnail and use 2048 for HD; every other
            // type, Saturn included, falls to default and uses 4096 whether HD or not.
            switch (CurrentType)
            {

                case ExStarType.Jupiter:
                case ExStarType.Mars:
                case ExStarType.Neptune:
                case ExStarType.Sun:
                default:
                    width = 4096;break;
                case ExStarType.Uranus:
                case ExStarType.Venus:
                    if (isHd) { width = 2048; }
                    break;
            }

            Thread thread = new Thread(new ThreadStart(() =>
            {
                // Decoding the image runs on a background thread so the caller is not held up; the
                // lock and version check decide whether this material is assigned.
                Material material = MaterialHelper.CreateImageMaterialWithWidth(imgName, width, 1.0, UriKind.Absolute, true);
                lock (_loadLock)
                {
                    if (version == _loadVersion)
                    {
                        MaterialImg = material;
                    }
                }

                GC.Collect();
            }));
            thread.IsBackground = true;
            thread.Start();

            // Only Saturn gets ring materials; for other types RingImg and RingBackImg keep
            // whatever they held before.
            if (CurrentType == ExStarType.Saturn) {
                string ringPath=sw.HDRingMaterial;
                if (!isHd) {

                    ringPath = sw.ThumbnailRingMaterial;
                }

                Task task=new Task(() => {

                    Material ring = MaterialHelper.CreateImageMaterialWithWidth(ringPath, 0, 1.0, UriKind.Absolute, true);
                    Material ringBack = MaterialHelper.CreateImageMaterialWithWidth(ringPath, 0, 1.0, UriKind.Absolute, true);
                    lock (_loadLock)
                    {
                        if (version == _loadVersion)
                        {
                            RingImg = ring;
                            RingBackImg = ringBack;
                        }
                    }

                    GC.Collect();
                });
                task.Start();
            }
        }
    }
}

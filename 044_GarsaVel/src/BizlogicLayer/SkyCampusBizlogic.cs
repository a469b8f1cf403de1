/*
 * Relays a message to a named desktop window: Parse retargets the incoming args to the Window
 * transport with a fixed destination and hands it to TransportManager.
 */
using GarsaVel.Model;
using GarsaVel.TransportLayer;

namespace GarsaVel.BizlogicLayer
{
    public class SkyCampusBizlogic
    {
        private static SkyCampusBizlogic instance;

        public static SkyCampusBizlogic Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SkyCampusBizlogic();
                }
                return instance;
            }
        }

        private SkyCampusBizlogic()
        {
        }

        /// <summary>
        /// 解析数据
        /// </summary>
        /// <param name="args"></param>
        public void Parse(DataEventArgs args)
        {
            // The caller's args object is changed in place and reused, so the caller sees the new
            // dataType and dest afterwards.
            args.dataType = TransceiverType.Window;
            args.dest = "BrasatorCampussControlSystemClient";
            TransportManager.Instance.SendData(args);
        }
    }
}

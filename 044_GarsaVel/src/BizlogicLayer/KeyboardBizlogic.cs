/*
 * A lazily created singleton that receives key-type strings split out of socket messages;
 * HandleKeydown holds a private lock, so concurrent calls run one after another.
 */
using GarsaVel.TransportLayer;
using BrasatorServiceLib;
using System.Windows.Forms;

namespace GarsaVel.BizlogicLayer
{
    public class KeyboardBizlogic
    {
        private static KeyboardBizlogic _instance;
        private KeyboardBizlogic()
        {

        }

        /// <summary>
        /// Creates the single instance on first read and returns that same instance afterwards.
        /// </summary>
        public static KeyboardBizlogic Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new KeyboardBizlogic();
                }
                return _instance;
            }
        }

        private object _lockObj = new object();

        public void HandleKeydown(string keyType)
        {

            lock(_lockObj)
            {

            }
        }
    }
}

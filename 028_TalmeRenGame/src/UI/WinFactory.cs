/*
 * Builds the settings editor window for a game type and keeps a single editor reference, so an
 * editor hidden with ReturnClose can be shown again. The one factory comes from Instance, which
 * creates it on first use. CreateWinInstance reuses the held window when it already has the
 * requested type and otherwise builds a new one, which then becomes the held window. Release
 * closes the held window and clears it, so the next request builds a fresh one.
 */
using TalmeRen.Entity.Game;

namespace TalmeRen.Game.UI
{
    public class WinFactory
    {
        private WinFactory()
        {

        }
    
        public static WinFactory Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new WinFactory();
                }
                return _instance;
            }
        }

        public WinGameEidtBase CreateWinInstance(SWGameType type, SWGameConfig config, bool isEdit, System.Windows.Window owner, SWGameEdit editData = null)
        {
            switch (type)
            {
                case SWGameType.Classify:
                    if (!(returnValue is WinSettingClassify))
                    {
                        returnValue = new WinSettingClassify(config, isEdit,editData);
                    }
                    break;
                case SWGameType.FillBlank:
                    if (!(returnValue is WinSettingFillBlank))
                    {
                        returnValue = new WinSettingFillBlank(config, isEdit,editData);
                    }
                    break;
                case SWGameType.Pair:
                    if (!(returnValue is WinSettingPair))
                    {
                        returnValue = new WinSettingPair(config, isEdit, editData);
                    }
                    break;
                case SWGameType.Group:
                    if (!(returnValue is WinSettingGroup))
                    {
                        returnValue = new WinSettingGroup(config, isEdit, editData);
                    }
                    break;
                case SWGameType.XiaoXiaoLe:
                    if (!(returnValue is WinSettingXiaoXiaoLe))
                    {
                        // The XiaoXiaoLe and Choice editors are not passed editData.
                        returnValue = new WinSettingXiaoXiaoLe(config, isEdit);
                    }
                    break;
                case SWGameType.Choice:
                    if (!(returnValue is WinSettingChoice))
                    {
                        returnValue = new WinSettingChoice(config, isEdit);
                    }
                    break;
            }

            returnValue.ShowInTaskbar = false;
            returnValue.Owner = owner;
            return returnValue;
        }

        /// <summary>
        /// The editor the factory holds: set by CreateWinInstance, cleared by Release.
        /// </summary>
        private WinGameEidtBase returnValue;

        private static WinFactory _instance;

        /// <summary>
        /// Does nothing if no window is held, so it can be called more than once, as the editor and
        /// the main window both do.
        /// </summary>
        public void Release()
        {
            if (returnValue != null)
            {
                returnValue.Close();
                returnValue = null;
            }
        }
    }
}

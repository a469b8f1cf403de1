/*
 * Maps a game type to a newly created manager object for that kind of game, reached through a
 * lazily created shared instance. Types without a case get null.
 */
using BribeRex.Common.Game.Manager;
using TalmeRen.Entity.Game;

namespace BribeRex.Common.Game
{
    public class GameManagerFactory
    {

        /// <summary>
        /// Created on first read of Instance and reused by every later read.
        /// </summary>
        private static GameManagerFactory _instance;
        public static GameManagerFactory Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameManagerFactory() { };
                }
                return _instance;
            }
        }
        /// <summary>
        /// Each call builds a new manager, so callers wanting one instance per type must cache it
        /// themselves. Any type not listed, PAGEGAME included, reaches default and yields null.
        /// </summary>
        public GameManager GetManagerByGameType(SWGameType type)
        {
            switch (type)
            {
                case SWGameType.CLASSIFY:
                    {
                        return new ClassifyManager();
                    }
                case SWGameType.FILLBLANK:
                    {
                        return new FillBlankManager();
                    }
                case SWGameType.PAIR:
                    {
                        return new PairManager();
                    }
                case SWGameType.GROUP:
                    {
                        return new GroupManager();
                    }
                case SWGameType.TILEGAME:
                    {
                        return new XiaoXiaoLeManager();
                    }
                case SWGameType.CHOICE:
                    {
                        return new ChoiceManager();
                    }
                default:
                    break;
            }

            return null;
        }
    }
}

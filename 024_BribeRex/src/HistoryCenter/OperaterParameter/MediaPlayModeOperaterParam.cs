/*
 * Records a change to a media element's three playback flags, loop, auto play and keep playing,
 * for the history list. ConvertToHistoryInfo joins the old and new sets into two SP-separated
 * strings, and Parse splits them back into the six fields.
 */
using TalmeRen.Utilities;
using TalmeRen.Enumerates;
using TalmeRen.Entity.Pages.Background;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    class MediaPlayModeOperaterParam : OperaterParamBase
    {
        public bool oldAutoPlay = false;
        public bool oldLoop = false;
        public bool oldKeepPlaying = false;
        public bool newAutoPlay = false;
        public bool newLoop = false;
        public bool newKeepPlaying = false;
        /// <summary>
        /// Reports a change on every call and never compares the old flags with the new ones.
        /// </summary>
        public override bool CheckHasChanged()
        {
            return true;
        }

        //mediaplaymodeparam
        public override void ConvertToHistoryInfo()
        {
            //参数类型为：3个bool型
            OldAttribute = oldLoop + SP + oldAutoPlay + SP + oldKeepPlaying;
            NewAttribute = newLoop + SP + newAutoPlay + SP + newKeepPlaying;
        }

        public override void Parse()
        {
            // Reads the fields in the order they were written; an array with fewer than three
            // parts throws here, and nothing in this method catches it.
            string[] arr = OldAttribute.SplitArray();
            oldLoop = arr[0].ToBool();
            oldAutoPlay = arr[1].ToBool();
            oldKeepPlaying = arr[2].ToBool();
            string[] brr = NewAttribute.SplitArray();
            newLoop = brr[0].ToBool();
            newAutoPlay = brr[1].ToBool();
            newKeepPlaying = brr[2].ToBool();
        }
    }
}

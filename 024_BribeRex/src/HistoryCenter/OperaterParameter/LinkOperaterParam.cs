/*
 * Captures an object's hyperlink state before and after an edit: whether a link exists, its title,
 * link type, local file, URL, target page index and tool type. ConvertToHistoryInfo writes seven
 * SP-joined fields per side in that order, and Parse reads them back by index. Adding a field
 * therefore means changing both methods and CheckHasChanged together.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;
using System.Windows;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    /// <summary>
    /// 超链接操作参数
    /// </summary>
    public class LinkOperaterParam : OperaterParamBase
    {
        public bool HasHyperLinkOld;
        public bool HasHyperLinkNew;
        public string StrTitleOld;
        public string StrTitleNew;
        public SWObjectLinkType SwLinkTypeOld;
        public SWObjectLinkType SwLinkTypeNew;
        public string StrLocalFileOld;
        public string StrLocalFileNew;
        public string StrUrlOld;
        public string StrUrlNew;
        /// <summary>
        /// The page indexes default to -1 until a caller assigns them.
        /// </summary>
        public int IntPageIndexOld = -1;
        public int IntPageIndexNew = -1;
        public ToolsType OldToolsType;
        public ToolsType NewToolsType;

        public LinkOperaterParam()
        {
            Action = SWOperationAction.Link;
        }

        /// <summary>
        /// Compares all seven pairs, with strings compared by value. A difference in any one pair
        /// marks a change.
        /// </summary>
        public override bool CheckHasChanged()
        {
            return HasHyperLinkOld != HasHyperLinkNew ||
                StrTitleOld != StrTitleNew ||
                SwLinkTypeOld != SwLinkTypeNew ||
                StrLocalFileOld != StrLocalFileNew ||
                StrUrlOld != StrUrlNew ||
                IntPageIndexOld != IntPageIndexNew || OldToolsType != NewToolsType;
        }

        public override void ConvertToHistoryInfo()
        {
            // The bool concatenates as True or False, which Parse reads back through ToBool. Enums
            // are written by name and restored with StringToEnum.
            OldAttribute = HasHyperLinkOld + SP + StrTitleOld + SP + SwLinkTypeOld.ToString() + SP + StrLocalFileOld + SP + StrUrlOld + SP + IntPageIndexOld.ToString() + SP+ OldToolsType.ToString();
            NewAttribute = HasHyperLinkNew + SP + StrTitleNew + SP + SwLinkTypeNew.ToString() + SP + StrLocalFileNew + SP + StrUrlNew + SP + IntPageIndexNew.ToString() + SP+ NewToolsType.ToString();
        }

        /// <summary>
        /// On a failure an error box is shown, and the fields already read keep their values.
        /// </summary>
        public override void Parse()
        {
            try
            {
                var oldAttr = OldAttribute.SplitArray();
                HasHyperLinkOld = oldAttr[0].ToBool();
                StrTitleOld = oldAttr[1];
                SwLinkTypeOld = oldAttr[2].StringToEnum<SWObjectLinkType>();
                StrLocalFileOld = oldAttr[3];
                StrUrlOld = oldAttr[4];
                IntPageIndexOld = oldAttr[5].ToInt32();
                OldToolsType = oldAttr[6].StringToEnum<ToolsType>();

                var newAttr = NewAttribute.SplitArray();
                HasHyperLinkNew = newAttr[0].ToBool();
                StrTitleNew = newAttr[1];
                SwLinkTypeNew = newAttr[2].StringToEnum<SWObjectLinkType>();
                StrLocalFileNew = newAttr[3];
                StrUrlNew = newAttr[4];
                IntPageIndexNew = newAttr[5].ToInt32();
                NewToolsType = newAttr[6].StringToEnum<ToolsType>();
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex, "", "", "");
            }
        }
    }
}

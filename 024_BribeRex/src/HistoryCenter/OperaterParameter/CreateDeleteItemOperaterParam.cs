/*
 * Records a page element before and after a create or delete step. Each side is stored as the page
 * ID and the element's JSON, joined with SP, and is rebuilt from those strings.
 * ConvertToHistoryInfo needs PageID and both elements set first. Parse needs OldAttribute and
 * NewAttribute filled first.
 */
using TalmeRen.Entity.Elements;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;
using System.Windows;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    /// <summary>
    /// 创建、删除页元素操作参数
    /// </summary>
    public class CreateDeleteItemOperaterParam : OperaterParamBase
    {
        public CreateDeleteItemOperaterParam()
        {
            Action = SWOperationAction.CreateDeleteItem;
            PageID = Guid.Empty;
        }

        public Guid PageID { get; set; }
        public SWElement SWElementOld { get; set; }

        public SWElement SWElementNew { get; set; }

        /// <summary>
        /// Every create or delete step is recorded, so old and new are never compared.
        /// </summary>
        public override bool CheckHasChanged()
        {
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            OldAttribute = PageID.ToString() + SP + SWElementOld.ToJson();
            NewAttribute = PageID.ToString() + SP + SWElementNew.ToJson();
        }

        /// <summary>
        /// Both strings carry a page ID, and PageID ends up holding the one from the new string. If
        /// parsing fails, a message box is shown and the fields assigned up to that point keep
        /// their values.
        /// </summary>
        public override void Parse()
        {
            SWElementOld = OldAttribute.ToObject<SWElement>();
            SWElementNew = NewAttribute.ToObject<SWElement>();
            try
            {
                var oldAttr = OldAttribute.SplitArray();
                PageID = oldAttr[0].ToGuid();
                SWElementOld = oldAttr[1].ToObject<SWElement>();
                var newAttr = NewAttribute.SplitArray();
                PageID = newAttr[0].ToGuid();
                SWElementNew = newAttr[1].ToObject<SWElement>();
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex, "", "", "");
            }
        }
    }
}

/*
 * Replays hyperlink edits on a canvas item for undo and redo. Each direction parses the
 * LinkOperaterParam, finds the item by ID on the shared designer canvas, sets a hyperlink flag,
 * and then either attaches a link rebuilt from the param's new or old fields or clears the link.
 * GetNewData and GetOldData do the rebuilding, and records of any other param type are ignored.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.ObjectLinks;
using TalmeRen.Enumerates;

namespace BribeRex.HistoryCenter.Operaters
{
    /// <summary>
    /// HistoryCenter中的LinkOperater操作元素超链接
    /// </summary>
    public class LinkOperater : OperaterBase
    {
        /// <summary>
        /// Redo：根据LinkOperaterParam的信息设置元素超链接
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParamBase record)
        {
            // A record of another type, or an ID with no item on the canvas, makes the call do
            // nothing.
            if (record is LinkOperaterParam param)
            {
                param.Parse();
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                if (item != null)
                {
                    item.SwElement.BlHasHyperlink = param.HasHyperLinkNew;
                    // A link object is built only when the flag just set is true; otherwise the
                    // current link is set to null, so no link stays behind under a false flag.
                    if (item.SwElement.BlHasHyperlink)
                    {
                        item.SwElement.HyperLink = GetNewData(param);
                    }
                    else
                    {
                        item.SwElement.HyperLink = null;
                    }

                    
                }
            }
        }
        /// <summary>
        /// Undo：根据LinkOperaterParam的信息设置回原来的元素超链接
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(OperaterParamBase record)
        {
            if (record is LinkOperaterParam param)
            {
                param.Parse();
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                if (item != null)
                {
                    item.HasHyperLink = param.HasHyperLinkOld;
                    if (item.SwElement.BlHasHyperlink)
                    {
                        item.SwElement.HyperLink = GetOldData(param);
                    }
                    else
                    {
                        item.SwElement.HyperLink = null;
                    }
                }
            }

        }
        /// <summary>
        /// Builds the link subtype that matches the old link type. A local-file, web-page or
        /// teacher-tool type carries its one old field, and any other type becomes a page link when
        /// the old page index is 0 or more. With an index of -1 or less, the plain SWBaseLink
        /// created first is kept, holding only a title and a type. For example, WebPage with a URL
        /// gives an SWUrlLink holding that URL and the old title.
        /// </summary>
        internal SWBaseLink GetOldData(LinkOperaterParam operaterParam)
        {
            var rlt = new SWBaseLink();
            switch (operaterParam.SwLinkTypeOld)
            {
                case SWObjectLinkType.LocalFile:
                    rlt = new SWLocalFileLink { StrLocalFile = operaterParam.StrLocalFileOld };
                    break;
                case SWObjectLinkType.WebPage:
                    rlt = new SWUrlLink { StrUrl = operaterParam.StrUrlOld };
                    break;
                case SWObjectLinkType.TeacherTool:
                    rlt = new SWToolsLink { ToolsType = operaterParam.OldToolsType };
                    break;
                default:
                    if (operaterParam.IntPageIndexOld > -1)
                    {
                        rlt = new SWPageLink { IntPageIndex = operaterParam.IntPageIndexOld };
                    }
                    break;
            }
            // These two fields are set after the switch so that every branch gets them, including
            // the bare base link.
            rlt.StrTitle = operaterParam.StrTitleOld;
            rlt.SwLinkType = operaterParam.SwLinkTypeOld;
            return rlt;
        }
        /// <summary>
        /// Mirrors GetOldData but reads the New fields, and Redo uses it, so a new link type must
        /// be handled in both methods.
        /// </summary>
        internal SWBaseLink GetNewData(LinkOperaterParam operaterParam)
        {
            var rlt = new SWBaseLink();
            switch (operaterParam.SwLinkTypeNew)
            {
                case SWObjectLinkType.LocalFile:
                    rlt = new SWLocalFileLink { StrLocalFile = operaterParam.StrLocalFileNew };
                    break;
                case SWObjectLinkType.WebPage:
                    rlt = new SWUrlLink { StrUrl = operaterParam.StrUrlNew };
                    break;
                case SWObjectLinkType.TeacherTool:
                    rlt = new SWToolsLink { ToolsType = operaterParam.NewToolsType };
                    break;
                default:
                    if (operaterParam.IntPageIndexNew > -1)
                    {
                        rlt = new SWPageLink { IntPageIndex = operaterParam.IntPageIndexNew };
                    }
                    break;
            }
            rlt.StrTitle = operaterParam.StrTitleNew;
            rlt.SwLinkType = operaterParam.SwLinkTypeNew;
            return rlt;
        }
    }
}

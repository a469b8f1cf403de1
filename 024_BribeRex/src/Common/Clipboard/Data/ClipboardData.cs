/*
 * ClipboardData wraps one copied object, and ElementData's static methods read and write the
 * clipboard service's shared state. Copy stores a clone of each selected item's element together
 * with its position and animations, and seeds the paste counter for the current page. Paste clones
 * the stored elements again, PasteItem gives each clone a new ID and position and builds a
 * designer item keyed by the old ID, and ClipboardService.CreateItem then adds them to the page.
 * CreateItemByClone does the same ID remapping but keeps each clone's own position.
 */
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Animation.Entity;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.Enumerates;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace BribeRex.Common.Clipboard.Data
{
    /// <summary>
    /// 剪貼元素的基類
    /// </summary>
    public class ClipboardData
    {
        /// <summary>
        /// Holds a page view model, an SWElement or a music list, depending on what was copied;
        /// Paste decides how to handle an entry by checking the type of this value.
        /// </summary>
        public object Data { get; set; }
    }

    /// <summary>
    /// 剪貼元素的數據-只是一個數據集合
    /// </summary>
    public class ElementData : ClipboardData
    {

        /// <summary>
        /// 复制
        /// </summary>
        /// <returns></returns>
        public static bool Copy(List<DesignerItem> lstDesignerItem)
        {
            // The service's dictionaries must be cleared beforehand: Dictionary.Add throws on a
            // repeated element ID, and the exception reaches the catch in ClipboardService.Copy.
            lstDesignerItem.ForEach(item =>
            {
                ElementData cd = new ElementData();
                cd.Data = item.SwElement.Clone(false);

                // Remarks are hidden on the stored map-tree clone only, not on the item on the
                // page.
                if ((cd.Data as SWElement).SwElementType == SWElementType.MapTree)
                    (cd.Data as SWMapTree).HiddenRemark(true);

                ServiceRegistry.Clipboard.LstClipboardData.Add(cd);

                ServiceRegistry.Clipboard.DictOriginalPoint.Add(item.SwElement.ID, new Point(item.SwElement.DblX, item.SwElement.DblY));

                // An item with no animations gets no DictAnimation entry, so CloneItemAnimation
                // skips it at paste time.
                var lstAnimation = ServiceRegistry.Animation.GetAnimationByOwner(item.ID);
                if (lstAnimation != null && lstAnimation.Count > 0)
                {
                    ServiceRegistry.Clipboard.DictAnimation.Add(item.SwElement.ID, lstAnimation);
                }
            });

            // Starting at 1 means the first paste on the copy page is shifted by Offset and does
            // not cover the originals.
            ServiceRegistry.Clipboard.DictClipboardIndex.Add(ServiceRegistry.DesignerPage.SwPage.Guid, 1);

            return true;
        }

        /// <summary>
        /// 粘貼數據
        /// </summary>
        /// <param name="pasteIndex"></param>
        public static void Paste(int pasteIndex)
        {
            //載入
            Dictionary<Guid, DesignerItem> dictReplaceID = new Dictionary<Guid, DesignerItem>();

            List<SWElement> lstPaste = new List<SWElement>();
            // Cloning again leaves the stored data untouched, so the same clipboard can be pasted
            // any number of times.
            ServiceRegistry.Clipboard.LstClipboardData.ForEach(dataItem =>
            {
                lstPaste.Add((dataItem.Data as SWElement).Clone(false));
            });


            PasteItem(pasteIndex, dictReplaceID, lstPaste);

            //生成
            ServiceRegistry.Clipboard.CreateItem(dictReplaceID);
        }

        /// <summary>
        /// 粘貼修改對應好的信息
        /// </summary>
        /// <param name="pasteIndex"></param>
        /// <param name="dictReplaceID"></param>
        /// <param name="lstPaste"></param>
        public static void PasteItem(int pasteIndex, Dictionary<Guid, DesignerItem> dictReplaceID, List<SWElement> lstPaste)
        {
            // Maps each original element ID to its clone, which receives a new ID below.
            Dictionary<Guid, SWElement> dictReplaceSWElement = new Dictionary<Guid, SWElement>();
            //要替換remark的思維導圖
            List<SWNodeRemark> lstSwNodeRemark = lstPaste.OfType<SWNodeRemark>().ToList();

            // When remarks are pasted, map trees get new IDs first and every remark that pointed
            // at an old map-tree ID is re-pointed, e.g. a remark with MapTreeID A follows the tree
            // to its new ID B. The other elements are renamed afterwards.
            if (lstSwNodeRemark.Count > 0)
            {
                lstPaste.OfType<SWMapTree>().ToList().ForEach(swMapTee =>
                {
                    dictReplaceSWElement.Add(swMapTee.ID, swMapTee);

                    var oldID = swMapTee.ID;

                    swMapTee.ID = Guid.NewGuid();

                    lstSwNodeRemark.ForEach(swRemark =>
                    {
                        if (swRemark.MapTreeID == oldID)
                        {
                            swRemark.MapTreeID = swMapTee.ID;
                        }
                    });
                });

                lstPaste.ForEach(item =>
                {
                    if (item.SwElementType != SWElementType.MapTree)
                    {
                        dictReplaceSWElement.Add(item.ID, item);
                        item.ID = Guid.NewGuid();
                    }
                });
            }
            else
            {
                lstPaste.ForEach(item =>
                {
                    dictReplaceSWElement.Add(item.ID, item);
                    item.ID = Guid.NewGuid();
                });
            }

            foreach (var item in dictReplaceSWElement)
            {
                var originalDIItemID = item.Key;

                var clone = item.Value;

                var diItem = BribeRex.Designer.DesignerItems.DesignerItemFactory.Create(clone);

                // A zero width or height is replaced by the item's default size before the item is
                // positioned, because the centring below uses the size.
                if (diItem.SwElement.DblWidth == 0 || diItem.SwElement.DblHeight == 0)
                {
                    var size = diItem.GetDefaultSize();
                    diItem.SwElement.DblWidth = size.Width;
                    diItem.SwElement.DblHeight = size.Height;
                }

                diItem.SetDynamicAssignment();//设置动态赋值

                //計算位置
                Point point = ServiceRegistry.Clipboard.DictOriginalPoint[originalDIItemID];

                // Example: with CopyCenter (200, 100), an element at (150, 80) sized 100 × 40 has
                // _cx = 0 and _cy = 0; with PastePoint (500, 300) it is placed at (450, 280), so
                // its centre lands on the paste point and items keep their offsets from the group
                // centre.
                if (ServiceRegistry.Clipboard.PastePoint != null)
                {
                    var _cx = diItem.SwElement.DblX + diItem.SwElement.DblWidth / 2 -
                              ServiceRegistry.Clipboard.CopyCenter.X;
                    var _cy = diItem.SwElement.DblY + diItem.SwElement.DblHeight / 2 -
                              ServiceRegistry.Clipboard.CopyCenter.Y;
                    point.X = _cx + (ServiceRegistry.Clipboard.PastePoint.Value.X - diItem.SwElement.DblWidth / 2);
                    point.Y = _cy + (ServiceRegistry.Clipboard.PastePoint.Value.Y - diItem.SwElement.DblHeight / 2);
                }
                else
                {
                    // Without a paste point, the stored original position is shifted by Offset ×
                    // pasteIndex on both axes.
                    point.X += ServiceRegistry.Clipboard.Offset * pasteIndex;
                    point.Y += ServiceRegistry.Clipboard.Offset * pasteIndex;
                }

                diItem.SwElement.DblX = point.X;
                diItem.SwElement.DblY = point.Y;

                // Keyed by the original ID so that CreateItem can re-link parents and find
                // animations.
                dictReplaceID.Add(originalDIItemID, diItem);
            }
        }

        /// <summary>
        /// clone创建时
        /// </summary>
        /// <param name="dictReplaceID"></param>
        /// <param name="lstPaste"></param>
        public static void CreateItemByClone(Dictionary<Guid, DesignerItem> dictReplaceID, List<SWElement> lstPaste)
        {
            // Same ID remapping as PasteItem, including the map-tree and remark handling, but
            // without the paste offset or the lookup of stored positions.
            Dictionary<Guid, SWElement> dictReplaceSWElement = new Dictionary<Guid, SWElement>();
            //要替換remark的思維導圖
            List<SWNodeRemark> lstSwNodeRemark = lstPaste.OfType<SWNodeRemark>().ToList();

            if (lstSwNodeRemark.Count > 0)
            {
                lstPaste.OfType<SWMapTree>().ToList().ForEach(swMapTee =>
                {
                    dictReplaceSWElement.Add(swMapTee.ID, swMapTee);

                    var oldID = swMapTee.ID;

                    swMapTee.ID = Guid.NewGuid();

                    lstSwNodeRemark.ForEach(swRemark =>
                    {
                        if (swRemark.MapTreeID == oldID)
                        {
                            swRemark.MapTreeID = swMapTee.ID;
                        }
                    });
                });

                lstPaste.ForEach(item =>
                {
                    if (item.SwElementType != SWElementType.MapTree)
                    {
                        dictReplaceSWElement.Add(item.ID, item);
                        item.ID = Guid.NewGuid();
                    }
                });
            }
            else
            {
                lstPaste.ForEach(item =>
                {
                    dictReplaceSWElement.Add(item.ID, item);
                    item.ID = Guid.NewGuid();
                });
            }

            foreach (var item in dictReplaceSWElement)
            {
                var originalDIItemID = item.Key;

                var clone = item.Value;

                var diItem = BribeRex.Designer.DesignerItems.DesignerItemFactory.Create(clone);

                if (diItem.SwElement.DblWidth == 0 || diItem.SwElement.DblHeight == 0)
                {
                    var size = diItem.GetDefaultSize();
                    diItem.SwElement.DblWidth = size.Width;
                    diItem.SwElement.DblHeight = size.Height;
                }

                diItem.SetDynamicAssignment();//设置动态赋值

                //計算位置
                Point point = new Point(clone.DblX, clone.DblY);

                // The clone keeps its own coordinates, so the new item appears exactly where the
                // source element was.
                diItem.SwElement.DblX = point.X;
                diItem.SwElement.DblY = point.Y;

                dictReplaceID.Add(originalDIItemID, diItem);
            }

        }
    }
}

/*
 * History parameter classes for editing games. Each sets its Action in the constructor and reports
 * through CheckHasChanged whether a record is worth keeping. Where typed values exist,
 * ConvertToHistoryInfo turns them into the OldAttribute and NewAttribute strings and Parse
 * rebuilds them, so the two methods must stay inverse to each other. EditGameDataOperaterParam
 * builds on EditGameOperaterParam by storing the game data and the item list in one string joined
 * by SP.
 */
using BribeRex.Designer.DesignerItems;
using BribeRex.Designer.DesignerItems.Game;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Game;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace BribeRex.HistoryCenter.OperaterParameter.Game
{
    /// <summary>
    /// 1.2.3 课件游戏编辑状态历史记录参数
    /// EditGameDataOperaterParam
    /// </summary>
    public class EditGameDataOperaterParam : EditGameOperaterParam
    {
        /// <summary>
        /// Always reports a change, so a record of this type is never judged unchanged.
        /// </summary>
        public override bool CheckHasChanged()
        {
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            // The format is data JSON, then SP, then item-list JSON; Parse reads the parts by
            // position, so the order must stay the same in both methods.
            OldAttribute = OldData.ToJson() + SP + OldEntity.ToJson();
            NewAttribute = NewData.ToJson() + SP + NewEntity.ToJson();
        }

        public EditGameDataOperaterParam()
        {
            Action = SWOperationAction.EditGameData;
        }



        public SWGameData OldData { get; set; }

        public SWGameData NewData { get; set; }
        public override void Parse()
        {
            // Unlike the base Parse there is no empty check: both attributes must split into at
            // least two parts, data at index 0 and items at index 1.
            var strOld = OldAttribute.SplitArray();
            OldData = strOld[0].ToObject<SWGameData>();
            OldEntity = strOld[1].ToObject<List<SWGameItemBase>>();
            var strNew = NewAttribute.SplitArray();
            NewData = strNew[0].ToObject<SWGameData>();
            NewEntity = strNew[1].ToObject<List<SWGameItemBase>>();
        }
    }

    /// <summary>
    /// 1.2.3 课件游戏编辑状态历史记录参数
    /// EditGameOperaterParam
    /// </summary>
    public class EditGameOperaterParam : OperaterParamBase
    {
        public override bool CheckHasChanged()
        {
            // Compares list references, not contents, so two separate lists with equal items still
            // count as changed.
            return OldEntity != NewEntity;
        }

        public override void ConvertToHistoryInfo()
        {
            OldAttribute = OldEntity.ToJson();
            NewAttribute = NewEntity.ToJson();
        }

        public EditGameOperaterParam()
        {
            Action = SWOperationAction.EditGame;
        }

        public List<SWGameItemBase> OldEntity { get; set; }

        public List<SWGameItemBase> NewEntity { get; set; }
        public override void Parse()
        {
            // A null or empty attribute leaves the matching property as it was.
            if (!string.IsNullOrEmpty(OldAttribute))
                OldEntity = OldAttribute.ToObject<List<SWGameItemBase>>();

            if (!string.IsNullOrEmpty(NewAttribute))
                NewEntity = NewAttribute.ToObject<List<SWGameItemBase>>();
        }
    }

    /// <summary>
    /// 1.2.3 课件游戏编辑状态历史记录参数
    /// ChangeGameStyleOperaterParam
    /// </summary>
    public class ChangeGameStyleOperaterParam : OperaterParamBase
    {
        public override bool CheckHasChanged()
        {
            // Compares the attribute strings themselves, because this class has no typed
            // properties of its own.
            return OldAttribute != NewAttribute;
        }

        public ChangeGameStyleOperaterParam()
        {
            Action = SWOperationAction.ChangeGameStyle;
        }
    }

    /// <summary>
    /// 1.2.3 课件游戏编辑状态历史记录参数
    /// ChangeGameImgOperaterParam
    /// </summary>
    public class ChangeGameImgOperaterParam : OperaterParamBase
    {
        public override bool CheckHasChanged()
        {
            // Like ChangeGameStyleOperaterParam, it detects change by comparing the stored
            // strings.
            return OldAttribute != NewAttribute;
        }

        public ChangeGameImgOperaterParam()
        {
            Action = SWOperationAction.ChangeGameImg;
        }
    }

    /// <summary>
    /// 1.2.3 课件游戏编辑状态历史记录参数
    /// ChangeGameDIBgOperaterParam
    /// </summary>
    public class ChangeGameDIBgOperaterParam : OperaterParamBase
    {
        public override bool CheckHasChanged()
        {
            // Uses the != operator of GameImageInfo, which is reference inequality unless that
            // type defines its own operator.
            return OldStyle != NewStyle;
        }

        public override void ConvertToHistoryInfo()
        {
            // Serialises the styles into the attribute strings, which Parse reads back into
            // OldStyle and NewStyle.
            OldAttribute = OldStyle.ToJson();
            NewAttribute = NewStyle.ToJson();
        }

        public ChangeGameDIBgOperaterParam()
        {
            Action = SWOperationAction.ChangeGameDIBg;
        }

        public GameImageInfo OldStyle { get; set; }
        public GameImageInfo NewStyle { get; set; }

        public override void Parse()
        {
            // An empty attribute leaves the matching style unset, so a null style round-trips
            // through whatever ToJson produces for null.
            if (!string.IsNullOrEmpty(OldAttribute))
                OldStyle = OldAttribute.ToObject<GameImageInfo>();
            if (!string.IsNullOrEmpty(NewAttribute))
                NewStyle = NewAttribute.ToObject<GameImageInfo>();
        }
    }


}

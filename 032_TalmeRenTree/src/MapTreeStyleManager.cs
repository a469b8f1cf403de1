/*
 * Supplies the default look of mind-map nodes and branch lines, keyed by node type (Root, Title,
 * Sub) and by one of six map styles. Three getters give a node type's font size, placeholder text
 * and boldness, SetNodeStyle writes fill and stroke color strings onto a node, and GetBranchBrush
 * picks the brush for a branch line. All state is static: SetNodeStyle and GetBranchBrush share
 * the color constants, and one static index rotates Style1 branch colors across every call, so the
 * order in which level-one branches are requested decides their colors.
 */
using System.Windows.Media;
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.Enumerates;

namespace TalmeRen.Tree
{
    /// <summary>
    /// Static only, so the branch color rotation is shared by every caller and not tied to one
    /// tree.
    /// </summary>
    public static class MapTreeStyleManager
    {

        #region 颜色字符串

        /// <summary>
        /// Position of the next brush in branchStyle1. Only GetBranchBrush advances it, for Style1
        /// level-one branches, and it wraps to 0 after the seventh entry. Nothing else resets it,
        /// so a new map continues the rotation where the last one stopped.
        /// </summary>
        private static int branchStyle1Index;

        /// <summary>
        /// Font sizes returned by GetDefaultFontSize; types other than Root, Title and Sub get 20
        /// there instead.
        /// </summary>
        public const double RootFontSize = 30;
        public const double TitleFontSize = 24;
        public const double SubFontSize = 22;

        /// <summary>
        /// Placeholder texts that GetDefaultContent returns for a new node of each type.
        /// </summary>
        public const string RootText = "中心主题";
        public const string TitleText = "分支主题";
        public const string SubText = "子主题";

        /// <summary>
        /// Fill and stroke color strings come in six numbered sets, one per SWMapTreeStyle value,
        /// and SetNodeStyle copies them onto nodes as strings. In every set the Sub fill and Sub
        /// stroke are the same two values, and in set 1 all three strokes match.
        /// </summary>
        public const string RootFill_1 = "#ffffff";
        public const string TitleFill_1 = "#eeeeee";
        public const string SubFill_1 = "#ffffff";

        public const string RootStroke_1 = "#999999";
        public const string TitleStroke_1 = "#999999";
        public const string SubStroke_1 = "#999999";

        public const string RootFill_2 = "#c3d9ff";
        public const string TitleFill_2 = "#e2edff";
        public const string SubFill_2 = "#ffffff";

        /// <summary>
        /// GetBranchBrush also reuses some strokes as branch colors: RootStroke_2, RootStroke_4 and
        /// RootStroke_5, and TitleStroke_3 for style 3.
        /// </summary>
        public const string RootStroke_2 = "#62abd9";
        public const string TitleStroke_2 = "#95bafd";
        public const string SubStroke_2 = "#999999";

        public const string RootFill_3 = "#ffd0c8";
        public const string TitleFill_3 = "#ffdfd9";
        public const string SubFill_3 = "#ffffff";

        public const string RootStroke_3 = "#e37d6c";
        public const string TitleStroke_3 = "#e69385";
        public const string SubStroke_3 = "#999999";

        public const string RootFill_4 = "#e5f1d8";
        public const string TitleFill_4 = "#f6ffec";
        public const string SubFill_4 = "#ffffff";

        public const string RootStroke_4 = "#79af86";
        public const string TitleStroke_4 = "#93c89f";
        public const string SubStroke_4 = "#999999";

        public const string RootFill_5 = "#fff0c6";
        public const string TitleFill_5 = "#fff8e3";
        public const string SubFill_5 = "#ffffff";

        public const string RootStroke_5 = "#eac473";
        public const string TitleStroke_5 = "#f2d28d";
        public const string SubStroke_5 = "#999999";

        public const string RootFill_6 = "#d8d8ff";
        public const string TitleFill_6 = "#eaeaff";
        public const string SubFill_6 = "#ffffff";

        public const string RootStroke_6 = "#8484eb";
        public const string TitleStroke_6 = "#b2b2fb";
        public const string SubStroke_6 = "#999999";

        #endregion

        #region 获取节点信息

        /// <summary>
        /// Maps a node type to its font size, and any unlisted type keeps the initial value; for
        /// example Root gives 30, while a type outside the switch gives 20.
        /// </summary>
        public static double GetDefaultFontSize(SWNodeType type)
        {
            double fontSize = 20;
            switch (type)
            {
                case SWNodeType.Root:
                    fontSize = RootFontSize;
                    break;
                case SWNodeType.Title:
                    fontSize = TitleFontSize;
                    break;
                case SWNodeType.Sub:
                    fontSize = SubFontSize;
                    break;
            }
            return fontSize;
        }

        /// <summary>
        /// Follows the same fallback as GetDefaultFontSize: an unlisted type returns the generic
        /// text assigned before the switch.
        /// </summary>
        public static string GetDefaultContent(SWNodeType type)
        {
            string content = "主题内容";
            switch (type)
            {
                case SWNodeType.Root:
                    content = RootText;
                    break;
                case SWNodeType.Title:
                    content = TitleText;
                    break;
                case SWNodeType.Sub:
                    content = SubText;
                    break;
            }
            return content;
        }

        /// <summary>
        /// Only Root is bold; every other type, listed or not, returns false.
        /// </summary>
        public static bool IsBold(SWNodeType type)
        {
            bool ret = false;
            switch (type)
            {
                case SWNodeType.Root:
                    ret = true;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// 按照脑图的色调设置节点的样式信息
        /// </summary>
        public static void SetNodeStyle(SWMapTreeStyle style, SWMapTreeNode swNode)
        {
            // The outer switch picks the color set by style and the inner one picks by the node's
            // own SwNodeType, so the node's type must be set before this call. Only StrFillColor
            // and StrStrokeColor are written, and for an unmatched style or type the node keeps
            // the colors it already had. For example, Style3 with a Title node sets fill
            // TitleFill_3 and stroke TitleStroke_3.
            switch (style)
            {
                case SWMapTreeStyle.Style1:
                    switch (swNode.SwNodeType)
                    {
                        case SWNodeType.Root:
                            swNode.StrFillColor = RootFill_1;
                            swNode.StrStrokeColor = RootStroke_1;
                            break;
                        case SWNodeType.Title:
                            swNode.StrFillColor = TitleFill_1;
                            swNode.StrStrokeColor = TitleStroke_1;
                            break;
                        case SWNodeType.Sub:
                            swNode.StrFillColor = SubFill_1;
                            swNode.StrStrokeColor = SubStroke_1;
                            break;
                    }
                    break;
                case SWMapTreeStyle.Style2:

                    switch (swNode.SwNodeType)
                    {
                        case SWNodeType.Root:
                            swNode.StrFillColor = RootFill_2;
                            swNode.StrStrokeColor = RootStroke_2;
                            break;
                        case SWNodeType.Title:
                            swNode.StrFillColor = TitleFill_2;
                            swNode.StrStrokeColor = TitleStroke_2;
                            break;
                        case SWNodeType.Sub:
                            swNode.StrFillColor = SubFill_2;
                            swNode.StrStrokeColor = SubStroke_2;
                            break;
                    }
                    break;
                case SWMapTreeStyle.Style3:
                    
                    switch (swNode.SwNodeType)
                    {
                        case SWNodeType.Root:
                            swNode.StrFillColor = RootFill_3;
                            swNode.StrStrokeColor = RootStroke_3;
                            break;
                        case SWNodeType.Title:
                            swNode.StrFillColor = TitleFill_3;
                            swNode.StrStrokeColor = TitleStroke_3;
                            break;
                        case SWNodeType.Sub:
                            swNode.StrFillColor = SubFill_3;
                            swNode.StrStrokeColor = SubStroke_3;
                            break;
                    }
                    break;
                case SWMapTreeStyle.Style4:
                    
                    switch (swNode.SwNodeType)
                    {
                        case SWNodeType.Root:
                            swNode.StrFillColor = RootFill_4;
                            swNode.StrStrokeColor = RootStroke_4;
                            break;
                        case SWNodeType.Title:
                            swNode.StrFillColor = TitleFill_4;
                            swNode.StrStrokeColor = TitleStroke_4;
                            break;
                        case SWNodeType.Sub:
                            swNode.StrFillColor = SubFill_4;
                            swNode.StrStrokeColor = SubStroke_4;
                            break;
                    }
                    break;
                case SWMapTreeStyle.Style5:
                    
                    switch (swNode.SwNodeType)
                    {
                        case SWNodeType.Root:
                            swNode.StrFillColor = RootFill_5;
                            swNode.StrStrokeColor = RootStroke_5;
                            break;
                        case SWNodeType.Title:
                            swNode.StrFillColor = TitleFill_5;
                            swNode.StrStrokeColor = TitleStroke_5;
                            break;
                        case SWNodeType.Sub:
                            swNode.StrFillColor = SubFill_5;
                            swNode.StrStrokeColor = SubStroke_5;
                            break;
                    }
                    break;
                case SWMapTreeStyle.Style6:

                    switch (swNode.SwNodeType)
                    {
                        case SWNodeType.Root:
                            swNode.StrFillColor = RootFill_6;
                            swNode.StrStrokeColor = RootStroke_6;
                            break;
                        case SWNodeType.Title:
                            swNode.StrFillColor = TitleFill_6;
                            swNode.StrStrokeColor = TitleStroke_6;
                            break;
                        case SWNodeType.Sub:
                            swNode.StrFillColor = SubFill_6;
                            swNode.StrStrokeColor = SubStroke_6;
                            break;
                    }
                    break;
            }
        }

        #endregion

        #region 颜色序列

        /// <summary>
        /// Seven brushes for Style1 branches, built once when the class initializes. Every branch
        /// that draws one gets the same Brush instance. ColorConverter parses each string to an
        /// object, which is cast to Color.
        /// </summary>
        private static readonly Brush[] branchStyle1 =
        {
            new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFF5549")),
            new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFAE00")),
            new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF4E8FF3")),
            new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF19CFA1")),
            new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFF19EC2")),
            new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF7474EF")),
            new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF84CCC9")),
        };

        /// <summary>
        /// Below level one a node takes parentBranchBrush unchanged, so a whole subtree shares the
        /// color of its level-one ancestor. Level 1, and any lower value including 0, picks a color
        /// from the style.
        /// </summary>
        public static Brush GetBranchBrush(SWMapTreeStyle style, int nodeLevel, Brush parentBranchBrush)
        {
            Brush branchBrush = Brushes.Black;

            // parentBranchBrush is read only on this path, so at level one its value has no
            // effect.
            if (nodeLevel > 1)
                branchBrush = parentBranchBrush;
            else
            {
                switch (style)
                {
                    case SWMapTreeStyle.Style1:
                        // Post-increment returns the current entry and then advances. For example,
                        // with the index at 6 this returns the seventh brush and the index becomes
                        // 7, which equals Length. It is then reset to 0, so the next level-one
                        // branch gets the first brush again.
                        branchBrush = branchStyle1[branchStyle1Index++];
                        if (branchStyle1Index == branchStyle1.Length)
                            branchStyle1Index = 0;
                        break;
                    case SWMapTreeStyle.Style2:
                        // Styles 2 to 6 give every level-one branch one fixed color, parsed into a
                        // new brush on each call, and leave branchStyle1Index untouched.
                        branchBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(RootStroke_2));
                        break;
                    case SWMapTreeStyle.Style3:
                        // Style 3 uses its title stroke, where styles 2, 4 and 5 use the root
                        // stroke.
                        branchBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(TitleStroke_3));
                        break;
                    case SWMapTreeStyle.Style4:
                        branchBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(RootStroke_4));
                        break;
                    case SWMapTreeStyle.Style5:
                        branchBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(RootStroke_5));
                        break;
                    case SWMapTreeStyle.Style6:
                        // Style 6 uses a literal color that is not one of the constants above.
                        branchBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#9696f4"));
                        break;
                }
            }

            // Black is returned only for a node at level one or below whose style matched no case.
            return branchBrush;
        }

        #endregion
    }
}

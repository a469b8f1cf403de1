/*
 * Maps an option-view type name to a new instance of the matching option control and returns it
 * through the IOptionView interface.
 */
using TalmeRen.Enumerates;
using TalmeRen.UserControls.OptionViews.Interface;

namespace TalmeRen.UserControls.OptionViews.Children
{
    public static class ChildrenViewFactory
    {
        /// <summary>
        /// Each call builds a fresh control and caches nothing, so two calls with the same name
        /// give two separate instances. Matching is an exact, case-sensitive string comparison.
        /// </summary>
        public static IOptionView GetOptionView(string typeName)
        {
            IOptionView view = null;
            // Nineteen names are recognised, and each is identical to the class it creates. For
            // example, "UcChartOption" yields a new UcChartOption.
            switch (typeName)
            {
                case "UcCommonOption":
                    view = new UcCommonOption();
                    break;
                case "UcPageOption":
                    view = new UcPageOption();
                    break;
                case "UcLayoutOption":
                    view = new UcLayoutOption();
                    break;
                case "UcAnimationOption":
                    view = new UcAnimationOption();
                    break;
                case "UcTextFormatOption":
                    view = new UcTextFormatOption();
                    break;
                case "UcGameOption":
                    view = new UcGameOption();
                    break;
                case "UcVideoOption":
                    view = new UcVideoOption();
                    break;
                case "UcMusicOption":
                    view = new UcMusicOption();
                    break;
                case "UcImageOption":
                    view = new UcImageOption();
                    break;
                case "UcShapeOption":
                    view = new UcShapeOption();
                    break;
                case "UcPolygonOption":
                    view = new UcPolygonOption();
                    break;
                case "UcGeometryCircleOption":
                    view = new UcGeometryCircleOption();
                    break;
                case "UcCustomShapeOption":
                    view = new UcCustomShapeOption();
                    break;
                case "UcArrowLineOption":
                    view = new UcArrowLineOption();
                    break;
                case "UcTableOption":
                    view = new UcTableOption();
                    break;
                case "UcMapTreeOption":
                    view = new UcMapTreeOption();
                    break;
                case "UcLineSegmentOption":
                    view = new UcLineSegmentOption();
                    break;
                case "UcGeometry3DOption":
                    view = new UcGeometry3DOption();
                    break;
                case "UcChartOption":
                    view = new UcChartOption();
                    break;
            }
            // An unlisted name falls through and returns null, and so does a null string, since a
            // switch on null matches no case.
            return view;
        }
    }
}

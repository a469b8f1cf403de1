/*
 * Maps a model element to the designer control that shows it, picking the control class from the
 * element's SwElementType tag and passing it the element downcast to the matching model type. Many
 * tags share one control, such as every plain line style or every outline and filled basic shape.
 * Group elements also get a type label written onto them, and any resulting game item is locked
 * against copying and removal before it is returned. Tags with no branch produce null, so callers
 * get no control for them.
 */
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Cloud;
using TalmeRen.Entity.Elements.External;
using TalmeRen.Entity.Elements.Extension;
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Elements.Geometry;
using TalmeRen.Entity.Elements.Line;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.Entity.Elements.NodeTree.MindMap;
using TalmeRen.Entity.Elements.Pen;
using TalmeRen.Entity.Elements.Shape;
using TalmeRen.Entity.Elements.Shape.ErasableShape;
using TalmeRen.Entity.Elements.Subject;
using TalmeRen.Entity.Elements.Tables;
using TalmeRen.Entity.Elements.Text;
using TalmeRen.Enumerates;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// designeritem对象的工厂类
    /// </summary>
    public class DesignerItemFactory
    {
        /// <summary>
        /// 创建元素
        /// </summary>
        /// <param name="swElement"></param>
        /// <returns></returns>
        public static DesignerItem Create(SWElement swElement)
        {
            // Stays null for SwObject and for any tag without a case, and that null is what the
            // method then returns.
            DesignerItem result = null;
            // The tag alone picks the branch; each `as` cast then yields null if the element's
            // runtime class does not match that tag, and that null is handed to the constructor as
            // it is.
            switch (swElement.SwElementType)
            {
                case SWElementType.SwGroups:
                    // The group control is the one branch that receives the element without a
                    // cast.
                    result = new GroupsItem(swElement);
                    // The label is written after the constructor has run, so the constructor still
                    // sees the element's previous StrTypeName.
                    swElement.StrTypeName = "组合";
                    break;
                case SWElementType.SwStroke:
                    result = new PenStrokeItem(swElement as SWStroke);
                    break;
                case SWElementType.SwTextureStroke:
                    result = new TexturePenItem(swElement as SWTextureStroke);
                    break;
                case SWElementType.SwImageStroke:
                    result = new ImagePenItem(swElement as SWImageStroke);
                    break;
                case SWElementType.SwLaserPen:
                    // The laser pen reuses the plain stroke model type SWStroke but gets its own
                    // control class, so two tags share a model type while differing in control.
                    result = new LaserPenStrokeItem(swElement as SWStroke);
                    break;
                case SWElementType.SwText:
                    result = new TextItem(swElement as SWText);
                    break;
                // Plain, dotted, arrowed, dotted-arrow, connector and double-arrow lines all
                // become one ArrowLineItem over the SWLine model; which style is drawn is not
                // decided by the class chosen here.
                case SWElementType.SwLine:
                case SWElementType.SwArrowLine:
                case SWElementType.SwDottedLine:
                case SWElementType.SwDotLineArrow:
                case SWElementType.SwConnectLine:
                case SWElementType.SwDoubleArrowLine:
                    result = new ArrowLineItem(swElement as SWLine);
                    break;
                // Only these five teaching line tags reach TeachingArrowLineItem, which takes the
                // separate SWTeachingLine model type.
                case SWElementType.SwTeachingLine:
                case SWElementType.SwTeachingArrowLine:
                case SWElementType.SwTeachingDottedLine:
                case SWElementType.SwTeachingDotLineArrow:
                case SWElementType.SwTeachingConnectLine:
                    result = new TeachingArrowLineItem(swElement as SWTeachingLine);
                    break;
                // The eighteen basic shape tags, each in an outline and a Filled form, all map to
                // ShapeItem over SWShape, so the choice between fill and outline does not change
                // the control class.
                case SWElementType.SwRectangle:
                case SWElementType.SwRectangleFilled:
                case SWElementType.SwRoundRect:
                case SWElementType.SwRoundRectFilled:
                case SWElementType.SwRegularOctagon:
                case SWElementType.SwRegularOctagonFilled:
                case SWElementType.SwOval:
                case SWElementType.SwOvalFilled:
                case SWElementType.SwRegularTraingle:
                case SWElementType.SwRegularTraingleFilled:
                case SWElementType.SwSquare:
                case SWElementType.SwSquareFilled:
                case SWElementType.SwRightTriangle:
                case SWElementType.SwRightTriangleFilled:
                case SWElementType.SwPentagon:
                case SWElementType.SwPentagonFilled:
                case SWElementType.SwHexagon:
                case SWElementType.SwHexagonFilled:
                    result = new ShapeItem(swElement as SWShape);
                    break;
                // The pyramid and cylinder tags take the SWCube2DShape model and their own
                // control.
                case SWElementType.SwTeachingPyramidPar:
                case SWElementType.SwTeachingCylinderPar:
                    result = new Cube2DShapeItem(swElement as SWCube2DShape);
                    break;
                // All thirty-three teaching shape tags, in outline, filled, double and dashed
                // forms plus the star, share TeachingShapeItem over SWTeachingShape.
                case SWElementType.SwTeachingCircle:
                case SWElementType.SwTeachingCircleFilled:
                case SWElementType.SwTeachingRectangle:
                case SWElementType.SwTeachingRectangleFilled:
                case SWElementType.SwTeachingRecDouble:
                case SWElementType.SwTeachingRecDoubleFilled:
                case SWElementType.SwTeachingRecDash:
                case SWElementType.SwTeachingRecDashFilled:
                case SWElementType.SwTeachingRoundRect:
                case SWElementType.SwTeachingRoundRectFilled:
                case SWElementType.SwTeachingOval:
                case SWElementType.SwTeachingOvalFilled:
                case SWElementType.SwTeachingOvalDouble:
                case SWElementType.SwTeachingOvalDoubleFilled:
                case SWElementType.SwTeachingRegularTriangle:
                case SWElementType.SwTeachingRegularTriangleFilled:
                case SWElementType.SwTeachingRegularTriangleDouble:
                case SWElementType.SwTeachingRegularTriangleDoubleFilled:
                case SWElementType.SwTeachingSquare:
                case SWElementType.SwTeachingSquareFilled:
                case SWElementType.SwTeachingSquareDouble:
                case SWElementType.SwTeachingSquareDoubleFilled:
                case SWElementType.SwTeachingRightTriangle:
                case SWElementType.SwTeachingRightTriangleFilled:
                case SWElementType.SwTeachingRightTriangleDouble:
                case SWElementType.SwTeachingRightTriangleDoubleFilled:
                case SWElementType.SwTeachingParallelogram:
                case SWElementType.SwTeachingParallelogramFilled:
                case SWElementType.SwTeachingParallelogramDouble:
                case SWElementType.SwTeachingParallelogramDoubleFilled:
                case SWElementType.SwTeachingTrapezoid:
                case SWElementType.SwTeachingTrapezoidFilled:
                case SWElementType.SwTeachingStar:
                    result = new TeachingShapeItem(swElement as SWTeachingShape);
                    break;
                // From here down to the poetry tag, each case holds a single tag mapped to its own
                // control class and model type.
                case SWElementType.SwEraserShape:
                    result = new ErasableShapeItem(swElement as SWErasableShape);
                    break;
                case SWElementType.SwPolygon:
                    result = new PolygonItem(swElement as SWPolygon);
                    break;
                case SWElementType.SwAngular:
                    result = new AngularItem(swElement as SWAngular);
                    break;
                case SWElementType.SwArc:
                    result = new ArcItem(swElement as SWArc);
                    break;
                case SWElementType.SwCustomShape:
                    result = new CustomShapeItem(swElement as SWCustomShape);
                    break;
                case SWElementType.SwImage:
                    result = new ImageItem(swElement as SWImage);
                    break;
                case SWElementType.SwCamera:
                    result = new CameraItem(swElement as SWCamera);
                    break;
                case SWElementType.SwVideo:
                    result = new VideoItem((swElement as SWVideo));
                    break;
                case SWElementType.SwMusicList:
                    result = new MusicListItem((swElement as SWMusicList));
                    break;
                case SWElementType.SwFlash:
                    result = new FlashItem((swElement as SWFlash));
                    break;
                case SWElementType.SwExternalImage:
                    result = new ExternalImageItem((swElement as SWExternalImage));
                    break;
                case SWElementType.SwExternalFormula:
                    result = new ExternalFormulaItem((swElement as SWExternalFormula));
                    break;
                case SWElementType.SwExternalChemistry:
                    result = new ExternalChemistryItem((swElement as SWExternalChemistry));
                    break;
                case SWElementType.SwChsTable:
                    result = new ChsTableItem(swElement as SWChsTable);
                    break;
                case SWElementType.SwEnTable:
                    result = new EnTableItem(swElement as SWEnTable);
                    break;
                case SWElementType.SwMindMapTree:
                    result = new MindMapItem(swElement as SWMindMapTree);
                    break;
                case SWElementType.SwTable:
                    result = new TableItem(swElement as SWTable);
                    break;
                // The SwSwGeometry tag builds the circle geometry control over SWGeometryCircle,
                // while the separate SwGeometry tag below builds Geometry3DItem; the two tags are
                // easy to mix up when adding cases.
                case SWElementType.SwSwGeometry:
                    result = new GeometryCircleItem(swElement as SWGeometryCircle);
                    break;
                case SWElementType.SwNodeRemark:
                    result = new NodeRemarkItem(swElement as SWNodeRemark);
                    break;
                case SWElementType.SwMathFunction:
                    result = new MathFunctionItem(swElement as SWMathFunction);
                    break;
                case SWElementType.SwLineSegment:
                    result = new LineSegmentItem(swElement as SWLineSegment);
                    break;
                case SWElementType.SwGeometry:
                    result = new Geometry3DItem(swElement as SWGeometry3D);
                    break;
                case SWElementType.SwHomework:
                    result = new HomeworkItem(swElement as SWHomework);
                    break;
                case SWElementType.SwSubjectTool:
                    result = new SubjectPicItem(swElement as SWSubjectTool);
                    break;
                case SWElementType.SwRainbowPen:
                    result = new RainbowPenItem(swElement as SWRainbowPen);
                    break;
                // Tag SwCrueShape maps to CurveShapeItem and SWCurveShape, with the names as they
                // stand.
                case SWElementType.SwCrueShape:
                    result = new CurveShapeItem(swElement as SWCurveShape);
                    break;
                // The SwModel tag builds a StarModelItem from SWStarModel.
                case SWElementType.SwModel:
                    result = new StarModelItem(swElement as SWStarModel);
                    break;
                case SWElementType.SwMusicPartList:
                    result=new MusicSelPartItem(swElement as SWMusicPartList);
                    break;
                case SWElementType.SwChart:
                    result=new ChartItem(swElement as SWChart);
                    break;
                case SWElementType.SwVerticalText:
                    result=new VerticalTextItem(swElement as SWVerticalText);
                    break;
                case SWElementType.SwQuestion:
                    result = new QuestionItem(swElement as SWQuestion);
                    break;
                case SWElementType.SwClassifyQuestion:
                    // The quiz, classify, fill-blank and pair tags from here to the pair answer
                    // create their controls from the Game namespace; any of them that derive from
                    // Game.GameItem are locked by the check after the switch.
                    result = new Game.ClassifyQuestionItem(swElement as SWClassifyQuestion);
                    break;
                case SWElementType.SwClassifyAnswer:
                    result = new Game.ClassifyAnswerItem(swElement as SWClassifyAnswer);
                    break;
                case SWElementType.SwGroupAnswer:
                    result = new Game.GroupAnswerItem(swElement as SWGroupAnswer);
                    break;
                case SWElementType.SwXiaoXiaoLeAnswer:
                    result = new Game.XiaoXiaoLeAnswerItem(swElement as SWXiaoXiaoLeAnswer);
                    break;
                case SWElementType.SwFillBlankQuestion:
                    result = new Game.FillBlankQuestionItem(swElement as SWFillBlankQuestion);
                    break;
                case SWElementType.SwFillBlankAnswer:
                    result = new Game.FillBlankAnswerItem(swElement as SWFillBlankAnswer);
                    break;
                case SWElementType.SwPairQuestion:
                    result = new Game.PairQuestionItem(swElement as SWPairQuestion);
                    break;
                case SWElementType.SwPairAnswer:
                    result = new Game.PairAnswerItem(swElement as SWPairAnswer);
                    break;

                case SWElementType.SwPoetry:
                    // PoetryItem is created from the local namespace rather than from Game.
                    result = new PoetryItem(swElement as SWPoetry);
                    break;
                // SwObject is listed by name but shares the default path, leaving result null.
                case SWElementType.SwObject:
                default:
                    break;
            }

            // A type test on null is false, so a null result passes straight through; a game item
            // is marked as not copyable and flagged with DontRemove.
            if (result is Game.GameItem)
            {
                result.CanCopy = false;
                result.DontRemove = true;
            }
            // Callers receive either a configured control or null; the only change made to the
            // element itself here is the group label above.
            return result;
        }
    }
}

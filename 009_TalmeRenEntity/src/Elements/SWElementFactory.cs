/*
 * Maps an SWElementType value to a new element object, then stamps it with that type and a fresh
 * ID. Several enum values share one class, so the object's SwElementType, not its runtime class,
 * tells those variants apart. DOCUMENT, and any value not listed in the switch, produce no
 * element, and Create then returns null, which callers must check. Every object built here runs
 * the SWElement constructor, so Create needs a running WPF Application holding the theme brushes
 * that constructor reads.
 */
using System;
using TalmeRen.Enumerates;
using TalmeRen.Entity.Elements.Line;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Entity.Elements.Shape;
using TalmeRen.Entity.Elements.Shape.ErasableShape;
using TalmeRen.Entity.Elements.Pen;
using TalmeRen.Entity.Elements.Text;
using TalmeRen.Entity.Elements.Extension;
using TalmeRen.Entity.Elements.External;
using TalmeRen.Entity.Elements.Tables;
using TalmeRen.Entity.Elements.Geometry;
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.Entity.Elements.NodeTree.MindMap;
using TalmeRen.Entity.Elements.Cloud;
using TalmeRen.Entity.Elements.Subject;
using TalmeRen.Entity.Elements.Game;


namespace TalmeRen.Entity.Elements
{
    /// <summary>
    /// 元素工厂
    /// </summary>
    public class SWElementFactory
    {
        /// <summary>
        /// 创建元素
        /// </summary>
        /// <param name="swElementType">元素类型</param>
        /// <returns>元素</returns>
        public static SWElement Create(SWElementType swElementType)
        {
            // Stays null for DOCUMENT and for any enum value the switch does not name; the check
            // below then skips the stamping.
            SWElement swElement = null;
            switch (swElementType)
            {
                // A group is a bare SWElement with IsGroup set, and it is the only case given a
                // display name here. Its children are linked to it later through their ParentID,
                // and SWElementList.UpdateLevelIndex moves their levels along with the group's.
                case SWElementType.COMBINE:
                    swElement = new SWElement();
                    swElement.StrTypeName = "组合";
                    swElement.IsGroup = true;
                    break;
                case SWElementType.PEN:
                    swElement = new SWStroke();
                    break;
                case SWElementType.TEXTURESTROKE:
                    swElement = new SWTextureStroke();
                    break;
                case SWElementType.IMAGESTROKE:
                    swElement = new SWImageStroke();
                    break;
                // TEXT and VERTICALTEXT, further down, build different classes, so horizontal and
                // vertical text are separate types rather than variants.
                case SWElementType.TEXT:
                    swElement = new SWText();
                    break;
                // Six line variants share SWLine; which variant was requested survives only in
                // SwElementType, which is set after the switch.
                case SWElementType.LINE:
                case SWElementType.LINEDASH:
                case SWElementType.LINEDOUBLE:
                case SWElementType.LINEONE:
                case SWElementType.LINECURVE:
                case SWElementType.SHAPELINE:
                    swElement = new SWLine();
                    break;
                // The five arrow variants all build SWTeachingLine and are likewise told apart
                // only by SwElementType.
                case SWElementType.ARROWBLACKANDWHITELINE:
                case SWElementType.ARROWTWOWAY:
                case SWElementType.ARROWBLACK:
                case SWElementType.ARROWONEBLACK:
                case SWElementType.ARROWPOLYGON:

                    swElement = new SWTeachingLine();
                    break;
                // Eighteen enum values map to SWShape; each object carries its variant in
                // SwElementType.
                case SWElementType.SHAPECIRCLE:
                case SWElementType.SHAPERECTANGLE:
                case SWElementType.SHAPEROUNDEDRECTANGLE:
                case SWElementType.SHAPETRIANGLE:
                case SWElementType.SHAPERHOMBUS:
                case SWElementType.SHAPEHEAR:
                case SWElementType.SHAPECALLOUT:
                case SWElementType.SHAPESTAR:
                case SWElementType.SHAPEPARALLELOGRAM:
                case SWElementType.SHAPETRAPEZIUM:
                case SWElementType.SHAPECOMPARTMENT:
                case SWElementType.SHAPEBRACKETS:
                case SWElementType.RADIAL:
                case SWElementType.LINEAR:
                case SWElementType.METALLIC:
                case SWElementType.CYLINDER:
                case SWElementType.CONE:
                case SWElementType.DIRECTIONDIAGRAM:
                    swElement = new SWShape();
                    break;
                // CUBE2D and CUBE3D both build SWCube2DShape, so a 3D request differs from a 2D
                // one only through SwElementType.
                case SWElementType.CUBE2D:
                case SWElementType.CUBE3D:
                    swElement = new SWCube2DShape();
                    break;
                // All thirty-three numbered teaching shapes share SWTeachingShape, and the number
                // is kept only in SwElementType.
                case SWElementType.TEACHINGSHAPE1:
                case SWElementType.TEACHINGSHAPE2:
                case SWElementType.TEACHINGSHAPE3:
                case SWElementType.TEACHINGSHAPE4:
                case SWElementType.TEACHINGSHAPE5:
                case SWElementType.TEACHINGSHAPE6:
                case SWElementType.TEACHINGSHAPE7:
                case SWElementType.TEACHINGSHAPE8:
                case SWElementType.TEACHINGSHAPE9:
                case SWElementType.TEACHINGSHAPE10:
                case SWElementType.TEACHINGSHAPE11:
                case SWElementType.TEACHINGSHAPE12:
                case SWElementType.TEACHINGSHAPE13:
                case SWElementType.TEACHINGSHAPE14:
                case SWElementType.TEACHINGSHAPE15:
                case SWElementType.TEACHINGSHAPE16:
                case SWElementType.TEACHINGSHAPE17:
                case SWElementType.TEACHINGSHAPE18:
                case SWElementType.TEACHINGSHAPE19:
                case SWElementType.TEACHINGSHAPE20:
                case SWElementType.TEACHINGSHAPE21:
                case SWElementType.TEACHINGSHAPE22:
                case SWElementType.TEACHINGSHAPE23:
                case SWElementType.TEACHINGSHAPE24:
                case SWElementType.TEACHINGSHAPE25:
                case SWElementType.TEACHINGSHAPE26:
                case SWElementType.TEACHINGSHAPE27:
                case SWElementType.TEACHINGSHAPE28:
                case SWElementType.TEACHINGSHAPE29:
                case SWElementType.TEACHINGSHAPE30:
                case SWElementType.TEACHINGSHAPE31:
                case SWElementType.TEACHINGSHAPE32:
                case SWElementType.TEACHINGSHAPE33:
                    swElement = new SWTeachingShape();
                    break;
                // Each remaining case pairs one enum value with its own class.
                case SWElementType.CUSTOMSHAPE:
                    swElement = new SWCustomShape();
                    break;
                case SWElementType.IMAGE:
                    swElement = new SWImage();
                    break;
                case SWElementType.CAMERA:
                    swElement = new SWCamera();
                    break;
                case SWElementType.VIDEO:
                    swElement = new SWVideo();
                    break;
                case SWElementType.FLASH:
                    swElement = new SWFlash();
                    break;
                case SWElementType.MUSIC:
                    swElement = new SWMusicList();
                    break;
                case SWElementType.EXTERNALIMG:
                    swElement = new SWExternalImage();
                    break;
                case SWElementType.EXTERNALFORMULA:
                    swElement = new SWExternalFormula();
                    break;
                case SWElementType.EXTERNALCHEMISTRY:
                    swElement = new SWExternalChemistry();
                    break;
                case SWElementType.VERTICALTEXT:
                    swElement = new SWVerticalText();
                    break;
                // CHSTABLE, ENTABLE and TABLE each build a separate class, so a caller needing
                // table behaviour must handle three types.
                case SWElementType.CHSTABLE:
                    swElement = new SWChsTable();
                    break;
                case SWElementType.ENTABLE:
                    swElement = new SWEnTable();
                    break;
                case SWElementType.POLYGON:
                    swElement = new SWPolygon();
                    break;
                case SWElementType.ANGULAR:
                    swElement = new SWAngular();
                    break;
                case SWElementType.ARCSEGMENT:
                    swElement = new SWArc();
                    break;
                case SWElementType.TABLE:
                    swElement = new SWTable();
                    break;
                case SWElementType.MINDMAPTREE:
                    swElement = new SWMindMapTree();
                    break;
                case SWElementType.NODEREMARK:
                    swElement = new SWNodeRemark();
                    break;
                case SWElementType.CIRCLE:
                    swElement = new SWGeometryCircle();
                    break;
                case SWElementType.MATHFUNCTION:
                    swElement = new SWMathFunction();
                    break;
                case SWElementType.LINESEGEMENT:
                    swElement = new SWLineSegment();
                    break;
                case SWElementType.GEOMETRY3D:
                    swElement = new SWGeometry3D();
                    break;
                case SWElementType.HOMEWORK:
                    swElement = new SWHomework();
                    break;
                case SWElementType.SUBJECTTOOL:
                    swElement = new SWSubjectTool();
                    break;
                case SWElementType.ERASABLESHAPE:
                    swElement = new SWErasableShape();
                    break;
                case SWElementType.RAINBOWPEN:
                    swElement = new SWRainbowPen();
                    break;
                case SWElementType.CURVESHAPE:
                    swElement = new SWCurveShape();
                    break;
                case SWElementType.STARMODEL:
                    swElement = new SWStarModel();
                    break;
                case SWElementType.QUESTION:
                    swElement = new SWQuestion();
                    break;
                case SWElementType.MUSICPART:
                    swElement = new SWMusicPartList();
                    break;
                case SWElementType.CHART:
                    swElement = new SWChart();
                    break;
                // SWCurtain's constructor already sets WRITINGCURTAIN and a new ID. Both are
                // overwritten below, which leaves the same type but replaces the constructor's ID
                // with another fresh one.
                case SWElementType.WRITINGCURTAIN:
                    swElement = new WritingPaper.SWCurtain();
                    break;
                // Each game question and answer kind gets its own class. Create returns it typed
                // only as SWElement, so callers must cast to reach the game-specific members.
                case SWElementType.GAMECLASSIFYQUESTION:
                    swElement = new SWClassifyQuestion();
                    break;
                case SWElementType.GAMECLASSIFYANSWER:
                    swElement = new SWClassifyAnswer();
                    break;
                case SWElementType.GAMEGROUPANSWER:
                    swElement = new SWGroupAnswer();
                    break;
                case SWElementType.GAMEXIAOXIAOLEANSWER:
                    swElement = new SWXiaoXiaoLeAnswer();
                    break;
                case SWElementType.GAMEFILLBLANKQUESTION:
                    swElement = new SWFillBlankQuestion();
                    break;
                case SWElementType.GAMEFILLBLANKANSWER:
                    swElement = new SWFillBlankAnswer();
                    break;
                case SWElementType.GAMEPAIRQUESTION:
                    swElement = new SWPairQuestion();
                    break;
                case SWElementType.GAMEPAIRANSWER:
                    swElement = new SWPairAnswer();
                    break;
                case SWElementType.POETRY:
                    swElement = new SWPoetry();
                    break;
                #region "用作页面组件"
                // Builds nothing, so Create returns null for DOCUMENT and this value cannot be
                // used to place an element on a page.
                case SWElementType.DOCUMENT:
                    break;
                #endregion
            }

            // Skips the null left by DOCUMENT or an unlisted type, which would otherwise throw on
            // the property writes.
            if (swElement != null)
            {
                // Set after construction, so it overrides whatever a constructor chose; for shared
                // classes such as SWLine or SWShape it is the only record of the requested
                // variant.
                swElement.SwElementType = swElementType;
                // Each call generates its own Guid; Clone later uses SetANewID for the same
                // purpose.
                swElement.ID = System.Guid.NewGuid();
            }

            // Null for DOCUMENT or an unlisted type; otherwise an element whose SwElementType
            // equals the argument and whose ID is new.
            return swElement;
        }
    }
}

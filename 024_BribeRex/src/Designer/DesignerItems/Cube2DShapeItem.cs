/*
 * Shows a flat cube-like shape with editable text on the designer canvas, built on the general
 * shape item. The shape's point rates live on the SWCube2DShape model. Drawing builds a
 * Cube2DShape from those rates and writes back the rates it settles on. Mirroring clones the item,
 * adds the clone to the page, and flips the clone's rates and rotation. Text is held on the model
 * as an XML document string and is copied into or out of the text box while the document-changed
 * handler is detached.
 */
using BribeRex.Common;
using BribeRex.Controls.ExShapes;
using TalmeRen.Entity.Elements.Shape;
using System.Windows;
using System.Windows.Controls;

namespace BribeRex.Designer.DesignerItems
{
    public class Cube2DShapeItem : ShapeItem
    {

        #region 成员变量、属性

        /// <summary>
        /// SWCube2DShape对象
        /// </summary>
        private SWCube2DShape _swCube2DShape = null;

        /// <summary>
        /// Falls back to casting SwElement when the field is still null, so it works even before
        /// the constructor body has stored the model.
        /// </summary>
        private SWCube2DShape SwCube2DShape
        {
            get
            {
                if (this._swCube2DShape == null)
                {
                    this._swCube2DShape = this.SwElement as SWCube2DShape;
                }
                return this._swCube2DShape;
            }
        }
        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="swCube2DShape"></param>
        public Cube2DShapeItem(SWCube2DShape swCube2DShape) : base(swCube2DShape)
        {
            this._swCube2DShape = swCube2DShape;
        }
        #endregion

        #region  重写方法

        /// <summary>
        /// Clone页面元素
        /// </summary>
        /// <returns></returns>
        public override DesignerItem Clone()
        {
            var di = (Cube2DShapeItem)base.Clone();
            var swShape = di.SwElement as SWCube2DShape;
            // The handler is off while the clone's text box loads the model's XML, so the load is
            // not treated as an edit. It is switched back on before the clone is returned.
            di.RemoveDocumentChangedHandler();
            di.txtContent.SetXmlDocument(swShape.SwText.StrDocument);
            di.txtContent.ContentVerticalAlignment = swShape.SwText.ContentVerticalAlignment;
            di.AddDocumentChangedHandler();
            return di;
        }

        /// <summary>
        /// 绘制shape
        /// </summary>
        public override void DrawShape()
        {
            Cube2DShape shape = null;
            // The Cube3DShape and InnerCube2DShape element types differ only in the flag passed to
            // Cube2DShape. Any other type leaves ContentShape as it was and the rates untouched.
            if (this.SwElement.SwElementType == TalmeRen.Enumerates.SWElementType.Cube3DShape)
            {
                shape = new Cube2DShape(false, this.SwCube2DShape.SwCubePointRates);
                this.ContentShape = shape;
            }
            else if (this.SwElement.SwElementType == TalmeRen.Enumerates.SWElementType.InnerCube2DShape)
            {
                shape = new Cube2DShape(true, this.SwCube2DShape.SwCubePointRates);
                this.ContentShape = shape;
            }

            if (shape != null)
            {
                // Rates are read back from the shape so that the model matches what was drawn.
                this.SwCube2DShape.SwCubePointRates = shape.CurrentCubePointRates;
            }
        }

        /// <summary>
        /// 水平镜像操作
        /// </summary>
        public override DesignerItem MirrorHorizontal()
        {
            Cube2DShapeItem newItem = this.Clone() as Cube2DShapeItem;
            ServiceRegistry.DesignerPage.AddDesignerItem(newItem);

            SWCube2DShape swCube2DShape = newItem.SwElement as SWCube2DShape;
            // A horizontal mirror negates the rotation; for example, 30 becomes -30.
            swCube2DShape.DblRotate = 0 - this.SwElement.DblRotate;
            Cube2DShape contentShape = newItem.ContentShape as Cube2DShape;
            contentShape.ChangePointRatesForHorizonMirror();
            swCube2DShape.SwCubePointRates = contentShape.CurrentCubePointRates;
            swCube2DShape.IsMirror = !swCube2DShape.IsMirror;
            base.SetMirrorHorizontalOffset(newItem);
            return newItem;
        }

        /// <summary>
        /// 垂直镜像操作
        /// </summary>
        public override DesignerItem MirrorVertically()
        {
            Cube2DShapeItem newItem = this.Clone() as Cube2DShapeItem;
            ServiceRegistry.DesignerPage.AddDesignerItem(newItem);

            SWCube2DShape swCube2DShape = newItem.SwElement as SWCube2DShape;
            // A vertical mirror equals a horizontal one followed by a half turn. The same
            // point-rate flip is therefore used with rotation 180 - r, so 30 becomes 150.
            swCube2DShape.DblRotate = 180 - this.SwElement.DblRotate;
            Cube2DShape contentShape = newItem.ContentShape as Cube2DShape;
            contentShape.ChangePointRatesForHorizonMirror();
            swCube2DShape.SwCubePointRates = contentShape.CurrentCubePointRates;
            swCube2DShape.IsMirror = !swCube2DShape.IsMirror;
            this.SetMirrorVerticallyOffset(newItem);
            return newItem;
        }
        public override void ScaleFontSize(double scale)
        {
            RemoveDocumentChangedHandler();
            this.txtContent.ScaleFontSize(scale);
            // The scaled document is saved back to the model before the handler is reattached, so
            // the model text matches the box.
            this._swCube2DShape.SwText.StrDocument = this.txtContent.GetDocumentXmlString();
            AddDocumentChangedHandler();
        }
    #endregion
    }
}

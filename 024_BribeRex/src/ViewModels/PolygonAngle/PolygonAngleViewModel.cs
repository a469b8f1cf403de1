/*
 * Backs a dialog that edits the interior angle at each polygon vertex and rebuilds the shape to
 * match. The constructor records each point's current whole-degree angle, keyed by point ID.
 * AngleChangedExecuted stores each edit, and CheckAllAngle compares the sum with (n - 2) × 180,
 * leaving MessageTips empty only when they agree. ApplyAngleExecuted then recomputes the vertex
 * positions in order from the first two points, writes them back and normalizes the item through
 * EndEdit. It then records an undo entry and closes the owner window. The focus commands highlight
 * the vertex whose Guid the text box carries.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.Designer.DesignerItems.Interface;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Shape;
using TalmeRen.Entity.Elements.Geometry;
using TalmeRen.Entity.Elements.Point;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using System.Windows;

namespace BribeRex.ViewModels.PolygonAngle
{
    public class PolygonAngleViewModel: NotificationObject
    {
        /// <summary>
        /// 当前点集
        /// </summary>
        private List<SWPoint> lstPoint;
        public List<SWPoint> LstPoint
        {
            get
            {
                return lstPoint;
            }
            set
            {
                lstPoint = value;
                this.RaisePropertyChanged("LstPoint");
            }
        }
        /// <summary>
        /// 消息提示
        /// </summary>
        private string messageTips;
        /// <summary>
        /// ApplyAngleExecuted goes on only when this is exactly empty. Since it starts null,
        /// applying is refused until an edit has made CheckAllAngle find a balanced sum.
        /// </summary>
        public string MessageTips
        {
            get
            {
                return messageTips;
            }
            set
            {
                messageTips = value;
                this.RaisePropertyChanged("MessageTips");
            }
        }

        /// <summary>
        /// 保存所有角度
        /// </summary>
        private Dictionary<Guid, int> AllAngleDic { get; set; }
        /// <summary>
        /// 保存新的 位置信息
        /// </summary>
        private Dictionary<Guid, Point> AllNewLocationPoint { get; set; }
        /// <summary>
        /// 当前图像
        /// </summary>
        private PolygonItem currentPolygonItem { get; set; }
        /// <summary>
        /// 持有当前窗口
        /// </summary>
        private Window Owner { get; set; }


        #region 命令相关
        //角度改变时触发的命令
        public DelegateCommand<object> AngleChangedCommand { get; set; }
        //确认变换
        public DelegateCommand ApplyAngleCommand { get; set; }
        // TextBox 获得焦点时执行的方法
        public DelegateCommand<object> AngleGotFocusCommand { get; set; }
        //丢失焦点
        public DelegateCommand<object> AngleLostFocusCommand { get; set; }
        #endregion





        /// <summary>
        /// 传入四边形 和 持有的窗口
        /// </summary>
        /// <param name="item"></param>
        /// <param name="win"></param>
        public PolygonAngleViewModel(PolygonItem item, Window win)
        {
            //持有的窗口
            this.Owner = win;
            //当前 绘制的item
            currentPolygonItem = item;
            // 获取 所有的点
            LstPoint = (currentPolygonItem.SwElement as SWPolygon).LstPoint;
            // 保存所有点的 初始角度信息
            AllAngleDic = new Dictionary<Guid, int>();
            // Point IDs must be unique, because a repeated ID makes Add throw and construction
            // fails.
            foreach (var v in LstPoint)
            {
                AllAngleDic.Add(v.ID, v.IntAngle);
            }
            // 创建储存点的 坐标集合
            AllNewLocationPoint = new Dictionary<Guid, Point>();

            //各种命令
            AngleChangedCommand = new DelegateCommand<object>(AngleChangedExecuted);
            ApplyAngleCommand = new DelegateCommand(ApplyAngleExecuted);
            AngleGotFocusCommand = new DelegateCommand<object>(AngleGotFocusExecuted);
            AngleLostFocusCommand = new DelegateCommand<object>(AngleLostFocusExecuted);
        }

        /// <summary>
        /// 确认 角度修改
        /// </summary>
        public void ApplyAngleExecuted()
        {
            //检查 是否  满足要求
            if (MessageTips != string.Empty)
                return;
            //先加入 老的 顶点信息
            foreach (var v in LstPoint)
            {
                // Every vertex starts at its current position. The loop and the closing step below
                // overwrite only the points from index 2 on, so points 0 and 1 stay fixed and
                // anchor the rebuild.
                AllNewLocationPoint.Add(v.ID, new Point(v.DblX, v.DblY));
            }


            // 变换 第一个点之外的 所有点
            for(var i = 1; i < LstPoint.Count - 1; i++)
            {
                // Each pass rebuilds P(i+1) from the target angle at P(i), using the already
                // updated positions of P(i-1) and P(i). For four points, i = 1 places P2 from P0
                // and P1, and i = 2 places P3 from P1 and the new P2.
                var p_current = LstPoint[i - 1];
                var p_center = LstPoint[i];
                var p_end = LstPoint[i + 1];
                var resultPoint = GetNewSWPointLocation(p_center, p_end, p_current);
                AllNewLocationPoint[p_end.ID] = resultPoint;//重新计算出 结束点的 新坐标
            }

            // The closing step works at P0. With P1 as the previous point and reverse set, it
            // finds a point in the direction the last edge must take from P0 under P0's target
            // angle.
            var sP = LstPoint[1];
            var sC = LstPoint[0];
            var sE = LstPoint[LstPoint.Count - 1];
            //计算最后一个点
            var result = GetNewSWPointLocation(sC, sE, sP, true);
            // 计算 起点和结束点 的 交点
            var lastP = TalmeRen.Utilities.MathHelper.GetIntersection(AllNewLocationPoint[LstPoint[LstPoint.Count - 2].ID],
                AllNewLocationPoint[sE.ID], new Point(sC.DblX, sC.DblY), result);
            // The last point slides along the edge set by the angle at the second-to-last point
            // until it meets the line from P0 through that direction point, so the outline closes
            // and both edge directions hold.
            AllNewLocationPoint[sE.ID] = lastP;//重新计算出 起始点的 新坐标

            //记录 撤销信息
            var p = new PolygonPointChangeOperaterParam()
            {
                ID = currentPolygonItem.SwElement.ID,
                Type = currentPolygonItem.SwElement.SwElementType,
                // 基本属性 赋值
                OldItemX = currentPolygonItem.SwElement.DblX,
                OldItemY = currentPolygonItem.SwElement.DblY,
                OldItemWidth = currentPolygonItem.SwElement.DblWidth,
                OldItemHeight = currentPolygonItem.SwElement.DblHeight,
                OldItemRotate = currentPolygonItem.SwElement.DblRotate,

                OldPointsJson = JsonHelper.ToJson(this.LstPoint),//记录老的顶点集合
            };


            // 更新坐标
            foreach (var v in AllNewLocationPoint)
            {
                // Each key here came from LstPoint, so FirstOrDefault finds its point. The old
                // values were captured above, before any point changed.
                var currentP = LstPoint.FirstOrDefault(i => i.ID == v.Key);
                currentP.DblX = v.Value.X;
                currentP.DblY = v.Value.Y;
            }
            //清除
            AllNewLocationPoint.Clear();
            //重绘图像
            EndEdit();
            //记录 新的图像信息
            p.NewItemX = currentPolygonItem.SwElement.DblX;
            p.NewItemY = currentPolygonItem.SwElement.DblY;
            p.NewItemWidth = currentPolygonItem.SwElement.DblWidth;
            p.NewItemHeight = currentPolygonItem.SwElement.DblHeight;
            // Position and size are read after EndEdit so they reflect the new bounds, and the
            // rotation is 0 because EndEdit resets DblRotate.
            p.NewItemRotate = 0;

            p.NewPointsJson =  JsonHelper.ToJson(this.LstPoint);//记录新的顶点集合

            //加入 撤销/恢复 操作
            ServiceRegistry.HistoryHelper.AddHistory(p);
            //关闭窗口
            this.Owner.Close();
        }

        /// <summary>
        /// 根据前一点 和当前点
        /// </summary>
        /// <param name="currentPoint">当前点</param>
        /// <param name="nextPoint">下一点</param>
        /// <param name="previewPoint">前一点</param>
        private Point GetNewSWPointLocation(SWPoint currentPoint, SWPoint nextPoint, SWPoint previewPoint, bool reverse = false)
        {
            //计算出 当前点和下一点 夹角 应该旋转的方向
            Point tempPointW = new Point(previewPoint.DblX, previewPoint.DblY);
            // The direction test and the edge length use the original coordinates. The output is
            // built from the new positions in AllNewLocationPoint, so the current and previous
            // points must already be present there.
            Point tempPointQ = new Point(currentPoint.DblX, currentPoint.DblY);
            Point tempPointH = new Point(nextPoint.DblX, nextPoint.DblY);
            bool isClockwise;
            // A rounded 180 is a straight angle and gives no turning sense, so the stored
            // ClockWise flag decides; reverse flips it for the closing step at P0.
            if (Math.Round(currentPoint.DblAngle, MidpointRounding.AwayFromZero) == 180)
            {
                isClockwise = currentPoint.ClockWise;
                if (reverse)
                    isClockwise = !isClockwise;
            }
            else
            {
                isClockwise = CheckClockwise(tempPointQ, tempPointH, tempPointW, currentPoint.DblAngle);
            }
            //计算 当前点 和 上一个点 的长度
            var length = TalmeRen.Utilities.MathHelper.GetLineLength(tempPointQ, tempPointH);
            // The target is the edited whole-degree value from AllAngleDic, not the stored
            // DblAngle used for the direction test above.
            var angle = AllAngleDic[currentPoint.ID];
            var newPoint = TalmeRen.Utilities.MathHelper.GetPointInLine(AllNewLocationPoint[currentPoint.ID].X, AllNewLocationPoint[currentPoint.ID].Y,
                AllNewLocationPoint[previewPoint.ID].X, AllNewLocationPoint[previewPoint.ID].Y, length);
            Point finalPoint;
            // The point is rotated about the current point's new position, and the angle is
            // negated when isClockwise.
            if (isClockwise)
                finalPoint = TalmeRen.Utilities.MathHelper.RotatePoint(newPoint, AllNewLocationPoint[currentPoint.ID], -angle);
            else
                finalPoint = TalmeRen.Utilities.MathHelper.RotatePoint(newPoint, AllNewLocationPoint[currentPoint.ID], angle);

            return finalPoint;
        }

        /// <summary>
        /// 检查 三角形 各边关系
        /// </summary>
        /// <param name="oPoint"></param>
        /// <param name="nPoint"></param>
        /// <param name="pPoint"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        private bool CheckClockwise(Point oPoint, Point nPoint, Point pPoint, double angle)
        {
            // Both values are rounded half away from zero before comparing. For example, a stored
            // DblAngle of 89.6 and a measured 90.2 both become 90, so the result is true.
            var alpha = (int)Math.Round(TalmeRen.Utilities.MathHelper.GetAngle(oPoint, nPoint, pPoint), MidpointRounding.AwayFromZero);
            if (alpha == Math.Round(angle, MidpointRounding.AwayFromZero))
                return true;
            else
                return false;
        }

        /// <summary>
        /// 重绘图像
        /// </summary>
        private void EndEdit()
        {
            (this.currentPolygonItem as IGeomtry).EndDrawing();
            (this.currentPolygonItem as IGeomtry).InitAngular();
            // 获取当前 图元的 所有边界
            var rect = (currentPolygonItem.SwElement as SWPolygon).GetBounds();
            // 平移到 0.0 起始点
            (this.currentPolygonItem as IGeomtry).TransformPoint(-rect.X, -rect.Y, 0);
            // Width and height come from the bounds taken before the shift, and the rotation is
            // cleared once the points have been moved.
            this.currentPolygonItem.SwElement.DblRotate = 0;
            this.currentPolygonItem.SwElement.DblWidth = rect.Width;
            this.currentPolygonItem.SwElement.DblHeight = rect.Height;
        }

        /// <summary>
        /// 角度 改变事件
        /// </summary>
        public void AngleChangedExecuted(object obj)
        {          
            try
            {
                //获取对应的文本框
                var box = obj as System.Windows.Controls.TextBox;
                //获取 控件的标记信息
                var guid = new Guid(box.Tag.ToString());
                // The text box's Tag must hold the point's Guid string and its Text a whole
                // number. A null box, a bad Guid or non-integer text such as "45.5" throws and
                // ends in the catch.
                var angle = int.Parse(box.Text.ToString());
                // 保存
                AllAngleDic[guid] = angle;
                // 检查别的点的角度信息
                CheckAllAngle();
            }
            catch (Exception )
            {
                // On failure the angle table is left unchanged and the sum check is not rerun. The
                // tip is set to non-empty, so applying stays blocked until a later valid edit.
                this.MessageTips = "角度值在0 - 360 之间";
            }
        }

        /// <summary>
        /// 当TextBox 获得焦点时
        /// </summary>
        /// <param name="obj"></param>
        public void AngleGotFocusExecuted(object obj)
        {
            //获取点 guid
            var guid = new Guid(obj.ToString());
            //让点被选中
            (this.currentPolygonItem).SelectAngularShape(guid, true);
        }

        /// <summary>
        /// 失去焦点事件
        /// </summary>
        /// <param name="obj"></param>
        public void AngleLostFocusExecuted(object obj)
        {
            //获取点 guid
            var guid = new Guid(obj.ToString());
            //让点取消 选中状态
            (this.currentPolygonItem).SelectAngularShape(guid, false);
        }

        /// <summary>
        /// 检查所有 角度信息
        /// </summary>
        private void CheckAllAngle()
        {
            // The interior angles of an n-gon sum to (n - 2) × 180. With 4 points the target is
            // 360: angles 90, 90, 90, 80 total 350 and the tip reports 10 short, while 90, 90,
            // 100, 90 report 10 over.
            var calTotalAngle = (AllAngleDic.Count - 2) * 180;
            //计算当前 总角度
            var totalAngle = 0;
            foreach (var v in AllAngleDic)
            {
                totalAngle = v.Value + totalAngle;
            }
            if (totalAngle < calTotalAngle)
            {
                MessageTips = "当前还差 " + (calTotalAngle - totalAngle).ToString() + " 度";
                return;
            }
            else if (totalAngle > calTotalAngle)
            {
                MessageTips = "当前超过 " + (totalAngle - calTotalAngle).ToString() + " 度";
                return;
            }
            // Only an exact match clears the tip, which is the condition ApplyAngleExecuted
            // checks.
            MessageTips = string.Empty;
        }


    }
}

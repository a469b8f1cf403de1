/*
 * Plain record with no change notification. The relation is identified by RelationID and tied to
 * its start and end nodes by Guid rather than by reference.
 */
using System;
using System.Windows;

namespace TalmeRen.Entity.Node
{
    /// <summary>
    /// 联系节点信息记录，用于动态刷新保存并重新加载联系节点
    /// </summary>
    public class SWRelationNodeUpdateInfo
    {
        public Guid RelationID
        {
            get;
            set;
        }

        public Guid StartNodeID
        {
            get;
            set;
        }
        public Guid EndNodeID
        {
            get;
            set;
        }
        /// <summary>
        /// The four points are stored as separate properties, so all four must be captured and
        /// restored together.
        /// </summary>
        public Point Point0
        {
            get;
            set;
        }
        public Point Point1
        {
            get;
            set;
        }
        public Point Point2
        {
            get;
            set;
        }
        public Point Point3
        {
            get;
            set;
        }
    }
}

/*
 * Base for tree nodes, holding node type, direction, level and visibility, each with change
 * notification. The level also decides the type: setting IntLevel derives SwNodeType, whose setter
 * is private, so the type can change only through the level. Each node gets a fresh Guid when
 * constructed.
 */
using TalmeRen.Enumerates;
using System;

namespace TalmeRen.Entity.Elements.NodeTree
{
    public class SWNodeBase : SWShadableElement
    {
        /// <summary>
        /// 节点类型
        /// </summary>
        private SWNodeType swNodeType;

        /// <summary>
        /// 节点方向
        /// </summary>
        private SWDirection swDirection;

        /// <summary> 
        /// 节点层级
        /// </summary>
        private int intLevel;

        /// <summary>
        /// 是否显示
        /// </summary>
        private bool isShow = true;

        public SWNodeBase()
        {
            ID = Guid.NewGuid();
        }

        /// <summary>
        /// 节点类型
        /// </summary>
        public SWNodeType SwNodeType
        {
            get { return swNodeType; }
            private set
            {
                swNodeType = value;
                RaisePropertyChanged("SwNodeType");
            }
        }

        /// <summary>
        /// 节点方向
        /// </summary>
        public SWDirection SwDirection
        {
            get { return swDirection; }
            set
            {
                swDirection = value;
                RaisePropertyChanged("SwDirection");
            }
        }

        /// <summary> 
        /// 节点层级
        /// </summary>
        public int IntLevel
        {
            get { return intLevel; }
            set
            {
                intLevel = value;
                RaisePropertyChanged("IntLevel");

                //根据节点类型给SwNodeType赋值
                if (intLevel == -1)
                {
                    SwNodeType = SWNodeType.Summary;
                }
                else if (intLevel == -2)
                {
                    SwNodeType = SWNodeType.Relation;
                }
                else if (intLevel == 0)
                {
                    SwNodeType = SWNodeType.MainNode;
                }
                else if (intLevel == 1)
                {
                    SwNodeType = SWNodeType.SubNode;
                }
                else
                {
                    SwNodeType = SWNodeType.Branch;
                }
            }
        }

        /// <summary>
        /// 是否显示
        /// </summary>
        public bool IsShow
        {
            get { return isShow; }
            set
            {
                isShow = value;
                RaisePropertyChanged("IsShow");
            }
        }
    }
}

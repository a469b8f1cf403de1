/*
 * Describes one changed element: its type, action, page and ID, with its attributes before and
 * after as strings.
 */
using TalmeRen.Enumerates;
using System;
namespace TalmeRen.History.Model
{
    public class ElementRecord
    {
        public SWElementType Type { get; set; }//类型
        public SWOperationAction Action { get; set; }//操作
        public int pageNum { get; set; }//页码
        public Guid ID { get; set; }//标识

        public string OldAttribute { get; set; }//属性
        public string NewAttribute { get; set; }//属性
    }
}

/*
 * Holds an arbitrary object's state before and after a change.
 */
namespace TalmeRen.History.Model
{
    public class ObjRecord
    {
        public object OldObj { get; set; }//属性
        public object NewObj { get; set; }//属性
    }
}

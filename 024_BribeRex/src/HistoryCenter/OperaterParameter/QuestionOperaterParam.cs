/*
 * A history record for question operations that sets its Action to Question, reports every record
 * as changed and adds no fields of its own.
 */
using TalmeRen.Entity.Elements;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    public class QuestionOperaterParam : OperaterParamBase
    {
        public QuestionOperaterParam()
            : base()
        {
            Action = SWOperationAction.Question;
        }

        public override bool CheckHasChanged()
        {
            return true;
        }
    }
}

/*
 * A page update record that always reports a change and relies on the base class's empty
 * conversion and parsing.
 */
using TalmeRen.Enumerates;
using System.Windows;
using TalmeRen.Utilities;
using TalmeRen.Entity.Table;
using TalmeRen.ExMessageBox;
using System.Runtime.Serialization.Json;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    public class PageUpdateOperaterParam : OperaterParamBase
    {

        public override bool CheckHasChanged()
        {
            return true;
        }
    }
}

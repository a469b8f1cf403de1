/*
 * Groups element changes into one undoable operation, starting from an empty list.
 */
using TalmeRen.Enumerates;
using System.Collections.Generic;

namespace TalmeRen.History.Model
{
    public class OperationRecord
    {
        public List<ElementRecord> OperationRecords { get; set; }
        public OperationRecord()
        {
            OperationRecords = new List<ElementRecord>();
        }
    }
}

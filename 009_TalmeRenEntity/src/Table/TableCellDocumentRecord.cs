/*
 * Plain record of one table cell's document before and after a change, located by row and column
 * index. It raises no change notifications.
 */
namespace TalmeRen.Entity.Table
{
    public class TableCellDocumentRecord
    {
        public int RowIndex
        {
            get;
            set;
        }

        public int ColumnIndex
        {
            get;
            set;
        }

        public string OldDocument
        {
            get;
            set;
        }

        public string NewDocument
        {
            get;
            set;
        }
    }
}

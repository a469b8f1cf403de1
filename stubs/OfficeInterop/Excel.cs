// Stand-in for Excel (Microsoft.Office.Interop.Excel), a host program reached over COM that is not present here:
// the types and members that 036 calls. Excel is not started: creating an Application throws the COMException
// of a COM class that is not registered (REGDB_E_CLASSNOTREG), as on a machine without Office.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport]
    [Guid("5A7C9E1B-2F46-4D83-B1E0-6C2F8D4B4001")]
    [CoClass(typeof(ApplicationClass))]
    public interface Application
    {
        bool Visible { get; set; }

        Workbooks Workbooks { get; }

        void Quit();
    }

    public class ApplicationClass
    {
        public ApplicationClass()
        {
            throw new COMException("Excel is not present on this machine.", unchecked((int)0x80040154));
        }
    }

    [ComImport]
    [Guid("5A7C9E1B-2F46-4D83-B1E0-6C2F8D4B4002")]
    public interface Workbooks
    {
        Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
            object Notify, object Converter, object AddToMru, object Local, object CorruptLoad);
    }

    [ComImport]
    [Guid("5A7C9E1B-2F46-4D83-B1E0-6C2F8D4B4003")]
    public interface Workbook
    {
        void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword,
            object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution,
            object AddToMru, object TextCodepage, object TextVisualLayout, object Local);

        void ExportAsFixedFormat(XlFixedFormatType Type, object Filename, object Quality, object IncludeDocProperties,
            object IgnorePrintAreas, object From, object To, object OpenAfterPublish, object FixedFormatExtClassPtr);

        void Close(object SaveChanges, object Filename, object RouteWorkbook);
    }

    public enum XlFixedFormatType
    {
        xlTypePDF
    }

    public enum XlSaveAsAccessMode
    {
        xlNoChange
    }
}

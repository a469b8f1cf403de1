// Stand-in for Word (Microsoft.Office.Interop.Word), a host program reached over COM that is not present here:
// the types and members that 036 calls. Word is not started: creating an Application throws the COMException
// of a COM class that is not registered (REGDB_E_CLASSNOTREG), as on a machine without Office.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    [ComImport]
    [Guid("0E4A3B6C-5D21-4C8E-A4F3-7B9D1E2A3001")]
    [CoClass(typeof(ApplicationClass))]
    public interface Application
    {
        bool Visible { get; set; }

        Documents Documents { get; }

        void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    public class ApplicationClass
    {
        public ApplicationClass()
        {
            throw new COMException("Word is not present on this machine.", unchecked((int)0x80040154));
        }
    }

    [ComImport]
    [Guid("0E4A3B6C-5D21-4C8E-A4F3-7B9D1E2A3002")]
    public interface Documents
    {
        Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible,
            ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform);
    }

    [ComImport]
    [Guid("0E4A3B6C-5D21-4C8E-A4F3-7B9D1E2A3003")]
    public interface Document
    {
        void SaveAs2(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts,
            ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding,
            ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks,
            ref object CompatibilityMode);

        void ExportAsFixedFormat(string OutputFileName, WdExportFormat ExportFormat, bool OpenAfterExport,
            WdExportOptimizeFor OptimizeFor, WdExportRange Range, int From, int To, WdExportItem Item,
            bool IncludeDocProps, bool KeepIRM, WdExportCreateBookmarks CreateBookmarks, bool DocStructureTags,
            bool BitmapMissingFonts, bool UseISO19005_1, ref object FixedFormatExtClassPtr);

        void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    public enum WdExportFormat
    {
        /// <summary>
        /// wdExportFormatPDF is 0 here, whereas the Word interop library gives it 17.
        /// </summary>
        wdExportFormatPDF
    }

    public enum WdExportOptimizeFor
    {
        wdExportOptimizeForPrint
    }

    public enum WdExportRange
    {
        wdExportAllDocument
    }

    public enum WdExportItem
    {
        wdExportDocumentContent
    }

    public enum WdExportCreateBookmarks
    {
        wdExportCreateNoBookmarks
    }
}

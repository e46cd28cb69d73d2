// Replacement for Office's interop assemblies (Microsoft.Office.Core and Microsoft.Office.Interop
// Word, Excel and PowerPoint): only the types and members that OfficeTool calls, written from its
// callers. The Guids are this replacement's own. stubs/ole32 serves each interface through a vtable
// in declaration order (after IUnknown's three methods; a property's get or set counts as one).
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoFalse,
        /// <summary>
        /// In this stub msoTrue is 1; Office defines it as -1.
        /// </summary>
        msoTrue
    }
}

namespace Microsoft.Office.Interop.Word
{
    public enum WdExportFormat
    {
        /// <summary>
        /// In this stub this value is 0; Word defines wdExportFormatPDF as 17.
        /// </summary>
        wdExportFormatPDF
    }

    public enum WdSaveOptions
    {
        wdDoNotSaveChanges
    }

    public enum WdOriginalFormat
    {
        wdOriginalDocumentFormat
    }

    [ComImport, Guid("A2F84B0E-456F-493A-8FBF-01AA2E478D44"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface _Application
    {
        Documents Documents { get; }
        void Quit();
    }

    [ComImport, Guid("E20BA377-54FD-455A-B707-0DB16C9BF066"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface Application : _Application
    {
    }

    [ComImport, Guid("73766B56-B101-48DD-9E9D-18998F98DB81"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface Documents
    {
        /// <summary>
        /// This stub takes only the file name, while Word's Documents.Open also takes a long list
        /// of optional arguments.
        /// </summary>
        _Document Open(string fileName);
    }

    [ComImport, Guid("650F8A9B-57A0-40C0-BF27-C00F0485D509"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface _Document
    {
        void ExportAsFixedFormat(string outputFileName, WdExportFormat exportFormat);
        void Close(WdSaveOptions saveChanges, WdOriginalFormat originalFormat, bool routeDocument);
    }
}

namespace Microsoft.Office.Interop.Excel
{
    public enum XlFixedFormatType
    {
        xlTypePDF
    }

    [ComImport, Guid("1F10DB69-49C6-499E-BC2F-3AA53CFCE39D"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface Application
    {
        bool ScreenUpdating { set; }
        bool Visible { set; }
        bool DisplayAlerts { set; }
        Workbooks Workbooks { get; }
        void Quit();
    }

    [ComImport, Guid("F54E089B-55FB-4EA7-8952-7ED83BD7D854"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface Workbooks
    {
        _Workbook Open(string fileName);
    }

    [ComImport, Guid("5239AA68-4DC8-4B21-8B55-1BF85ADA6907"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface _Workbook
    {
        void ExportAsFixedFormat(XlFixedFormatType type, string fileName);
        void Close(bool saveChanges, string fileName, bool routeWorkbook);
    }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    using Microsoft.Office.Core;

    public enum PpFixedFormatType
    {
        /// <summary>
        /// In this stub this value is 0; PowerPoint defines ppFixedFormatTypePDF as 2.
        /// </summary>
        ppFixedFormatTypePDF
    }

    public enum PpFixedFormatIntent
    {
        ppFixedFormatIntentScreen
    }

    public enum PpPrintHandoutOrder
    {
        ppPrintHandoutVerticalFirst
    }

    public enum PpPrintOutputType
    {
        ppPrintOutputSlides
    }

    public enum PpPrintRangeType
    {
        ppPrintAll
    }

    [ComImport, Guid("5234F7B7-B3B7-4E4D-81D8-9A913DD8C7E1"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface Application
    {
        Presentations Presentations { get; }
        void Quit();
    }

    [ComImport, Guid("41693743-2CAE-4109-B19C-77A8E9978656"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface Presentations
    {
        _Presentation Open(string fileName, MsoTriState readOnly, MsoTriState untitled, MsoTriState withWindow);
    }

    [ComImport, Guid("8C0E5E1A-3F6B-4B8E-9D2C-6A1F0B7E4D35"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface _Presentation
    {
        void ExportAsFixedFormat(string path, PpFixedFormatType fixedFormatType, PpFixedFormatIntent intent,
            MsoTriState frameSlides, PpPrintHandoutOrder handoutOrder, PpPrintOutputType outputType,
            MsoTriState printHiddenSlides, object printRange, PpPrintRangeType rangeType, string slideShowName,
            bool includeDocProperties, bool keepIRMSettings, bool docStructureTags, bool bitmapMissingFonts,
            bool useISO19005_1, object externalExporter);
        void Close();
    }
}

/*
 * A console tool that, depending on its first argument, checks whether Word, Excel or PowerPoint
 * is registered for COM, runs a test conversion of an embedded Word document to PDF, or converts a
 * given Office file to PDF. Main parses the arguments and dispatches to Detect, Verify or Convert,
 * each of which returns a Result that Exit prints and turns into the process exit code. Verify
 * writes the embedded document to the temp folder and passes it to Convert, so both commands share
 * one conversion path. Convert picks the Office program from the input file's extension, starts it
 * through COM, exports the file, closes it without saving and quits the program in a finally
 * block.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using Microsoft.Office.Core;
using Word = Microsoft.Office.Interop.Word;
using Excel = Microsoft.Office.Interop.Excel;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace OfficeTool
{
    class Program
    {
        /// <summary>
        /// The numeric values are the process exit codes, and PrintHelp lists the same numbers, so
        /// changing a value here changes what callers of the executable see.
        /// </summary>
        public enum Result
        {
            Ok = 0,
            Error_parameters = 1,
            Error_exception = 2,
            Error_notDetected = 3,
            Error_notSupported = 4
        }

        /// <summary>
        /// The numeric values are not used by this program; the names select the Office program.
        /// </summary>
        public enum Apps
        {
            Word = 0,
            Excel = 1,
            PowerPoint = 2
        }

        /// <summary>
        /// Exit ends the process, so every error branch stops at its Exit call and never falls
        /// through to the later command checks.
        /// </summary>
        private static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("wrong or missing parameters");
                PrintHelp();
                Exit(Result.Error_parameters);
            }

            // ---
            // detect
            // ---
            if (args[0].ToLower().Equals("detect"))
            {
                if (args.Length < 2)
                {
                    Console.WriteLine("wrong or missing parameters");
                    PrintHelp();
                    Exit(Result.Error_parameters);
                }
                // Word is only a starting value: an unrecognised name exits the process, so the
                // default is kept only when the argument is "word".
                var app = Apps.Word;
                if (args[1].ToLower().Equals("word"))
                    app = Apps.Word;
                else if (args[1].ToLower().Equals("excel"))
                    app = Apps.Excel;
                else if (args[1].ToLower().Equals("powerpoint"))
                    app = Apps.PowerPoint;
                else
                {
                    Console.WriteLine("unknown parameters");
                    PrintHelp();
                    Exit(Result.Error_parameters);
                }
                Exit(Detect(app));
                return;
            }

            // ---
            // verify
            // ---
            if (args[0].ToLower().Equals("verify"))
            {
                // Any further arguments are ignored, and only Word is tested, using the embedded
                // .doc resource.
                Exit(Verify(Apps.Word));
                return;
            }

            // ---
            // convert
            // ---
            if (args[0].ToLower().Equals("convert"))
            {
                // The second and third arguments are the input and output paths; any extra
                // arguments are ignored.
                if (args.Length < 3)
                {
                    Console.WriteLine("wrong parameters");
                    PrintHelp();
                    Exit(Result.Error_parameters);
                }
                Exit(Convert(args[1], args[2]));
                return;
            }

            Console.WriteLine("unknown parameters");
            PrintHelp();
            Exit(Result.Error_parameters);
        }

        /// <summary>
        /// Only checks that the ProgID is registered on this machine; the application is not
        /// started. GetTypeFromProgID returns null for an unregistered ProgID.
        /// </summary>
        public static Result Detect(Apps appToCheck)
        {

            var progid = "";
            if (appToCheck == Apps.Word)
                progid = "Word.Application";
            else if (appToCheck == Apps.Excel)
                progid = "Excel.Application";
            else if (appToCheck == Apps.PowerPoint)
                progid = "PowerPoint.Application";

            // progid stays empty only for an Apps value outside the three names, such as an
            // integer cast to Apps.
            if (progid.Length == 0)
                return Result.Error_notDetected;

            var type = Type.GetTypeFromProgID(progid);
            if (type == null)
                return Result.Error_notDetected;

            return Result.Ok;
        }

        public static Result Verify(Apps appToCheck)
        {
            var assembly = Assembly.GetExecutingAssembly();

            var resourceName = "";
            if (appToCheck == Apps.Word)
                resourceName = "OfficeTool.test.doc";
            else if (appToCheck == Apps.Excel)
                resourceName = "OfficeTool.test.xls";
            else if (appToCheck == Apps.PowerPoint)
                resourceName = "OfficeTool.test.ppt";

            // Strips the namespace prefix from the resource name, so "OfficeTool.test.doc" becomes
            // the file name "test.doc".
            var fileTemp = resourceName.Replace("OfficeTool.", "");

            var tempFilePath = "";
            var tempFilePathPDF = "";
            try
            {
                // extract embedded conversion file in a temp file
                using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    // Reads the whole resource in one call; the int cast assumes the resource is
                    // smaller than 2 GB.
                    byte[] result = reader.ReadBytes((int)stream.Length);
                    // GetTempPath ends with a directory separator, so plain concatenation gives a
                    // valid path in the temp folder.
                    tempFilePath = String.Format("{0}{1}", Path.GetTempPath(), fileTemp);
                    System.IO.File.WriteAllBytes(tempFilePath, result);
                }
                // Appending ".pdf" to the full name gives "test.doc.pdf", which passes Convert's
                // "pdf" suffix check. Any non-Ok result from Convert is reported as
                // Error_notSupported rather than as Convert's own code.
                tempFilePathPDF = String.Format("{0}{1}.pdf", Path.GetTempPath(), fileTemp);

                // do the conversion from tmp to tmp.pdf
                if (Convert(tempFilePath, tempFilePathPDF) != Result.Ok)
                    return Result.Error_notSupported;
            }
            catch (Exception ex)
            {
                Console.WriteLine("error: " + ex.Message);
                Console.WriteLine(ex.StackTrace);
                return Result.Error_exception;
            }

            return Result.Ok;
        }

        /// <summary>
        /// The output path only has to end in "pdf", checked without regard to case and without
        /// requiring a dot. An input extension outside the six listed returns Error_parameters.
        /// </summary>
        public static Result Convert(string fileInPath, string filePDFPath)
        {
            if (fileInPath.Length == 0)
                return Result.Error_parameters;

            if (filePDFPath.Length == 0 || !filePDFPath.ToLower().EndsWith("pdf"))
                return Result.Error_parameters;

            try
            {
                if (fileInPath.ToLower().EndsWith(".doc") || fileInPath.ToLower().EndsWith(".docx"))
                {
                    Type wordType = Type.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046"));
                    // Creating an instance of the COM type starts a new Office process, which is
                    // cast to the interop interface.
                    Word.Application application = (Word.Application)Activator.CreateInstance(wordType);
                    try
                    {
                        Word._Document document = application.Documents.Open(fileInPath);
                        document.ExportAsFixedFormat(filePDFPath, Word.WdExportFormat.wdExportFormatPDF);
                        // Closing without saving leaves the source document unchanged. The cast to
                        // _Application in the finally block selects the Quit method rather than
                        // the Quit event of the same name.
                        document.Close(Word.WdSaveOptions.wdDoNotSaveChanges, Word.WdOriginalFormat.wdOriginalDocumentFormat, false);
                    }
                    finally
                    {
                        ((Word._Application)application).Quit();
                    }
                }

                else if (fileInPath.ToLower().EndsWith(".xls") || fileInPath.ToLower().EndsWith(".xlsx"))
                {
                    Type excelType = Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046"));
                    Excel.Application application = (Excel.Application)Activator.CreateInstance(excelType);
                    try
                    {
                        // Turning off screen updating, visibility and alerts stops Excel from
                        // showing dialogs that would block an unattended export.
                        application.ScreenUpdating = false;
                        application.Visible = false;
                        application.DisplayAlerts = false;
                        Excel._Workbook workbook = application.Workbooks.Open(fileInPath);
                        workbook.ExportAsFixedFormat(Excel.XlFixedFormatType.xlTypePDF, filePDFPath);
                        // Passing false for SaveChanges discards any changes, so the workbook file
                        // is left as it was.
                        workbook.Close(false, "", false);
                    }
                    finally
                    {
                        application.Quit();
                    }
                }

                else if (fileInPath.ToLower().EndsWith(".ppt") || fileInPath.ToLower().EndsWith(".pptx"))
                {
                    Type powerType = Type.GetTypeFromCLSID(new Guid("91493441-5A91-11CF-8700-00AA0060263B"));
                    PowerPoint.Application application = (PowerPoint.Application)Activator.CreateInstance(powerType);
                    try
                    {
                        // Opens the presentation read-only, untitled and without a window.
                        PowerPoint._Presentation presentation = application.Presentations.Open(fileInPath, MsoTriState.msoTrue, MsoTriState.msoTrue, MsoTriState.msoFalse);
                        // Exports every slide for screen quality, with no frames or hidden slides,
                        // no document properties, IRM settings kept, structure tags on, missing
                        // fonts as bitmaps, and no PDF/A.
                        presentation.ExportAsFixedFormat(filePDFPath, PowerPoint.PpFixedFormatType.ppFixedFormatTypePDF, PowerPoint.PpFixedFormatIntent.ppFixedFormatIntentScreen, MsoTriState.msoFalse, PowerPoint.PpPrintHandoutOrder.ppPrintHandoutVerticalFirst, PowerPoint.PpPrintOutputType.ppPrintOutputSlides, MsoTriState.msoFalse, null, PowerPoint.PpPrintRangeType.ppPrintAll, string.Empty, false, true, true, true, false, Type.Missing);
                        presentation.Close();
                    }
                    finally
                    {
                        application.Quit();
                    }
                }

                else
                {
                    return Result.Error_parameters;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("error: " + ex.Message);
                Console.WriteLine(ex.StackTrace);
                return Result.Error_exception;
            }
            finally
            {
                // Runs on every outcome, including the unsupported-extension return, forcing a
                // collection so that unreferenced COM wrappers for the Office objects can be
                // released.
                GC.Collect();
            }

            return Result.Ok;
        }
        
        public static void PrintHelp()
        {
            // Reads the file version from the executable's own version resource.
            var ver = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            Console.WriteLine("\nOfficeTool ver. " + ver);
            Console.WriteLine("\nUsage:");
            Console.WriteLine("- officetool.exe detect (word | excel | powerpoint)");
            Console.WriteLine("- officetool.exe verify");
            Console.WriteLine("- officetool.exe convert <fullpath in.doc> <fullpath out.pdf>");
            Console.WriteLine("\nReturn:");
            Console.WriteLine("0: Ok");
            Console.WriteLine("1: Error for parameters (missing, wrong, unknown)");
            Console.WriteLine("2: Exception, general error");
            Console.WriteLine("3: Application not detected");
            Console.WriteLine("4: Conversion not supported");
        }

        /// <summary>
        /// Prints the result name, then ends the process with the enum's numeric value as the exit
        /// code; this method does not return.
        /// </summary>
        public static void Exit(Result ret)
        {
            Console.WriteLine("return --> " + ret.ToString());
            Environment.Exit((int)ret);
        }
    }
}

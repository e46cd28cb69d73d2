/*
 * These tests drive OfficeTool's Program through its static Convert and Verify methods, and
 * through its command line in a separate mono process. Every case works with files in the system
 * temp folder. Before converting, each test deletes the PDF it expects, so an assertion cannot
 * pass on output left from an earlier run.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace OfficeTool.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// A single-page OpenDocument presentation with one text frame, written as the content of
        /// the .ppt case.
        /// </summary>
        private const string Slide = "<office:document xmlns:office=\"urn:oasis:names:tc:opendocument:xmlns:office:1.0\""
            + " xmlns:draw=\"urn:oasis:names:tc:opendocument:xmlns:drawing:1.0\" xmlns:text=\"urn:oasis:names:tc:opendocument:xmlns:text:1.0\""
            + " xmlns:svg=\"urn:oasis:names:tc:opendocument:xmlns:svg-compatible:1.0\" office:mimetype=\"application/vnd.oasis.opendocument.presentation\">"
            + "<office:body><office:presentation><draw:page><draw:frame svg:width=\"20cm\" svg:height=\"4cm\"><draw:text-box>"
            + "<text:p>Slide text</text:p></draw:text-box></draw:frame></draw:page></office:presentation></office:body></office:document>";

        private static string Temp(string name)
        {
            // Adds the OfficeTool.Tests. prefix inside the temp folder, so in.doc becomes
            // OfficeTool.Tests.in.doc and its output OfficeTool.Tests.in.doc.pdf.
            return Path.Combine(Path.GetTempPath(), "OfficeTool.Tests." + name);
        }

        [Theory]
        [InlineData("in.doc", "{\\rtf1 Word text\\par}")]
        [InlineData("in.xls", "Name,Value\nExcel,42\n")]
        [InlineData("in.ppt", Slide)]
        public void ConvertWritesPdfForEachOfficeProgram(string name, string content)
        {
            File.WriteAllText(Temp(name), content);
            File.Delete(Temp(name + ".pdf"));

            Assert.Equal(Program.Result.Ok, Program.Convert(Temp(name), Temp(name + ".pdf")));
            // Only the PDF header is checked, not what the pages contain.
            Assert.StartsWith("%PDF", File.ReadAllText(Temp(name + ".pdf")));
        }

        [Theory]
        [InlineData("in.doc", "out.txt", (int)Program.Result.Error_parameters)]
        [InlineData("", "out.pdf", (int)Program.Result.Error_parameters)]
        [InlineData("in.txt", "out.pdf", (int)Program.Result.Error_parameters)]
        [InlineData("missing.doc", "out.pdf", (int)Program.Result.Error_exception)]
        public void ConvertRejectsWrongInput(string input, string output, int expected)
        {
            // An empty input is passed as is rather than through Temp, which would make it a
            // temp-folder path. The cases expect a parameter error for a non-PDF output, an empty
            // input or a .txt input, and an exception result for a .doc that is not there.
            Assert.Equal((Program.Result)expected, Program.Convert(input.Length == 0 ? "" : Temp(input), Temp(output)));
        }

        [Fact]
        public void VerifyConvertsTheBuiltInSample()
        {
            // Verify is expected to write test.doc.pdf directly in the temp folder, without the
            // Temp prefix.
            var pdf = Path.Combine(Path.GetTempPath(), "test.doc.pdf");
            File.Delete(pdf);

            Assert.Equal(Program.Result.Ok, Program.Verify(Program.Apps.Word));
            Assert.True(File.Exists(pdf));
        }

        [Theory]
        [InlineData("")]
        [InlineData("detect")]
        [InlineData("detect foo")]
        [InlineData("convert a")]
        [InlineData("unknown")]
        public void CommandLineWithWrongArgumentsPrintsUsageAndExitsWithOne(string arguments)
        {
            // The arguments are appended unquoted, so "detect foo" reaches the program as two
            // arguments.
            var start = new ProcessStartInfo("mono", "\"" + typeof(Program).Assembly.Location + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (var process = Process.Start(start))
            {
                // Output is read to the end before WaitForExit, so a full redirected pipe cannot
                // stall the child process.
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();

                Assert.Contains("Usage:", output);
                Assert.Equal(1, process.ExitCode);
            }
        }
    }
}

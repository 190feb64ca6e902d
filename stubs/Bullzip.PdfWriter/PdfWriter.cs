// Stand-in for Bullzip.PdfWriter, the API of a virtual PDF printer driver, together with the
// application that prints the file. Only the members that PdfMaker calls are here. Printing opens
// the document as Word does (data-bound content controls show their custom XML node's text) and
// renders it with LibreOffice headless; the PDF lands where the printer's settings file says.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace Bullzip.PdfWriter
{
    public enum PdfSettingsFileType { Settings }

    public class PdfSettings
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public string PrinterName { get; set; }

        public string GetSettingsFilePath(PdfSettingsFileType fileType)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "PDF Writer", PrinterName, fileType.ToString().ToLowerInvariant() + ".ini");
        }

        public void LoadSettings(string path)
        {
            foreach (var line in File.ReadAllLines(PdfUtil.LocalPath(path)))
            {
                int equals = line.IndexOf('=');
                if (equals > 0)
                    values[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
            }
        }

        public void SetValue(string key, string value)
        {
            values[key] = value;
        }

        internal string GetValue(string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : null;
        }

        public void WriteSettings(string path)
        {
            path = PdfUtil.LocalPath(path);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, new[] { "[PDF Printer]" }.Concat(values.Select(v => v.Key + "=" + v.Value)));
        }
    }

    public static class PdfUtil
    {
        /// <summary>
        /// Prints the file as a job titled "Microsoft Word - " plus its name, to the output that
        /// the settings file of the printer names; it returns once the PDF is written.
        /// </summary>
        public static void PrintFile(string fileName, string printerName)
        {
            fileName = LocalPath(fileName);
            var settings = new PdfSettings { PrinterName = printerName };
            settings.LoadSettings(settings.GetSettingsFilePath(PdfSettingsFileType.Settings));
            string jobTitle = "Microsoft Word - " + Path.GetFileName(fileName);
            string output = LocalPath(settings.GetValue("Output").Replace("<docname>", jobTitle));

            string spool = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(spool);
            try
            {
                string job = Path.Combine(spool, "job.docx");
                File.Copy(fileName, job);
                BindContentControls(job);
                var startInfo = new ProcessStartInfo("soffice",
                    "\"-env:UserInstallation=file://" + spool + "/profile\" --headless --convert-to pdf --outdir \"" + spool + "\" \"" + job + "\"")
                    { UseShellExecute = false };
                using (var office = Process.Start(startInfo))
                    office.WaitForExit();
                string pdf = Path.Combine(spool, "job.pdf");
                if (!File.Exists(pdf))
                    throw new IOException("The printer could not print " + fileName);
                File.Delete(output);
                File.Move(pdf, output);
            }
            finally
            {
                Directory.Delete(spool, true);
            }
        }

        public static bool WaitForFile(string fileName, int milliseconds)
        {
            fileName = LocalPath(fileName);
            var deadline = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (!File.Exists(fileName) && DateTime.UtcNow < deadline)
                Thread.Sleep(50);
            return File.Exists(fileName);
        }

        internal static string LocalPath(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Fills each data-bound content control with the text of the node that its XPath finds in
        /// the first custom XML part that has one, as Word does when it opens the document.
        /// </summary>
        private static void BindContentControls(string docx)
        {
            using (var document = WordprocessingDocument.Open(docx, true))
            {
                var main = document.MainDocumentPart;
                var parts = main.CustomXmlParts.Select(part =>
                {
                    var xml = new XmlDocument();
                    using (var stream = part.GetStream())
                        xml.Load(stream);
                    return xml;
                }).ToList();
                foreach (var binding in main.Document.Descendants<DataBinding>().ToList())
                {
                    var node = parts.Select(xml => xml.SelectSingleNode(binding.XPath.Value)).FirstOrDefault(n => n != null);
                    var content = binding.Parent.Parent.ChildElements.FirstOrDefault(e => e.LocalName == "sdtContent");
                    if (node == null || content == null)
                        continue;
                    var texts = content.Descendants<Text>().ToList();
                    texts.Skip(1).ToList().ForEach(text => text.Remove());
                    texts[0].Text = node.InnerText;
                    texts[0].Space = DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve;
                }
                main.Document.Save();
            }
        }
    }
}

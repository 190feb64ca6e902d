/*
 * Holds the addresses and paths of the running page and service, and helpers that read their
 * results: the template's leaf fields, a docx's custom XML, a PDF's text and the service's
 * leftover temp files. Browser keeps one page's HTML and its cookies; each Press posts the form
 * held in that HTML and then replaces it with the reply, so presses on one Browser build on each
 * other. Parallel test runs are turned off because every test shares one server, its files and its
 * temp folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml;
using DocumentFormat.OpenXml.Packaging;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DocxGenerator.Tests
{
    /// <summary>The stack that "run.sh start" runs, and what the tests read out of its replies.</summary>
    static class Stack
    {
        public const string PageUrl = "http://127.0.0.1:8081/DynamicReportGenerator.aspx";
        public const string ServiceUrl = "http://127.0.0.1:8082/DocWCFService.svc";
        /// <summary>
        /// Five levels above the test assembly's folder; for an output folder like
        /// tests/DocxGenerator.Tests/bin/Debug/&lt;framework&gt;/ that is the folder holding
        /// DocxGenerator.PL.Web and DocxGenerator.SL.WCF.
        /// </summary>
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
        public static readonly string ServiceTemp = Path.Combine(Root, "DocxGenerator.SL.WCF/temp");

        /// <summary>The fields and cells of the page's template.xml, in document order.</summary>
        public static List<XmlElement> TemplateBoxes()
        {
            var template = new XmlDocument();
            template.Load(Path.Combine(Root, "DocxGenerator.PL.Web/App_Data/template.xml"));
            // Selects elements with an alias and no child elements, so grouping elements such as
            // row in ServiceTests are left out even though they carry an alias.
            return template.SelectNodes("//*[@alias][not(*)]").Cast<XmlElement>().ToList();
        }

        public static List<string> CustomXmlParts(byte[] docx)
        {
            using (var document = WordprocessingDocument.Open(new MemoryStream(docx), false))
                return document.MainDocumentPart.CustomXmlParts
                    .Select(part => new StreamReader(part.GetStream()).ReadToEnd()).ToList();
        }

        /// <summary>The text of the fields and cells in the docx's one custom XML part.</summary>
        public static List<string> DocxValues(byte[] docx)
        {
            var xml = new XmlDocument();
            // Single throws when the docx has no custom XML part or more than one.
            xml.LoadXml(CustomXmlParts(docx).Single());
            return xml.SelectNodes("//*[@alias][not(*)]").Cast<XmlNode>().Select(n => n.InnerText).ToList();
        }

        public static string PdfText(byte[] pdf)
        {
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, pdf);
            var pdftotext = Process.Start(new ProcessStartInfo("pdftotext", "\"" + file + "\" -")
                { UseShellExecute = false, RedirectStandardOutput = true });
            // Standard output is read to its end before WaitForExit, so a long text cannot fill
            // the pipe and leave both processes waiting.
            string text = pdftotext.StandardOutput.ReadToEnd();
            pdftotext.WaitForExit();
            File.Delete(file);
            return text;
        }

        public static string[] TempFiles()
        {
            // Only .gitkeep is ignored; any other file the service leaves behind makes the array
            // non-empty.
            return Directory.GetFiles(ServiceTemp).Where(f => Path.GetFileName(f) != ".gitkeep").ToArray();
        }
    }

    /// <summary>Posts the page's form as a browser does: hidden fields, every textarea without the
    /// first newline that the browser drops, and the pressed button.</summary>
    class Browser
    {
        private readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
        /// <summary>
        /// Matches only hidden inputs written with type, name, id and value in that order; a hidden
        /// field laid out another way is not posted.
        /// </summary>
        private static readonly Regex Hidden = new Regex("<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\"");
        /// <summary>
        /// Singleline lets the lazy body span line breaks and stop at the first closing textarea
        /// tag.
        /// </summary>
        private static readonly Regex TextArea = new Regex("<textarea[^>]* name=\"([^\"]+)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline);

        public string Page { get; private set; }

        public Browser()
        {
            http.DefaultRequestHeaders.UserAgent.ParseAdd("Mozilla/5.0 (X11; Linux x86_64) Chrome/120.0 Safari/537.36");
        }

        public async Task Open()
        {
            Page = await http.GetStringAsync(Stack.PageUrl);
        }

        public List<string> Boxes
        {
            get { return TextArea.Matches(Page).Cast<Match>().Select(m => Text(m.Groups[2].Value)).ToList(); }
        }

        public string Message
        {
            // An absent label gives an empty string, since a failed match's group value is empty.
            get { return WebUtility.HtmlDecode(Regex.Match(Page, "id=\"lblMessage\"[^>]*>(.*?)</span>", RegexOptions.Singleline).Groups[1].Value); }
        }

        public bool ClearShown
        {
            get { return Page.Contains("name=\"btnClear\""); }
        }

        /// <summary>Presses a button with the boxes as they are, or holding the values given.</summary>
        public async Task<HttpResponseMessage> Press(string button, IList<string> values = null)
        {
            var boxes = TextArea.Matches(Page).Cast<Match>().ToList();
            // Hidden values are decoded because FormUrlEncodedContent encodes them again; boxes
            // take values by position, so values needs at least one entry per textarea, and the
            // button is posted with its own name as its value.
            var form = Hidden.Matches(Page).Cast<Match>()
                .Select(m => new KeyValuePair<string, string>(m.Groups[1].Value, WebUtility.HtmlDecode(m.Groups[2].Value)))
                .Concat(boxes.Select((m, i) => new KeyValuePair<string, string>(m.Groups[1].Value, values != null ? values[i] : Text(m.Groups[2].Value))))
                .Concat(new[] { new KeyValuePair<string, string>(button, button) });
            var response = await http.PostAsync(Stack.PageUrl, new FormUrlEncodedContent(form));
            response.EnsureSuccessStatusCode();
            // A reply with Content-Disposition is a file, so Page keeps the last form and the next
            // press posts it again.
            if (response.Content.Headers.ContentDisposition == null)
                Page = await response.Content.ReadAsStringAsync();
            return response;
        }

        public async Task<byte[]> Download(string relativeUrl)
        {
            return await http.GetByteArrayAsync(new Uri(new Uri(Stack.PageUrl), relativeUrl));
        }

        private static string Text(string html)
        {
            string text = WebUtility.HtmlDecode(html);
            // Drops one leading line break, which the page writes after the textarea tag and a
            // browser discards; a value starting with two line breaks keeps the second.
            return text.StartsWith("\r\n") ? text.Substring(2) : text.StartsWith("\n") ? text.Substring(1) : text;
        }
    }
}

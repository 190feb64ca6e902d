/*
 * Drives the report page through Browser, which posts its form over HTTP, and checks what each
 * button does to the text boxes, the message label, the Clear button and the files sent back. Each
 * test opens its own Browser, so cookies and form state are not shared between tests. Stack gives
 * the template's expected labels and values and reads the docx and PDF replies.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace DocxGenerator.Tests
{
    public class PageTests
    {
        // Values of my own, with a line break and an ampersand, for the boxes in template order.
        private static readonly string[] Mine =
            { "Annual review & plan", "Anna Bianchi", "Line one\r\nLine two", "Kiwi", "7", "Mango", "12" };
        // The same as read back from the docx's XML, whose parser turns each line break into "\n".
        private static readonly string[] MineInXml = Mine.Select(value => value.Replace("\r\n", "\n")).ToArray();

        [Fact]
        public async Task FirstRequestShowsOneLabelledBoxPerFieldAndCell()
        {
            var browser = new Browser();
            await browser.Open();

            // Each label is a span holding the alias, a colon and a line break, directly followed
            // by its textarea; the captured aliases must match the template's leaf aliases in the
            // same order.
            var labels = Regex.Matches(browser.Page, @"<span>([^<]*):<br\s*/></span><textarea").Cast<Match>().Select(m => m.Groups[1].Value);
            Assert.Equal(Stack.TemplateBoxes().Select(box => box.GetAttribute("alias")), labels);
            Assert.All(browser.Boxes, box => Assert.Equal("", box));
        }

        [Fact]
        public async Task AutoPopulateFillsTheTemplateValuesAndClearDataEmptiesThem()
        {
            var browser = new Browser();
            await browser.Open();

            // Mine is posted in the boxes with this press, yet afterwards the boxes must hold the
            // template's own texts.
            await browser.Press("AutoPopulateButton", Mine);
            Assert.Equal(Stack.TemplateBoxes().Select(box => box.InnerText), browser.Boxes);
            await browser.Press("btnClearData");
            Assert.All(browser.Boxes, box => Assert.Equal("", box));
        }

        [Fact]
        public async Task SavedAndSentDocxHoldTheBoxesValuesAcrossPostbacks()
        {
            var browser = new Browser();
            await browser.Open();

            await browser.Press("btnSaveDocxOnServer", Mine);
            // Equality with Mine, including the line break inside the third value, shows the
            // postback hands the boxes back unchanged.
            Assert.Equal(Mine, browser.Boxes);
            Assert.StartsWith("The file was saved on the server.", browser.Message);
            Assert.True(browser.ClearShown);
            // The link is rep_, eight digits, nine digits and a GUID; if no such link is on the
            // page, link is empty and the download check fails.
            string link = Regex.Match(browser.Page, @"href='(Reports/rep_\d{8}_\d{9}_[0-9a-f-]{36}\.docx)'").Groups[1].Value;
            Assert.Equal(MineInXml, Stack.DocxValues(await browser.Download(link)));

            // Pressed with no values, so the boxes post what the page shows; they must survive the
            // clearing of the message.
            await browser.Press("btnClear");
            Assert.Equal("", browser.Message);
            Assert.False(browser.ClearShown);
            Assert.Equal(Mine, browser.Boxes);

            // This reply is a file, so Press leaves Page as it was.
            var sent = await browser.Press("btnSendDocxToClient");
            Assert.Equal("Document.docx", sent.Content.Headers.ContentDisposition.FileName);
            Assert.Equal(MineInXml, Stack.DocxValues(await sent.Content.ReadAsByteArrayAsync()));
        }

        [Fact]
        public async Task SavedAndSentPdfShowTheBoxesValues()
        {
            var browser = new Browser();
            await browser.Open();

            await browser.Press("btnSavePdfOnServer", Mine);
            Assert.StartsWith("File saved on server.", browser.Message);
            string link = Regex.Match(browser.Page, @"href='(Reports/rep_\d{8}_\d{9}_[0-9a-f-]{36}\.pdf)'").Groups[1].Value;
            string saved = Stack.PdfText(await browser.Download(link));
            Assert.Contains("Annual review & plan", saved);
            Assert.Contains("Kiwi", saved);
            // Widget, which Mine does not hold, must not show in the PDF.
            Assert.DoesNotContain("Widget", saved);

            var sent = await browser.Press("btnSendPdfToClient");
            Assert.Equal("Document.pdf", sent.Content.Headers.ContentDisposition.FileName);
            string text = Stack.PdfText(await sent.Content.ReadAsByteArrayAsync());
            Assert.Contains("Anna Bianchi", text);
            Assert.Contains("Mango", text);
        }

        [Fact]
        public async Task FailedServiceCallShowsTheErrorUntilClear()
        {
            var browser = new Browser();
            await browser.Open();
            string template = Path.Combine(Stack.Root, "DocxGenerator.SL.WCF/App_Data/template.docx");
            // Moving the service's template away makes the service call fail; the finally block
            // puts it back even when Press throws, so later tests still find it.
            File.Move(template, template + ".away");
            try
            {
                await browser.Press("btnSendDocxToClient", Mine);
            }
            finally
            {
                File.Move(template + ".away", template);
            }

            // The assertions run after the restore, so a failing one cannot leave the template
            // moved.
            Assert.StartsWith("Error!", browser.Message);
            Assert.Contains("WCF Error!", browser.Message);
            Assert.True(browser.ClearShown);
            // The values posted with the failed call must stay in the boxes.
            Assert.Equal(Mine, browser.Boxes);
            await browser.Press("btnClear");
            Assert.Equal("", browser.Message);
            Assert.False(browser.ClearShown);
        }
    }
}

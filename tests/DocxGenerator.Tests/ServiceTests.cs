/*
 * Calls the document service directly over SOAP with an XML document of seven leaf values and
 * checks the docx and PDF it returns, and that its temp folder is empty afterwards.
 */
using System.ServiceModel;
using DocxGenerator.PL.Web.SvcDynamicDocxGenerator;
using Xunit;

namespace DocxGenerator.Tests
{
    public class ServiceTests
    {
        private const string Mine = "<?xml version=\"1.0\" encoding=\"utf-8\"?><documentData><title alias=\"Title\">Zebra crossing</title>"
            + "<author alias=\"Author\">Luca Verdi</author><summary alias=\"Summary\">All quiet.</summary><items alias=\"Items\">"
            + "<row alias=\"Row 1\"><product alias=\"Product\">Kiwi</product><quantity alias=\"Quantity\">3</quantity></row>"
            + "<row alias=\"Row 2\"><product alias=\"Product\">Plum</product><quantity alias=\"Quantity\">9</quantity></row></items></documentData>";

        private static DynamicDocxGeneratorServiceClient Client()
        {
            // 1 << 26 is 67,108,864 bytes; the message size and array length limits are both
            // raised because the reply carries the whole file as one byte array.
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = 1 << 26 };
            binding.ReaderQuotas.MaxArrayLength = 1 << 26;
            return new DynamicDocxGeneratorServiceClient(binding, new EndpointAddress(Stack.ServiceUrl));
        }

        [Fact]
        public void DocxHoldsTheSentXmlAsItsOnlyCustomPart()
        {
            byte[] docx = Client().GenerateDynamicDocx(Mine);

            // The docx must hold exactly one custom XML part whose text equals the sent string
            // character for character.
            Assert.Equal(new[] { Mine }, Stack.CustomXmlParts(docx));
            Assert.Empty(Stack.TempFiles());
        }

        [Fact]
        public void PdfShowsTheSentValuesInTheBoundFields()
        {
            string text = Stack.PdfText(Client().GenerateDynamicPdf(Mine));

            foreach (var value in new[] { "Zebra crossing", "Luca Verdi", "All quiet.", "Kiwi", "3", "Plum", "9" })
                Assert.Contains(value, text);
            // None of these four strings may appear in the PDF's text.
            foreach (var templateValue in new[] { "Quarterly report", "Mario Rossi", "Widget", "Gadget" })
                Assert.DoesNotContain(templateValue, text);
            Assert.Empty(Stack.TempFiles());
        }
    }
}

/*
 * Fills a Word template with caller-supplied XML and returns the result as .docx or PDF bytes.
 * Each operation copies App_Data/template.docx to a GUID-named file in the temp folder, replaces
 * its custom XML parts with the given string, then reads or prints that copy and deletes it. Paths
 * are mapped through HttpContext.Current, so ASP.NET compatibility must be enabled.
 */
using System;
using System.ServiceModel.Activation;
using System.Web;
using DocumentFormat.OpenXml.Packaging;

using System.IO;
using System.ServiceModel;

namespace DocxGenerator.SL.WCF
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class DynamicDocxGeneratorService : IDynamicDocxGeneratorService
    {
        public byte[] GenerateDynamicDocx(string customXML)
        {
            try
            {
                var context = HttpContext.Current;
                var server = context.Server;
                var tempDir = server.MapPath("temp");
                // A fresh GUID name keeps concurrent requests from sharing one copy, since
                // File.Copy without overwrite fails when the target already exists.
                var tempDocxFile = Guid.NewGuid() + ".docx";
                string tempDocxFileToModify = tempDir + "\\" + tempDocxFile;
                File.Copy(server.MapPath("App_Data/template.docx"), tempDocxFileToModify);
                replaceCustomXML(tempDocxFileToModify, customXML);
                byte[] tempDocx = File.ReadAllBytes(tempDocxFileToModify);
                File.Delete(tempDocxFileToModify);
                return tempDocx;
            }
            catch(Exception ex)
            {
                throw new FaultException("WCF Error!\r\n" + ex.Message);
            }
        }
        
        public byte[] GenerateDynamicPdf(string customXML)
        {
            try
            {
                var context = HttpContext.Current;
                var server = context.Server;
                var tempDir = server.MapPath("temp");
                var tempDocxFile = Guid.NewGuid() + ".docx";
                string tempDocxFileToModify = tempDir + "\\" + tempDocxFile;
                File.Copy(server.MapPath("App_Data/template.docx"), tempDocxFileToModify);
                replaceCustomXML(tempDocxFileToModify, customXML);
                // Only the bare file name is passed; PdfMaker rebuilds the temp path and deletes
                // the .docx itself, so the delete below finds no file, which File.Delete ignores.
                var tempPdf = PdfMaker.PrintToPdf(server.MapPath("."), tempDocxFile);
                File.Delete(tempDocxFileToModify);
                return tempPdf;
            }
            catch (Exception ex)
            {
                throw new FaultException("Errore WCF!\r\n" + ex.Message);
            }  
        }

        private void replaceCustomXML(string docxTemplate, string customXML)
        {
            try
            {
                using (WordprocessingDocument wDoc = WordprocessingDocument.Open(docxTemplate, true))
                {
                    MainDocumentPart mainDoc = wDoc.MainDocumentPart;
                    // Removing every existing custom XML part first leaves the document with
                    // exactly one, holding the supplied string.
                    mainDoc.DeleteParts(mainDoc.CustomXmlParts);
                    CustomXmlPart docXmlCustomPart = mainDoc.AddCustomXmlPart(CustomXmlPartType.CustomXml);
                    // Disposing the writer flushes the text into the part before the package is
                    // disposed and saved.
                    using (StreamWriter streamWriter = new StreamWriter(docXmlCustomPart.GetStream()))
                    {
                        streamWriter.Write(customXML);
                    }
                }
            }
            catch (Exception ex)
            {
                // A fault from here is caught by the calling operation and wrapped again, so its
                // message carries both prefixes.
                throw new FaultException("WCF error!\r\n" + ex.Message);
            }
        }
    }
}

/*
 * Drives a PDF printer to turn .docx files into PDFs. Each method loads printer settings from
 * App_Data/printerSettings.ini and writes them to the configured printer's settings file before
 * sending anything to print, so the job picks them up. PrintToPdf also points the output at the
 * temp folder, polls until the expected PDF appears, and returns its bytes after deleting both
 * files.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.ServiceModel;
using Bullzip.PdfWriter;

namespace DocxGenerator.SL.WCF
{
    public class PdfMaker
    {
        internal static void PrintBatchPdf(string appFolder)
        {
            try
            {
                var folder = new DirectoryInfo(@"C:\Progetti\DocxReportGenerator");
                var infos = folder.GetFiles("*.docx");
                // Sorting by full path makes the files print in a fixed alphabetical order.
                var docxFiles =
                    from docxFile in infos orderby docxFile.FullName select docxFile.FullName;
                var fileList = new List<string>();
                fileList.AddRange(docxFiles);
                var printerSettings = new PdfSettings();
                printerSettings.PrinterName = ConfigurationManager.AppSettings["PdfPrinter"];
                string settingsFilePath = printerSettings.GetSettingsFilePath(PdfSettingsFileType.Settings);
                printerSettings.LoadSettings(appFolder + "\\App_Data\\printerSettings.ini");
                // No Output value is set here, so where the PDFs land comes from the ini file
                // alone.
                printerSettings.WriteSettings(settingsFilePath);
                foreach (var file in fileList)
                {
                    PdfUtil.PrintFile(file, printerSettings.PrinterName);
                }
            }
            catch (Exception ex)
            {
                throw new FaultException("WCF error!\r\n" + ex.Message);
            }
        }

        internal static byte[] PrintToPdf(string appFolder, string tempDocxFileName)
        {
            try
            {
                string tempDir = appFolder + "\\temp";
                string tempDocx = tempDir + "\\" + tempDocxFileName;
                
                var printerSettings = new PdfSettings();
                printerSettings.PrinterName = ConfigurationManager.AppSettings["PdfPrinter"];
                string settingsFilePath = printerSettings.GetSettingsFilePath(PdfSettingsFileType.Settings);
                printerSettings.LoadSettings(appFolder + "\\App_Data\\printerSettings.ini");
                // The <docname> macro is filled in by the printer from the job's document name,
                // putting the PDF in the same temp folder as the .docx.
                printerSettings.SetValue("Output", tempDir + @"\<docname>.pdf");
                printerSettings.WriteSettings(settingsFilePath);
                PdfUtil.PrintFile(tempDocx, printerSettings.PrinterName);
                // The expected name keeps the full temp name with its extension, for example
                // abc.docx gives temp\Microsoft Word - abc.docx.pdf.
                string generatedPdf = tempDir + "\\Microsoft Word - " + tempDocxFileName + ".pdf";
                bool gotFile = false;
                int waits = 0;
                // Polls in one-second waits for at most 30 seconds, inside the caller's one-minute
                // send timeout; if the PDF never appears, reading it fails and the call faults.
                while (!gotFile && waits++ < 30)
                {
                    gotFile = PdfUtil.WaitForFile(generatedPdf, 1000);
                }
                var pdfBytes = File.ReadAllBytes(generatedPdf);
                // Both the input .docx and the PDF are removed before returning, so a successful
                // call leaves nothing in temp.
                File.Delete(tempDocx);
                File.Delete(generatedPdf);
                return pdfBytes;
            }
            catch (Exception ex)
            {
                throw new FaultException("WCF error!\r\n" + ex.Message);
            }
        }
    }
}

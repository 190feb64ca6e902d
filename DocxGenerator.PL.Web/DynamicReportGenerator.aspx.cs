/*
 * Turns an XML template into an editable ASP.NET form of multiline text boxes, writes the typed
 * values back into that XML and sends it to a WCF service, which returns a .docx or .pdf. The
 * session holds two things: the XmlDocument that shapes the form and the list of top-level panels
 * built from it. Page_Load rebuilds the panels from that XML on every request. The handlers then
 * walk the XML nodes and the panel tree side by side, by index. Output bytes are either saved
 * under Reports on the server, with a link shown, or streamed to the browser as a download. Each
 * handler catches its own errors and shows them in red in lblMessage.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using System.IO;
using System.Text;
using System.Drawing;

using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using DocxGenerator.PL.Web.SvcDynamicDocxGenerator;

namespace DocxGenerator.PL.Web
{
    /// <summary>
    /// Session key "XDoc" holds the XmlDocument whose documentData children define the fields and
    /// receive the values. Key "DynamicControls" holds one top-level Panel per such child, in
    /// document order.
    /// </summary>
    public class DynamicReportGenerator : System.Web.UI.Page
    {
        /// <summary>
        /// These fields are bound by ID to controls declared in the page markup, so renaming one
        /// means renaming the matching ID there too.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Button AutoPopulateButton;
        protected Button btnClearData;
        protected PlaceHolder plhContainer;
        protected Button btnSaveDocxOnServer;
        protected Button btnSendDocxToClient;
        protected Button btnSavePdfOnServer;
        protected Button btnSendPdfToClient;
        protected Button btnClear;
        protected Label lblMessage;

        /// <summary>
        /// On a postback this runs before the click handler. ASP.NET gives controls added during
        /// Load a second pass of post data loading, so the rebuilt boxes already hold the user's
        /// text when a handler reads them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    // A fresh form starts with no message and the clear button hidden. Each place
                    // below that writes a non-empty message shows the button again.
                    lblMessage.Text = "";
                    btnClear.Visible = false;

                    XmlDocument myDoc = new XmlDocument();
                    // The path resolves against this page's folder. A missing or malformed file
                    // throws here, before either session key is set, so the catch shows the error
                    // and later postbacks build no boxes.
                    myDoc.Load(Server.MapPath("App_Data/template.xml"));

                    // The control list is built on the first request and kept in session with the
                    // XML; each postback rebuilds it from that XML, so the handlers find the boxes
                    // that this request's page holds.
                    Session["DynamicControls"] = new List<Control>();
                    Session["XDoc"] = myDoc;

                    // Only the children of the first documentData element found anywhere in the
                    // document become fields. If there is none, buildDynamicControls fails inside
                    // its own catch and the form stays empty.
                    buildDynamicControls(myDoc.SelectSingleNode("//documentData"));

                    List<Control> cntList = (List<Control>)Session["DynamicControls"];

                    foreach (Control cnt in cntList)
                    {
                        plhContainer.Controls.Add(cnt);
                    }
                }
                else
                {
                    // With no list in the session (the first load failed, or the session was
                    // reset), no boxes are built. The handlers' lookups then fail into their own
                    // catch blocks and show the error.
                    if (Session["DynamicControls"] != null)
                    {
                        // A new list is needed because buildDynamicControls appends to whatever
                        // list is stored, and the old panels belonged to the previous request's
                        // page.
                        Session["DynamicControls"] = new List<Control>();
                        buildDynamicControls(((XmlDocument)Session["XDoc"]).SelectSingleNode("//documentData"));
                        List<Control> cntList = (List<Control>)Session["DynamicControls"];

                        foreach (Control cnt in cntList)
                        {
                            plhContainer.Controls.Add(cnt);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                lblMessage.Text = "Errore!<br />" + ex.Message;
                lblMessage.ForeColor = Color.Red;
                btnClear.Visible = true;
                return;
            }
        }

        /// <summary>
        /// Fills every box with the text the template file holds. It reloads the template and
        /// replaces the session XML, which discards any values buildCustomXml wrote into it
        /// earlier. The boxes were built from the previous session XML and are matched by position,
        /// so the two must have the same shape.
        /// </summary>
        protected void AutoPopulateButton_Click(object sender, EventArgs e)
        {
            try
            {
                List<Control> cntList = (List<Control>)Session["DynamicControls"];

                XmlDocument myDoc = new XmlDocument();
                myDoc.Load(Server.MapPath("App_Data/template.xml"));
                Session["XDoc"] = myDoc;

                XmlNode node0 = myDoc.SelectSingleNode("//documentData");

                // i0 indexes both the XML children and cntList, because buildDynamicControls added
                // exactly one panel per child, in the same order.
                for (int i0 = 0; i0 < node0.ChildNodes.Count; i0++)
                {
                    XmlNode node1 = node0.ChildNodes[i0];
                    
                    // This is the same test buildDynamicControls uses to choose a layout. At most
                    // one child node (an empty element, or one holding only text) means a single
                    // caption and box; anything more means a table.
                    if (node1.ChildNodes.Count <= 1)
                    {
                        Panel pnl = (Panel)cntList[i0];
                        // The single-field panel holds its caption Label at index 0 and its
                        // TextBox at index 1.
                        TextBox txt = (TextBox)pnl.Controls[1];

                        txt.Text = node1.InnerText;
                    }
                    else
                    {
                        // In the table layout the outer panel holds its caption at 0 and the table
                        // container at 1, and the container holds the rows panel at 0.
                        Panel pnl = (Panel)cntList[i0];
                        Panel pnl1 = (Panel)pnl.Controls[1];
                        Panel pnl2 = (Panel)pnl1.Controls[0];

                        // In the rows panel each row is preceded by its own caption Label, so rows
                        // sit at odd indexes. With three rows the children are label, row, label,
                        // row, label, row, and ctr takes 1, 3, 5.
                        int ctr = 1;

                        for (int i1 = 0; i1 < node1.ChildNodes.Count; i1++)
                        {
                            XmlNode c1 = node1.ChildNodes[i1];
                            Panel pnlR = (Panel)pnl2.Controls[ctr];
                            // Each row panel wraps one cells panel, which holds one cell panel per
                            // child of the row's XML node, in order.
                            Panel pnlR1 = (Panel)pnlR.Controls[0];

                            for (int i2 = 0; i2 < c1.ChildNodes.Count; i2++)
                            {
                                XmlNode c2 = c1.ChildNodes[i2];

                                Panel pnlC = (Panel)pnlR1.Controls[i2];
                                // Like a single field, each cell panel holds its caption at 0 and
                                // its box at 1.
                                TextBox txt = (TextBox)pnlC.Controls[1];

                                txt.Text = c2.InnerText;
                            }

                            ctr += 2;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                lblMessage.Text = "Error!<br />" + ex.Message;
                lblMessage.ForeColor = Color.Red;
                btnClear.Visible = true;
                return;
            }
        }

        /// <summary>
        /// Empties every box by walking the same shape as AutoPopulate_Click, but against the
        /// session XML without reloading it. The XML text itself is left unchanged until
        /// buildCustomXml writes the empty values into it.
        /// </summary>
        protected void btnClearData_Click(object sender, EventArgs e)
        {
            try
            {
                List<Control> cntList = (List<Control>)Session["DynamicControls"];
                XmlDocument myDoc = (XmlDocument)Session["XDoc"];

                XmlNode node0 = myDoc.SelectSingleNode("//documentData");

                for (int i0 = 0; i0 < node0.ChildNodes.Count; i0++)
                {
                    XmlNode node1 = node0.ChildNodes[i0];

                    if (node1.ChildNodes.Count <= 1)
                    {
                        Panel pnl = (Panel)cntList[i0];
                        TextBox txt = (TextBox)pnl.Controls[1];

                        txt.Text = "";
                    }
                    else
                    {
                        Panel pnl = (Panel)cntList[i0];
                        Panel pnl1 = (Panel)pnl.Controls[1];
                        Panel pnl2 = (Panel)pnl1.Controls[0];

                        int ctr = 1;

                        for (int i1 = 0; i1 < node1.ChildNodes.Count; i1++)
                        {
                            XmlNode c1 = node1.ChildNodes[i1];
                            Panel pnlR = (Panel)pnl2.Controls[ctr];
                            Panel pnlR1 = (Panel)pnlR.Controls[0];

                            for (int i2 = 0; i2 < c1.ChildNodes.Count; i2++)
                            {
                                XmlNode c2 = c1.ChildNodes[i2];

                                Panel pnlC = (Panel)pnlR1.Controls[i2];
                                TextBox txt = (TextBox)pnlC.Controls[1];

                                txt.Text = "";
                            }

                            ctr += 2;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                lblMessage.Text = "Error!<br />" + ex.Message;
                lblMessage.ForeColor = Color.Red;
                btnClear.Visible = true;
                return;
            }
        }

        /// <summary>
        /// Serializes the form through buildCustomXml, asks the service for a .docx built from that
        /// XML, and stores the bytes under Reports. If buildCustomXml fails, it has already set the
        /// message and rethrows; this catch then writes the message again from the same exception.
        /// </summary>
        protected void btnSaveDocxOnServer_Click(object sender, EventArgs e)
        {
            try
            {
                string customXML = buildCustomXml();

                // A new client is created per click, using the endpoint configured for this
                // contract in the application's configuration. A failed call throws and lands in
                // the catch.
                DynamicDocxGeneratorServiceClient serviceClient = new DynamicDocxGeneratorServiceClient();
                
                byte[] byteStreamFromService = serviceClient.GenerateDynamicDocx(customXML);

                // A fresh GUID suffix keeps saves within the same millisecond in separate files.
                string fileName = "rep_" + DateTime.Now.ToString("yyyyMMdd_HHmmssfff_") + Guid.NewGuid().ToString() + ".docx";
                // MapPath resolves Reports against this page's folder, the same relative path the
                // link below uses, so the browser can fetch the saved file. WriteAllBytes throws
                // if that folder does not exist.
                string repPath = Server.MapPath("Reports/" + fileName);

                File.WriteAllBytes(repPath, byteStreamFromService);
                lblMessage.Text = "The file was saved on the server. Click to download: <br/><a target='_blank' href='Reports/" + fileName + "'/><b>" + repPath +"</b></a>";
                lblMessage.ForeColor = Color.Black;
                btnClear.Visible = true;
            }
            catch (Exception ex)
            {
                lblMessage.Text = "Errore!<br />" + ex.Message;
                lblMessage.ForeColor = Color.Red;
                btnClear.Visible = true;
                return;
            }
        }

        /// <summary>
        /// Sends the generated .docx to the browser as a download named Document.docx, in place of
        /// the rendered page.
        /// </summary>
        protected void btnSendDocxToClient_Click(object sender, EventArgs e)
        {
            try
            {
                string customXML = buildCustomXml();
                
                DynamicDocxGeneratorServiceClient serviceClient = new DynamicDocxGeneratorServiceClient();

                byte[] byteStreamFromService = serviceClient.GenerateDynamicDocx(customXML);

                lblMessage.Text = "File sent to client";
                lblMessage.ForeColor = Color.Black;
                btnClear.Visible = true;

                // Clearing both the content and the headers discards anything already buffered, so
                // the response carries only the file bytes and the headers set next.
                Response.ClearContent();
                Response.ClearHeaders();
                // An attachment disposition makes the browser save the file rather than display
                // it. The file name is fixed whatever the content is.
                Response.AddHeader("content-disposition", "attachment; filename=Document.docx");
                Response.ContentEncoding = System.Text.Encoding.UTF8;
                Response.BinaryWrite(byteStreamFromService);
                Response.Flush();
                // The response is ended here, so nothing from the normal page render follows the
                // file bytes.
                Response.End();
                return;
            }
            catch (Exception ex)
            {
                lblMessage.Text = "Error!<br />" + ex.Message;
                lblMessage.ForeColor = Color.Red;
                btnClear.Visible = true;
                return;
            }
        }

        /// <summary>
        /// Follows the same flow as the .docx save, but calls GenerateDynamicPdf and gives the file
        /// a .pdf extension.
        /// </summary>
        protected void btnSavePdfOnServer_Click(object sender, EventArgs e)
        {
            try
            {
                string customXML = buildCustomXml();

                DynamicDocxGeneratorServiceClient serviceClient = new DynamicDocxGeneratorServiceClient();

                byte[] byteStreamFromService = serviceClient.GenerateDynamicPdf(customXML);

                string fileName = "rep_" + DateTime.Now.ToString("yyyyMMdd_HHmmssfff_") + Guid.NewGuid().ToString() + ".pdf";
                string repPath = Server.MapPath("Reports/" + fileName);

                File.WriteAllBytes(repPath, byteStreamFromService);
                lblMessage.Text = "File saved on server. Click to download: <br/><a target='_blank' href='Reports/" + fileName + "'/><b>" + repPath +"</b></a>";
                lblMessage.ForeColor = Color.Black;
                btnClear.Visible = true;
            }
            catch (Exception ex)
            {
                lblMessage.Text = "Error!<br />" + ex.Message;
                lblMessage.ForeColor = Color.Red;
                btnClear.Visible = true;
                return;
            }
        }

        /// <summary>
        /// Follows the same flow as the .docx download, but calls GenerateDynamicPdf and offers the
        /// file as Document.pdf.
        /// </summary>
        protected void btnSendPdfToClient_Click(object sender, EventArgs e)
        {
            try
            {
                string customXML = buildCustomXml();

                DynamicDocxGeneratorServiceClient serviceClient = new DynamicDocxGeneratorServiceClient();

                byte[] byteStreamFromService = serviceClient.GenerateDynamicPdf(customXML);

                lblMessage.Text = "File sent to client";
                lblMessage.ForeColor = Color.Black;
                btnClear.Visible = true;

                Response.ClearContent();
                Response.ClearHeaders();
                Response.AddHeader("content-disposition", "attachment; filename=Document.pdf");
                Response.ContentEncoding = System.Text.Encoding.UTF8;
                Response.BinaryWrite(byteStreamFromService);
                Response.Flush();
                Response.End();
                return;
            }
            catch (Exception ex)
            {
                lblMessage.Text = "Error!<br />" + ex.Message;
                lblMessage.ForeColor = Color.Red;
                btnClear.Visible = true;
                return;
            }
        }

        /// <summary>
        /// Hides the message and this button only. The boxes keep their text, because Page_Load
        /// already rebuilt them and restored their posted values.
        /// </summary>
        protected void btnClear_Click(object sender, EventArgs e)
        {
            lblMessage.Text = "";
            btnClear.Visible = false;
        }

        /// <summary>
        /// This writes the current box values into the session XmlDocument in place and returns the
        /// whole document as a string. On any failure it rethrows, so the caller shows the error and
        /// calls no service.
        /// </summary>
        private string buildCustomXml()
        {
            try
            {
                List<Control> cntList = (List<Control>)Session["DynamicControls"];
                XmlDocument myDoc = (XmlDocument)Session["XDoc"];

                XmlNode node0 = myDoc.SelectSingleNode("//documentData");

                // This is the same walk as AutoPopulate_Click in the opposite direction: each
                // box's text replaces the InnerText of the XML node it was built from.
                for (int i0 = 0; i0 < node0.ChildNodes.Count; i0++)
                {
                    XmlNode node1 = node0.ChildNodes[i0];

                    if (node1.ChildNodes.Count <= 1)
                    {
                        Panel pnl = (Panel)cntList[i0];
                        TextBox txt = (TextBox)pnl.Controls[1];

                        // Setting InnerText replaces the element's children with its text, so the
                        // node still passes the at-most-one-child test on the next rebuild.
                        node1.InnerText = txt.Text;
                    }
                    else
                    {
                        Panel pnl = (Panel)cntList[i0];
                        Panel pnl1 = (Panel)pnl.Controls[1];
                        Panel pnl2 = (Panel)pnl1.Controls[0];

                        int ctr = 1;

                        for (int i1 = 0; i1 < node1.ChildNodes.Count; i1++)
                        {
                            XmlNode c1 = node1.ChildNodes[i1];
                            Panel pnlR = (Panel)pnl2.Controls[ctr];
                            Panel pnlR1 = (Panel)pnlR.Controls[0];

                            for (int i2 = 0; i2 < c1.ChildNodes.Count; i2++)
                            {
                                XmlNode c2 = c1.ChildNodes[i2];

                                Panel pnlC = (Panel)pnlR1.Controls[i2];
                                TextBox txt = (TextBox)pnlC.Controls[1];

                                // Only cell nodes are written. Table and row elements are
                                // traversed but not modified here, so their alias attributes and
                                // order stay as in the template.
                                c2.InnerText = txt.Text;
                            }

                            ctr += 2;
                        }
                    }
                }

                // OwnerDocument is myDoc itself, so the string carries the whole document with the
                // new values. The session copy keeps those values for later requests too.
                return node0.OwnerDocument.InnerXml;
            }
            catch (Exception ex)
            {
                lblMessage.Text = "Error!<br />" + ex.Message;
                lblMessage.ForeColor = Color.Red;
                btnClear.Visible = true;
                // A bare throw rethrows the same exception with its original stack trace, so the
                // calling handler's catch stops before any service call.
                throw;
            }
        }

        /// <summary>
        /// Creates one top-level Panel per child of xNode and appends it to the session list, and
        /// Page_Load then places those panels in plhContainer. The nesting built here is the index
        /// map that the other methods rely on. A child with no alias attribute makes
        /// Attributes["alias"] null and throws. The throw is caught here, the list keeps the panels
        /// built so far, and Page_Load still adds them.
        /// </summary>
        private void buildDynamicControls(XmlNode xNode)
        {
            try
            {
                List<Control> cntList = (List<Control>)Session["DynamicControls"];

                foreach (XmlNode tagNode in xNode.ChildNodes)
                {
                    if (tagNode.ChildNodes.Count <= 1)
                    {
                        Panel pnl = new Panel();
                        Label lbl = new Label();
                        TextBox txt = new TextBox();

                        pnl.CssClass = "singleFieldContainer";
                        txt.CssClass = "singleFieldText";

                        // The alias becomes the caption. A Label writes its text without encoding,
                        // so the break tag renders and puts the box below the caption.
                        lbl.Text = tagNode.Attributes["alias"].Value + ":<br/>";
                        txt.TextMode = TextBoxMode.MultiLine;

                        pnl.Controls.Add(lbl);
                        pnl.Controls.Add(txt);

                        cntList.Add(pnl);
                    }
                    else
                    {
                        Panel pnl = new Panel();
                        Panel pnl1 = new Panel();
                        pnl1.CssClass = "tableContainer";

                        Label lbl = new Label();
                        lbl.Text = tagNode.Attributes["alias"].Value + ":<br />";
                        pnl.Controls.Add(lbl);

                        Panel pnl2 = new Panel();
                        // Each child of the table element is a row. The row's caption goes into
                        // pnl2 directly before the row panel, which is why the readers step ctr by
                        // 2.
                        foreach (XmlNode tagNode1 in tagNode.ChildNodes)
                        {
                            Panel pnlR = new Panel();
                            pnlR.CssClass = "rowContainer";
                            Label lbl1 = new Label();
                            lbl1.Text = tagNode1.Attributes["alias"].Value + ":<br />";
                            pnl2.Controls.Add(lbl1);

                            Panel pnlR1 = new Panel();
                            // Each child of a row is a cell with its own alias, caption and box. A
                            // row with no children gives an empty cells panel, which the readers
                            // skip because their inner loop runs zero times.
                            foreach (XmlNode tagNode2 in tagNode1.ChildNodes)
                            {
                                Panel pnlC = new Panel();
                                Label lbl2 = new Label();
                                TextBox txt = new TextBox();

                                pnlC.CssClass = "cellContainer";

                                lbl2.Text = tagNode2.Attributes["alias"].Value + ":<br/>";
                                txt.CssClass = "cellFieldText";
                                txt.TextMode = TextBoxMode.MultiLine;

                                pnlC.Controls.Add(lbl2);
                                pnlC.Controls.Add(txt);

                                pnlR1.Controls.Add(pnlC);
                            }

                            pnlR.Controls.Add(pnlR1);
                            pnl2.Controls.Add(pnlR);
                        }

                        pnl1.Controls.Add(pnl2);
                        pnl.Controls.Add(pnl1);
                        cntList.Add(pnl);
                    }
                }
            }
            catch (Exception ex)
            {
                lblMessage.Text = "Error!<br />" + ex.Message;
                lblMessage.ForeColor = Color.Red;
                btnClear.Visible = true;
            }
        }
    }
}

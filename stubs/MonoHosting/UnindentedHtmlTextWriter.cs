// Stand-in for the page writer of ASP.NET on Windows, for Mono's Web Forms: Mono's multi-line
// TextBox writes a newline and then its text through the page's HtmlTextWriter, which puts its
// pending indentation (tabs) before the text; a browser drops only the newline, so each postback
// would grow the values by tabs. Named as the tag writer in App_Browsers, this writer indents
// with an empty string.
using System.IO;
using System.Web.UI;

namespace MonoHosting
{
    public class UnindentedHtmlTextWriter : HtmlTextWriter
    {
        public UnindentedHtmlTextWriter(TextWriter writer) : base(writer, string.Empty)
        {
        }
    }
}

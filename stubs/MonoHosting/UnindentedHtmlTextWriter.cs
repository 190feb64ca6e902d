// Stand-in for how ASP.NET on Windows picks the page's writer, for Mono's Web Forms. Mono's
// multi-line TextBox writes a newline and then its text through the page's HtmlTextWriter, which
// puts its pending indentation (tabs) before the text; a browser drops only the newline, so each
// postback would grow the values by tabs. App_Browsers names UnindentedHtmlTextWriter as the
// markup writer, but Mono's default capabilities provider copies only the capability values and
// drops that writer; the module, registered in the page's Web.config, installs a provider that
// hands on the capabilities that App_Browsers built.
using System.IO;
using System.Web;
using System.Web.Configuration;
using System.Web.UI;

namespace MonoHosting
{
    public class UnindentedHtmlTextWriter : HtmlTextWriter
    {
        public UnindentedHtmlTextWriter(TextWriter writer) : base(writer, string.Empty)
        {
        }
    }

    public class AppBrowsersCapabilitiesModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
            HttpCapabilitiesBase.BrowserCapabilitiesProvider = new AppBrowsersCapabilitiesProvider();
        }

        public void Dispose()
        {
        }
    }

    public class AppBrowsersCapabilitiesProvider : HttpCapabilitiesProvider
    {
        public override HttpBrowserCapabilities GetBrowserCapabilities(HttpRequest request)
        {
            return (HttpBrowserCapabilities)HttpCapabilitiesBase.GetConfigCapabilities(null, request);
        }
    }
}

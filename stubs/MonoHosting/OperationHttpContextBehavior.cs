// Stand-in for WCF's ASP.NET compatibility mode, which Mono's WCF hosting ignores: it runs each
// operation on a dispatcher thread where HttpContext.Current is null. Registered as a service
// behaviour in the service's Web.config, this gives each operation an HttpContext of the
// application for the request's path, so Server.MapPath resolves against the site's root, and
// clears it after the call.
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Web;
using System.Web.Hosting;

namespace MonoHosting
{
    public class OperationHttpContextElement : BehaviorExtensionElement
    {
        public override Type BehaviorType
        {
            get { return typeof(OperationHttpContextBehavior); }
        }

        protected override object CreateBehavior()
        {
            return new OperationHttpContextBehavior();
        }
    }

    public class OperationHttpContextBehavior : IServiceBehavior, ICallContextInitializer
    {
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcher channelDispatcher in serviceHostBase.ChannelDispatchers)
                foreach (EndpointDispatcher endpoint in channelDispatcher.Endpoints)
                    foreach (DispatchOperation operation in endpoint.DispatchRuntime.Operations)
                        operation.CallContextInitializers.Add(this);
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
            Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        public object BeforeInvoke(InstanceContext instanceContext, IClientChannel channel, Message message)
        {
            string page = VirtualPathUtility.ToAppRelative(message.Headers.To.AbsolutePath).Substring(2);
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest(page, "", TextWriter.Null));
            return null;
        }

        public void AfterInvoke(object correlationState)
        {
            HttpContext.Current = null;
        }
    }
}

/*
 * Guards WCF operations with a token in the query string. As a service behavior, it walks every
 * endpoint's operations and attaches itself to each one not listed in AllowedOperations. As an
 * operation behavior, it registers itself as a parameter inspector. As that inspector, it checks
 * the token before the operation runs. One attribute instance fills all three roles and keeps no
 * per-call state.
 */
using System;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;

namespace Bradevik.RemoteControl.Infrastructure
{
    public class TokenAuthenticationAttribute : Attribute, IServiceBehavior, IOperationBehavior, IParameterInspector
    {
        /// <summary>
        /// By default this holds only the empty string, so every operation with a non-empty name is
        /// checked. Adding operation names exempts them from the check.
        /// </summary>
        public string[] AllowedOperations { get; set; } = new string[] { string.Empty };

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // Every operation on every endpoint is visited, so a contract shared by several
            // endpoints gets the check on each of them.
            foreach (ServiceEndpoint ep in serviceDescription.Endpoints)
            {
                foreach (OperationDescription op in ep.Contract.Operations)
                {
                    if (!AllowedOperations.Contains(op.Name))
                    {
                        op.OperationBehaviors.Add(this);
                    }
                }
            }
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase) { }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, System.Collections.ObjectModel.Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters) { }
        
        public void ApplyDispatchBehavior(OperationDescription operationDescription, DispatchOperation dispatchOperation)
        {
            // Registering here is what makes BeforeCall run on this operation's incoming calls.
            dispatchOperation.ParameterInspectors.Add(this);
        }

        public void AddBindingParameters(OperationDescription operationDescription, BindingParameterCollection bindingParameters) { }

        public void ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation) { }

        public void Validate(OperationDescription operationDescription) { }

        /// <summary>
        /// The returned value is the correlation state passed to AfterCall; null is enough because
        /// AfterCall does nothing.
        /// </summary>
        public object BeforeCall(string operationName, object[] inputs)
        {
            // Check whether the incoming request has a Token
            var token = WebOperationContext.Current?.IncomingRequest?.UriTemplateMatch?.QueryParameters?["token"];

            // If there is no token or if the token is not recognized, stop the call with an Unauthorized HTTP response
            if (token == null || !RemoteControlService.Tokens.Contains(token))
            {
                throw new WebFaultException(HttpStatusCode.Unauthorized);
            }

            // If we reach this point, it's all fine so we can return and let the call go through
            return null;
        }

        public void AfterCall(string operationName, object[] outputs, object returnValue, object correlationState) { }
    }
}

// Stand-in for the application server: serves IKSlPrumaWCF over net.tcp on 127.0.0.1 so that
// KSlPruma's calls can run. It has no database; each answer is computed from the call and the session.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using KSlPrumaBD.ServiceReference;

namespace AppServer
{
    public static class Program
    {
        public static string User;
        public static string Password;

        public static void Main(string[] args)
        {
            User = args[1];
            Password = args[2];
            string address = "net.tcp://127.0.0.1:" + args[0] + "/IKSlPrumaWCF";
            var host = new ServiceHost(typeof(KSlPrumaWCF));
            host.AddServiceEndpoint(typeof(IKSlPrumaWCF), new NetTcpBinding(SecurityMode.None), address);
            host.Description.Behaviors.Add(new FaultBehavior());
            host.Open();
            Console.WriteLine("Listening on " + address);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    /// <summary>
    /// A list that keeps nothing. Mono's TCP listener compares each new connection with the sessions
    /// it keeps, and a session that is closing at that moment makes the comparison throw: the new
    /// connection is then never read, and its client waits until it times out. With this list in
    /// their place, no session is kept to compare with.
    /// </summary>
    public class Unkept<T> : SynchronizedCollection<T>
    {
        protected override void InsertItem(int index, T item)
        {
        }
    }

    /// <summary>
    /// Mono's WCF sends no reply for a FaultException thrown by an operation; this handler builds
    /// the fault message itself, tied to the request, so that it reaches the caller. Each endpoint
    /// also takes messages sent to another address, such as a forwarder's in front of this server.
    /// </summary>
    public class FaultBehavior : IServiceBehavior, IErrorHandler
    {
        public bool HandleError(Exception error)
        {
            return true;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            var reason = new FaultReason(error.Message);
            fault = Message.CreateMessage(version, MessageFault.CreateFault(FaultCode.CreateSenderFaultCode(null), reason), null);
            fault.Headers.RelatesTo = OperationContext.Current.IncomingMessageHeaders.MessageId;
        }

        public void ApplyDispatchBehavior(ServiceDescription description, ServiceHostBase host)
        {
            foreach (ChannelDispatcher dispatcher in host.ChannelDispatchers)
            {
                dispatcher.ErrorHandlers.Add(this);
                foreach (var endpoint in dispatcher.Endpoints)
                    endpoint.AddressFilter = new MatchAllMessageFilter();
                var flags = BindingFlags.NonPublic | BindingFlags.Instance;
                object tcp = dispatcher.Listener.GetType().GetField("inner_listener", flags).GetValue(dispatcher.Listener);
                tcp.GetType().GetField("accepted_channels", flags).SetValue(tcp, new Unkept<IDuplexSessionChannel>());
            }
        }

        public void AddBindingParameters(ServiceDescription description, ServiceHostBase host, Collection<ServiceEndpoint> endpoints, BindingParameterCollection parameters)
        {
        }

        public void Validate(ServiceDescription description, ServiceHostBase host)
        {
        }
    }
}

/*
 * Builds WCF clients whose endpoint and transport come from text settings.
 * CreateAlertServiceClient reads the service URL and binding name from the shared configuration in
 * ClientCache. CreateBinding turns that binding name into a configured Binding object.
 * CreateWCFServiceByURL does the same for any contract type from a URL the caller passes in, and
 * returns a raw channel instead of an AlertServiceClient.
 */
namespace SYTERIA.IFIXControls
{
    using SYTERIA.WcfService;
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    public class AlertServiceClientFactory
    {
        /// <summary>
        /// Each call builds a new client. The dictionary indexer throws KeyNotFoundException if
        /// WCFServiceUrl or WCFServiceBinding is missing from the loaded configuration.
        /// </summary>
        public static AlertServiceClient CreateAlertServiceClient()
        {
            AppConfiguration appConfig = ClientCache.Instance.AppConfig;
            string remoteAddress = appConfig.ConfigDictionary["WCFServiceUrl"];
            string binding = appConfig.ConfigDictionary["WCFServiceBinding"];
            EndpointAddress address = new EndpointAddress(remoteAddress);
            return new AlertServiceClient(CreateBinding(binding), address);
        }

        /// <summary>
        /// Names are matched case-insensitively by lowering them, so "NetTcpBinding" and
        /// "nettcpbinding" give the same binding. A null name throws NullReferenceException at the
        /// first comparison.
        /// </summary>
        private static Binding CreateBinding(string binding)
        {
            if (binding.ToLower() == "basichttpbinding")
            {
                BasicHttpBinding basicHttpBinding = new BasicHttpBinding();
                // This HTTP basic binding raises every size quota to int.MaxValue and all four
                // timeouts to ten minutes. The other branches only raise the received-message
                // limit, to 65535000 bytes.
                basicHttpBinding.MaxBufferSize = int.MaxValue;
                basicHttpBinding.MaxBufferPoolSize = int.MaxValue;
                basicHttpBinding.MaxReceivedMessageSize = int.MaxValue;
                basicHttpBinding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                basicHttpBinding.CloseTimeout = new TimeSpan(0, 10, 0);
                basicHttpBinding.OpenTimeout = new TimeSpan(0, 10, 0);
                basicHttpBinding.ReceiveTimeout = new TimeSpan(0, 10, 0);
                basicHttpBinding.SendTimeout = new TimeSpan(0, 10, 0);
                return basicHttpBinding;
            }
            if (binding.ToLower() == "netnamedpipebinding")
            {
                NetNamedPipeBinding netNamedPipeBinding = new NetNamedPipeBinding();
                netNamedPipeBinding.MaxReceivedMessageSize = 65535000L;
                return netNamedPipeBinding;
            }
            if (binding.ToLower() == "netpeertcpbinding")
            {
                return new NetPeerTcpBinding { MaxReceivedMessageSize = 65535000L };
            }
            if (binding.ToLower() == "nettcpbinding")
            {
                NetTcpBinding netTcpBinding = new NetTcpBinding();
                netTcpBinding.MaxReceivedMessageSize = 65535000L;
                netTcpBinding.Security.Mode = SecurityMode.None;
                return netTcpBinding;
            }
            if (binding.ToLower() == "wsdualhttpbinding")
            {
                WSDualHttpBinding wsDualHttpBinding = new WSDualHttpBinding();
                wsDualHttpBinding.MaxReceivedMessageSize = 65535000L;
                return wsDualHttpBinding;
            }
            // A "webhttpbinding" name skips both checks below and falls through to the final
            // return, as does any name not matched above, so both yield null.
            if (binding.ToLower() != "webhttpbinding")
            {
                if (binding.ToLower() == "wsfederationhttpbinding")
                {
                    WSFederationHttpBinding wsFederationHttpBinding = new WSFederationHttpBinding();
                    wsFederationHttpBinding.MaxReceivedMessageSize = 65535000L;
                    return wsFederationHttpBinding;
                }
                if (binding.ToLower() == "wshttpbinding")
                {
                    // The constructor's SecurityMode.None turns security off, and the Windows
                    // credential types set below are stored on the binding as well.
                    WSHttpBinding wsHttpBinding = new WSHttpBinding(SecurityMode.None);
                    wsHttpBinding.MaxReceivedMessageSize = 65535000L;
                    wsHttpBinding.Security.Message.ClientCredentialType = MessageCredentialType.Windows;
                    wsHttpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
                    return wsHttpBinding;
                }
            }
            return null;
        }

        public static T CreateWCFServiceByURL<T>(string url)
        {
            // The default name "wsHttpBinding" lowers to "wshttpbinding" and so selects the
            // WSHttpBinding branch.
            return CreateWCFServiceByURL<T>(url, "wsHttpBinding");
        }

        public static T CreateWCFServiceByURL<T>(string url, string binding)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new NotSupportedException("this url isn`t Null or Empty!");
            }
            EndpointAddress remoteAddress = new EndpointAddress(url);
            // The ChannelFactory is not kept, and only the channel it creates is returned.
            ChannelFactory<T> factory = new ChannelFactory<T>(CreateBinding(binding), remoteAddress);
            return factory.CreateChannel();
        }
    }
}

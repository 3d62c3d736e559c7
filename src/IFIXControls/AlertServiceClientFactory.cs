namespace SYTERIA.IFIXControls
{
    using SYTERIA.WcfService;
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    public class AlertServiceClientFactory
    {
        /// <summary>
        /// Reads the address and binding name from the "WCFServiceUrl" and "WCFServiceBinding"
        /// keys. The dictionary indexer throws KeyNotFoundException if either key is absent.
        /// </summary>
        public static AlertServiceClient CreateAlertServiceClient()
        {
            AppConfiguration appConfig = ClientCache.Instance.AppConfig;
            string remoteAddress = appConfig.ConfigDictionary["WCFServiceUrl"];
            string binding = appConfig.ConfigDictionary["WCFServiceBinding"];
            EndpointAddress address = new EndpointAddress(remoteAddress);
            Binding binding2 = CreateBinding(binding);
            return new AlertServiceClient(binding2, address);
        }

        /// <summary>
        /// Names match case-insensitively. "webhttpbinding" and any unrecognised name return null.
        /// </summary>
        private static Binding CreateBinding(string binding)
        {
            Binding binding2 = null;
            if (binding.ToLower() == "basichttpbinding")
            {
                BasicHttpBinding binding3 = new BasicHttpBinding();
                // int.MaxValue is 2,147,483,647 bytes. For buffered transfer, BasicHttpBinding
                // requires MaxBufferSize to equal MaxReceivedMessageSize.
                binding3.MaxBufferSize = 0x7fffffff;
                binding3.MaxBufferPoolSize = 0x7fffffffL;
                binding3.MaxReceivedMessageSize = 0x7fffffffL;
                binding3.ReaderQuotas.MaxStringContentLength = 0x7fffffff;
                // Open, close, send and receive timeouts are ten minutes each.
                binding3.CloseTimeout = new TimeSpan(0, 10, 0);
                binding3.OpenTimeout = new TimeSpan(0, 10, 0);
                binding3.ReceiveTimeout = new TimeSpan(0, 10, 0);
                binding3.SendTimeout = new TimeSpan(0, 10, 0);
                return binding3;
            }
            if (binding.ToLower() == "netnamedpipebinding")
            {
                NetNamedPipeBinding binding4 = new NetNamedPipeBinding();
                // 65,535,000 bytes is about 62.5 MiB. The same limit is used by every binding
                // except basic HTTP.
                binding4.MaxReceivedMessageSize = 65535000L;
                return binding4;
            }
            if (binding.ToLower() == "netpeertcpbinding")
            {
                return new NetPeerTcpBinding { MaxReceivedMessageSize = 65535000L };
            }
            if (binding.ToLower() == "nettcpbinding")
            {
                NetTcpBinding binding5 = new NetTcpBinding();
                binding5.MaxReceivedMessageSize = 65535000L;
                // This TCP binding has neither transport nor message security.
                binding5.Security.Mode = SecurityMode.None;
                return binding5;
            }
            if (binding.ToLower() == "wsdualhttpbinding")
            {
                WSDualHttpBinding binding6 = new WSDualHttpBinding();
                binding6.MaxReceivedMessageSize = 65535000L;
                return binding6;
            }
            if (binding.ToLower() != "webhttpbinding")
            {
                if (binding.ToLower() == "wsfederationhttpbinding")
                {
                    WSFederationHttpBinding binding7 = new WSFederationHttpBinding();
                    binding7.MaxReceivedMessageSize = 65535000L;
                    return binding7;
                }
                if (binding.ToLower() == "wshttpbinding")
                {
                    WSHttpBinding binding8 = new WSHttpBinding(SecurityMode.None);
                    binding8.MaxReceivedMessageSize = 65535000L;
                    binding8.Security.Message.ClientCredentialType = MessageCredentialType.Windows;
                    binding8.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
                    return binding8;
                }
            }
            return binding2;
        }

        public static T CreateWCFServiceByURL<T>(string url)
        {
            // "wsHttpBinding" lowercases to the wshttpbinding branch.
            return CreateWCFServiceByURL<T>(url, "wsHttpBinding");
        }

        public static T CreateWCFServiceByURL<T>(string url, string bing)
        {
            // A null or empty URL is rejected before any binding or channel is built.
            if (string.IsNullOrEmpty(url))
            {
                throw new NotSupportedException("this url isn`t Null or Empty!");
            }
            EndpointAddress remoteAddress = new EndpointAddress(url);
            ChannelFactory<T> factory = new ChannelFactory<T>(CreateBinding(bing), remoteAddress);
            return factory.CreateChannel();
        }
    }
}

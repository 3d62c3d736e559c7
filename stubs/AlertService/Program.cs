// 替身：告警服务（WCF）在这里取不到，本程序在本机提供一个可用的替身。
// 它按 conf/Config.xml 的 WCFServiceUrl 以 basicHttpBinding 提供 IAlertService，
// 数据读自旁边的 AlertData.xml（或参数指定的文件），一直运行到进程被结束。
using System;
using System.ServiceModel;
using System.Threading;
using SYTERIA.IFIXControls;

namespace SYTERIA.WcfService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string dataFile = args.Length > 0 ? args[0] : AppDomain.CurrentDomain.BaseDirectory + "AlertData.xml";
            ServiceHost host = Open(dataFile);
            Console.WriteLine("告警服务替身已启动：" + host.BaseAddresses[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// 在配置的地址上打开服务，配额与客户端工厂的basicHttpBinding相同
        /// </summary>
        public static ServiceHost Open(string dataFile)
        {
            AppConfiguration cfg = new AppConfiguration();
            ServiceHost host = new ServiceHost(new AlertService(dataFile), new Uri(cfg.ConfigDictionary["WCFServiceUrl"]));
            BasicHttpBinding binding = new BasicHttpBinding();
            binding.MaxBufferSize = 0x7fffffff;
            binding.MaxBufferPoolSize = 0x7fffffffL;
            binding.MaxReceivedMessageSize = 0x7fffffffL;
            binding.ReaderQuotas.MaxStringContentLength = 0x7fffffff;
            host.AddServiceEndpoint(typeof(IAlertService), binding, "");
            host.Open();
            return host;
        }
    }
}

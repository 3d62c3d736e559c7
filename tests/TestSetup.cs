/*
 * Sets up the shared test environment. Tests run one at a time because they share singletons. An
 * assembly fixture points both sound settings at absolute wav paths before MediaManager is first
 * used, and it stops playback repeatedly at the end. AlertServiceHost opens the alert service from
 * AlertData.xml for the life of a test class and closes it on disposal.
 */
using System;
using System.IO;
using SYTERIA.IFIXControls;
using Xunit;

// 单例在测试间共享，测试不并行
[assembly: Xunit.v3.Parallelization(Mode = Xunit.Sdk.ParallelMode.None)]
[assembly: AssemblyFixture(typeof(SYTERIA.IFIXControls.Tests.SoundFiles))]

namespace SYTERIA.IFIXControls.Tests
{
    /// <summary>
    /// Mono的SoundPlayer只接受绝对路径，在MediaManager首次使用前把两个语音文件改为绝对路径。
    /// 无声卡时Mono的循环播放会漏掉紧跟在开始后的Stop，结束时多停几次，免得进程退不出
    /// </summary>
    public class SoundFiles : IDisposable
    {
        public SoundFiles()
        {
            var settings = ClientCache.Instance.AppConfig.ConfigDictionary;
            settings["AlertMediaFile"] = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "media", "alert.wav");
            settings["CriticalMediaFile"] = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "media", "critical.wav");
        }

        public void Dispose()
        {
            // Fifty calls 20 ms apart keep calling Stop for about a second.
            for (int i = 0; i < 50; i++)
            {
                MediaManager.Instance.Stop();
                System.Threading.Thread.Sleep(20);
            }
        }
    }

    /// <summary>
    /// 在配置的地址上运行告警服务替身，每个测试类一份新数据
    /// </summary>
    public class AlertServiceHost : IDisposable
    {
        /// <summary>
        /// The host opens as soon as the fixture is constructed, so a test class that takes it
        /// finds the service running before its first test.
        /// </summary>
        private readonly System.ServiceModel.ServiceHost host =
            SYTERIA.WcfService.Program.Open(AppDomain.CurrentDomain.BaseDirectory + "AlertData.xml");

        public void Dispose()
        {
            host.Close();
        }
    }
}

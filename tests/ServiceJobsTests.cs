/*
 * Runs the client against the alert service that AlertServiceHost opens on the configured address.
 * ServiceJobsTests and ConfirmJobsTests each take the host as a class fixture, so each class gets
 * its own host and data, and one class's confirmations don't reach the other's reads. The reads
 * cover the background worker filling ClientCache, the reference lists and a paged query, and
 * confirmations are checked by reading back. ServiceOutageTests has no fixture, so the service is
 * absent until that test opens a host itself.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using SYTERIA.Data;
using Xunit;

namespace SYTERIA.IFIXControls.Tests
{
    /// <summary>
    /// 经由告警服务替身的读取类工作
    /// </summary>
    public class ServiceJobsTests : IClassFixture<AlertServiceHost>
    {
        [Fact]
        public void BackWorkerFillsTheCacheUntilStopped()
        {
            var cache = ClientCache.Instance;
            // These entries are cleared first so the wait below sees the worker's own fill; the
            // wait polls only RankListData, so the asserts rely on the rest being set by then.
            cache.AlertInfos = null;
            cache.DataDict = null;
            cache.StationPieChartData = null;
            cache.RankListData = null;

            AlertBackWorker.Instance.Start();
            var watch = Stopwatch.StartNew();
            while (cache.RankListData == null && watch.Elapsed < TimeSpan.FromSeconds(30)) Thread.Sleep(100);
            // The worker is stopped before the asserts so that it can't rewrite the cache while it
            // is checked. The 30-second cap makes a silent service fail at the asserts instead of
            // hanging the test.
            AlertBackWorker.Instance.Stop();
            Assert.False(AlertBackWorker.Instance.IsRunning);

            Assert.Equal(24, cache.AlertInfos.Count);
            Assert.Equal(14, cache.GetDataDictByCategory("windturbine").Count);
            var unconfirmed = cache.AlertInfos.Where(a => !a.IsConfirmed).ToList();
            // The chart counts only unconfirmed alerts, so the totals across all stations must add
            // up to the unconfirmed count.
            Assert.Equal(unconfirmed.Count, cache.StationPieChartData.Sum(m => m.Total));
            // Station MHS_FDC shows in the chart under its display name.
            Assert.Equal(unconfirmed.Count(a => a.StationId == "MHS_FDC"), cache.StationPieChartData.Single(m => m.ObjectName == "麻黄山风场").Total);
            Assert.Equal("MH001", cache.RankListData[0].ObjectName);
            Assert.Equal(2, cache.RankListData[0].Total);
        }

        [Fact]
        public void ReferenceListsLoadOnceFromTheService()
        {
            var cache = ClientCache.Instance;
            // The lists are reset first, so the reads below show what the cache gets from the
            // service.
            cache.StationList = null;
            cache.WindturbineList = null;
            cache.ProjectList = null;
            cache.LineList = null;

            var stations = cache.StationList;
            Assert.Equal(6, stations.Count);
            // A second read returns the same instance, so the list is kept after the first load.
            Assert.Same(stations, cache.StationList);
            Assert.Equal(11, cache.WindturbineList.Count);
            Assert.Equal("麻黄山一期", cache.ProjectList.Single(p => p.Id == "MHS01").Name);
            Assert.Equal(6, cache.LineList.Count);
        }

        [Fact]
        public void AlertPageReturnsTheTotalThroughRef()
        {
            var client = AlertServiceClientFactory.CreateAlertServiceClient();
            // The range runs from 30 days back to tomorrow, so alerts dated today fall inside it.
            string from = DateTime.Today.AddDays(-30).ToString("yyyy-MM-dd");
            string to = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
            int total = 0;

            // The filter is comma-separated, with the dates first and windturbine in the fifth
            // field. The 14 matching alerts, 5 per page, split into 5, 5 and 4, so page 3 holds 4,
            // while total receives the full count.
            var page = client.GetAlertInfosPage(string.Format("{0},{1},,,windturbine,,", from, to), 3, 5, ref total);
            Assert.Equal(14, total);
            Assert.Equal(4, page.Count);
        }
    }

    /// <summary>
    /// 经由告警服务替身的确认类工作
    /// </summary>
    public class ConfirmJobsTests : IClassFixture<AlertServiceHost>
    {
        [Fact]
        public void ConfirmationsShowInTheNextRead()
        {
            var client = AlertServiceClientFactory.CreateAlertServiceClient();
            client.ConfirmAlert(1);
            // Alert 1 is confirmed by its numeric id and alerts 2 and 3 by string ids through the
            // page call, which covers ids 1 to 3.
            client.ConfirmAlertPage(new[] { "2", "3" });
            var infos = client.GetAlertInfos();
            Assert.All(infos.Where(a => a.Id <= 3), a => Assert.True(a.IsConfirmed && a.ConfirmTime.HasValue));
            // Alert 5 was in none of the calls, so it must still be open.
            Assert.False(infos.Single(a => a.Id == 5).IsConfirmed);

            client.ConfirmAllAlert();
            Assert.All(client.GetAlertInfos(), a => Assert.True(a.IsConfirmed));
        }

        [Fact]
        public void ServiceByUrlNeedsAUrl()
        {
            string url = ClientCache.Instance.AppConfig.ConfigDictionary["WCFServiceUrl"];
            // The url comes from the same settings the client uses, with an explicit binding name,
            // and gives a working IAlertService proxy.
            var service = AlertServiceClientFactory.CreateWCFServiceByURL<SYTERIA.WcfService.IAlertService>(url, "basicHttpBinding");
            Assert.Equal(6, service.GetWindPowerStations().Count);
            // An empty url is rejected with NotSupportedException.
            Assert.Throws<NotSupportedException>(() => AlertServiceClientFactory.CreateWCFServiceByURL<SYTERIA.WcfService.IAlertService>(""));
        }
    }

    /// <summary>
    /// 告警服务暂时不可用，恢复后轮询与测点映射照常取数
    /// </summary>
    public class ServiceOutageTests
    {
        [Fact]
        public void PollingAndPointMapRecoverWhenTheServiceReturns()
        {
            var cache = ClientCache.Instance;
            cache.AlertInfos = null;
            // No host is open yet, so reading PointMap must fail.
            Assert.ThrowsAny<Exception>(() => cache.PointMap);
            AlertBackWorker.Instance.Start();
            // The worker starts while the service is down, and the sleep gives it time to poll the
            // absent service before the host opens.
            Thread.Sleep(1000);

            using (new AlertServiceHost())
            {
                var watch = Stopwatch.StartNew();
                while (cache.AlertInfos == null && watch.Elapsed < TimeSpan.FromSeconds(30)) Thread.Sleep(100);
                AlertBackWorker.Instance.Stop();
                Assert.Equal(24, cache.AlertInfos.Count);

                var map = cache.PointMap;
                // The count is 12 points for each of the 6 stations and 4 for each of the 11
                // turbines, keyed as object id, a dot and the code.
                Assert.Equal(6 * 12 + 11 * 4, map.Count);
                // Stations come first in the map's order, and turbine XS01_002 comes last.
                Assert.Equal("MHS_FDC", map.Values.First().ObjectId);
                Assert.Equal("XS01_002", map.Values.Last().ObjectId);
                Assert.Equal("YXTS", map["MHS_FDC.YXTS"].UniformCode);
                Assert.Equal("MH01_001", map["MH01_001.FJZT"].ObjectId);
            }
        }
    }
}

/*
 * Checks how settings and mappings load. The default AppConfiguration must hold the service
 * binding, a local service url and the polling interval. A missing settings file must fail.
 * ClientCache must parse the menu and picture mappings into the expected entries.
 */
using System.Linq;
using Xunit;

namespace SYTERIA.IFIXControls.Tests
{
    public class ConfigurationTests
    {
        [Fact]
        public void SettingsLoadFromConfFolder()
        {
            var cfg = new AppConfiguration();
            Assert.Equal("basicHttpBinding", cfg.ConfigDictionary["WCFServiceBinding"]);
            Assert.StartsWith("http://127.0.0.1:", cfg.ConfigDictionary["WCFServiceUrl"]);
            Assert.Equal("5", cfg.ConfigDictionary["PollingInterval"]);
        }

        [Fact]
        public void MissingSettingsFileThrowsAppConfigException()
        {
            // A named file that doesn't exist must raise AppConfigException, and its inner
            // exception must be another AppConfigException.
            var ex = Assert.Throws<AppConfigException>(() => new AppConfiguration("NoSuchFile.xml"));
            Assert.IsType<AppConfigException>(ex.InnerException);
        }

        [Fact]
        public void MenuMappingReadsEveryEntry()
        {
            var menus = ClientCache.Instance.MenuMappingList;
            Assert.Equal(2, menus.Count);
            Assert.Equal("notepad.exe", menus.Single(m => m.Category == "exe").Target);
            Assert.Equal("FJJZ", menus.Single(m => m.Category != "exe").Target);
        }

        [Fact]
        public void PicMappingSplitsTurbineList()
        {
            var pics = ClientCache.Instance.PicMappingList;
            Assert.Equal(5, pics.Count);
            // MHS_FJ01 must carry its station and exactly two turbines, and SetEquals ignores
            // their order.
            var turbinePic = pics.Single(p => p.PicName == "MHS_FJ01");
            Assert.Equal("MHS_FDC", turbinePic.StationId);
            Assert.True(turbinePic.Windturbines.SetEquals(new[] { "MH01_001", "MH01_002" }));
            // A picture that lists no turbines yields an empty set, not null.
            Assert.Empty(pics.Single(p => p.PicName == "MHS_ZM").Windturbines);
        }
    }
}

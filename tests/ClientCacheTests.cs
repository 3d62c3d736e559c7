/*
 * Checks two lookups of the shared ClientCache.Instance with xUnit. Each test sets the list it
 * uses to null before and after, so the other test, working on the same instance, starts with that
 * list null; xUnit runs the tests of one class one after another. The dictionary lookup gives null
 * for a null list, and otherwise only the enabled items of the category in ascending OrderNo. The
 * snapshot lookup finds an alert by its SnapID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYTERIA.Data;
using Xunit;

namespace SYTERIA.IFIXControls.Tests
{
    public class ClientCacheTests
    {
        [Fact]
        public void DataDictByCategoryKeepsEnabledItemsInOrder()
        {
            var cache = ClientCache.Instance;
            cache.DataDict = null;
            Assert.Null(cache.GetDataDictByCategory("windturbine"));

            cache.DataDict = new List<DictItem>
            {
                new DictItem { Category = "windturbine", Code = "bj", OrderNo = 2, Enabled = true },
                new DictItem { Category = "windturbine", Code = "fdj", OrderNo = 1, Enabled = true },
                new DictItem { Category = "windturbine", Code = "old", OrderNo = 0, Enabled = false },
                new DictItem { Category = "GF", Code = "nbq", OrderNo = 1, Enabled = true }
            };
            // fdj (OrderNo 1) comes before bj (2). old is dropped because it is disabled, even
            // though its OrderNo is 0, and the GF item is dropped by its category.
            Assert.Equal(new[] { "fdj", "bj" }, cache.GetDataDictByCategory("windturbine").Select(d => d.Code));
            // An unknown category gives an empty sequence, not null.
            Assert.Empty(cache.GetDataDictByCategory("SYZ"));
            cache.DataDict = null;
        }

        [Fact]
        public void SnapByIdCopiesTheCachedAlert()
        {
            var cache = ClientCache.Instance;
            cache.AlertInfos = null;
            Assert.Null(cache.GetSnapById(1001));

            var time = new DateTime(2026, 12, 1, 8, 30, 0);
            cache.AlertInfos = new List<AlertInfo>
            {
                new AlertInfo { Id = 1, SnapID = 1001, ObjectId = "MH01_001", StationId = "MHS_FDC", WindturbineId = "MH01_001",
                    Category1 = "windturbine", Category2 = "fdj", Rank = "5", AlertText = "发电机轴承温度超限",
                    IsConfirmed = true, ConfirmTime = time, LastUpdateTime = time, IFixPicture = "MHS_FJ01" }
            };
            var snap = cache.GetSnapById(1001);
            Assert.Equal(1001, snap.Id);
            Assert.Equal("MH01_001", snap.ObjectId);
            Assert.Equal("MHS_FDC", snap.StationId);
            Assert.Equal("fdj", snap.Category2);
            Assert.Equal("5", snap.Rank);
            Assert.True(snap.IsConfirmed);
            Assert.Equal(time, snap.ConfirmTime);
            Assert.Equal("MHS_FJ01", snap.IFixPicture);
            // 1 is the alert's Id, not a SnapID, so nothing is found.
            Assert.Null(cache.GetSnapById(1));
            cache.AlertInfos = null;
        }
    }
}

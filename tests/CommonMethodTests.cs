/*
 * Checks two CommonMethod helpers: DayOfWeek gives the Chinese weekday name, and
 * GetFileNameNoExtend drops the folder and extension from both backslash and slash paths.
 */
using System;
using SYTERIA.Data;
using Xunit;

namespace SYTERIA.IFIXControls.Tests
{
    public class CommonMethodTests
    {
        [Fact]
        public void DayOfWeekIsChinese()
        {
            // These are consecutive days, a Monday and the Sunday before it, so both ends of the
            // week are covered.
            Assert.Equal("星期一", CommonMethod.DayOfWeek(new DateTime(2026, 12, 14)));
            Assert.Equal("星期日", CommonMethod.DayOfWeek(new DateTime(2026, 12, 13)));
        }

        [Theory]
        [InlineData(@"C:\Program Files\Tools\Viewer.exe", "Viewer")]
        [InlineData("/usr/bin/tool", "tool")]
        public void FileNameLosesFolderAndExtension(string path, string name)
        {
            Assert.Equal(name, CommonMethod.GetFileNameNoExtend(path));
        }
    }
}

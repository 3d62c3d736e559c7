/*
 * Checks PaginationConfig with 27 as the second argument: 27 items make one page and 28 make two.
 * With 60 items, page 1 is selected first and page 3 is the last.
 */
using SYTERIA.Alert.IFIXControls;
using Xunit;

namespace SYTERIA.IFIXControls.Tests
{
    public class PaginationConfigTests
    {
        [Fact]
        public void PagingStaysWithinThePages()
        {
            Assert.Equal(1, new PaginationConfig(27, 27).NumberOfPages);
            Assert.Equal(2, new PaginationConfig(28, 27).NumberOfPages);

            var config = new PaginationConfig(60, 27);
            Assert.Equal(1, config.NumberOfPageSelected);
            Assert.False(config.CanGoPrevious);
            Assert.True(config.CanGoNext);

            config.PageSelected = new PageItem("3", true, true);
            Assert.Equal(3, config.NumberOfPageSelected);
            Assert.True(config.CanGoPrevious);
            // Page 3 is the last of three, so there is no next page.
            Assert.False(config.CanGoNext);
        }
    }
}

/*
 * Holds paging state: a total count, a page size and a 1-based current page that starts at 1. From
 * these it derives the page count and whether previous or next is allowed; setting PageSelected
 * jumps to the page its Page text names.
 */
namespace SYTERIA.Alert.IFIXControls
{
    /// <summary>
    /// 分页设置
    /// </summary>
    public class PaginationConfig
    {
        public PaginationConfig(int itemsCounted, int pageSize)
        {
            this.ItemsCounted = itemsCounted;
            this.PageSize = pageSize;
            this.NumberOfPageSelected = 1;
        }

        /// <summary>
        /// 记录总数
        /// </summary>
        public int ItemsCounted { get; set; }

        /// <summary>
        /// 每页记录数
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// 当前页码，从1开始
        /// </summary>
        public int NumberOfPageSelected { get; set; }

        /// <summary>
        /// 总页数
        /// </summary>
        public int NumberOfPages
        {
            // Rounds up: 25 items at 10 per page give 3 pages, and 0 items give 0. A PageSize of 0
            // throws DivideByZeroException.
            get { return (ItemsCounted + PageSize - 1) / PageSize; }
        }

        public bool CanGoPrevious
        {
            get { return NumberOfPageSelected > 1; }
        }

        public bool CanGoNext
        {
            get { return NumberOfPageSelected < NumberOfPages; }
        }

        private PageItem pageSelected;

        /// <summary>
        /// 选中的页，设置时转到该页
        /// </summary>
        public PageItem PageSelected
        {
            get { return pageSelected; }
            set
            {
                pageSelected = value;
                // pageSelected is stored before parsing, so non-numeric Page text throws with the
                // field already changed and the page number kept.
                this.NumberOfPageSelected = int.Parse(value.Page);
            }
        }
    }
}

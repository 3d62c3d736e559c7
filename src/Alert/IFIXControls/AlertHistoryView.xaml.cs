/*
 * Shows a paged list of historical alerts for a date range and a set of filters, fetched page by
 * page from an alert service client. The date pickers and combo boxes only store their choices in
 * fields. The query, page buttons and page number items all go through NavigateToPage, which
 * builds a comma-separated filter with CreateFilter and asks the service for one page and the
 * total count. That count goes into pageConfig, and CalculatePaginator then rebuilds the page
 * number items, wiring each clickable one back to NavigateToPage. Double-clicking a row exposes
 * that alert through properties and an event.
 */
using SYTERIA.Data;
using SYTERIA.IFIXControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SYTERIA.Alert.IFIXControls
{
    /// <summary>
    /// Interaction logic for AlertHistoryView.xaml
    /// </summary>
    public partial class AlertHistoryView : UserControl
    {
        /// <summary>
        /// Created lazily by NavigateToPage and reused between queries.
        /// </summary>
        SYTERIA.IFIXControls.AlertServiceClient asc = null;

        /// <summary>
        /// Midnight of the last day to include; CreateFilter sends the day after it, so that whole
        /// day is covered.
        /// </summary>
        private DateTime endDt;

        /// <summary>
        /// Midnight of the first day to include; the date handlers keep it no later than endDt.
        /// </summary>
        private DateTime startDt;

        public AlertHistoryView()
        {
            InitializeComponent();
            InitData();
        }

        /// <summary>
        /// These filter fields start empty, meaning no restriction on that field, and CreateFilter
        /// writes each into its own slot of the filter string.
        /// </summary>
        string station = string.Empty;

        string rank = string.Empty;

        string category = string.Empty;

        string category2 = string.Empty;

        string status = string.Empty;

        public void InitData()
        {
            // Formatting without a time and parsing it back gives today at midnight, so the
            // default range is the seven days before today.
            endDt = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00");
            startDt = endDt.AddDays(-7);
            dpStart.Text = startDt.ToString("yyyy年MM月dd日");
            dpEnd.Text = endDt.ToString("yyyy年MM月dd日");

            dpStart.DisplayDate = startDt;
            dpEnd.DisplayDate = endDt;

            // Limits each picker's calendar so the start cannot be browsed past the end and the
            // end not before the start.
            dpStart.DisplayDateEnd = endDt;
            dpEnd.DisplayDateStart = startDt;

            // pageConfig must exist before NavigateToPage, which reads it and writes the returned
            // item count into it.
            pageConfig = new PaginationConfig(0, 27);
            NavigateToPage(1);
        }

        #region === 筛选条件变化联动 ====

        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // A new query always restarts at page 1, since the old page number may not exist under
            // the new filters.
            pageConfig.NumberOfPageSelected = 1;
            NavigateToPage(1);
        }

        /// <summary>
        /// 切换分类时，重新加载该分类
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // AlertList stays null until InitializeComponent has connected it, so selection events
            // raised while the XAML loads are ignored.
            if (AlertList == null)
                return;

            ComboBoxItem typeItem = this.cmbCategory.SelectedItem as ComboBoxItem;
            if (typeItem != null && typeItem.Tag != null)
            {
                category = typeItem.Tag.ToString();
            }
            else
            {
                category = string.Empty;
            }

            // The second category list depends on the first, so it is rebuilt every time the first
            // changes.
            ResetCmbCategory2(this.category);
        }

        private void ResetCmbCategory2(string category)
        {
            // Clearing raises cmbCategory2_SelectionChanged with no selection, which resets
            // category2 to empty.
            cmbCategory2.Items.Clear();
            // The "全部" item has no Tag, so selecting it means no second-category filter.
            ComboBoxItem item = new ComboBoxItem();
            item.Content = "全部";
            cmbCategory2.Items.Add(item);

            if (!string.IsNullOrWhiteSpace(category))
            {
                IList<DictItem> dictList = ClientCache.Instance.GetDataDictByCategory(category);
                if (dictList != null)
                {
                    foreach (var di in dictList)
                    {
                        ComboBoxItem subItem = new ComboBoxItem();
                        subItem.Content = di.Name;
                        // The whole DictItem is kept so the selection handler can read its Code.
                        subItem.Tag = di;
                        cmbCategory2.Items.Add(subItem);
                    }
                }
            }

            // Selecting the tagless first item leaves category2 empty until the user picks a
            // subcategory.
            cmbCategory2.SelectedItem = item;
        }

        /// <summary>
        /// 切换分类二时，更新筛选条件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbCategory2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (AlertList == null)
                return;

            ComboBoxItem typeItem = this.cmbCategory2.SelectedItem as ComboBoxItem;
            if (typeItem != null && typeItem.Tag != null)
            {
                // If the Tag is not a DictItem, category2 keeps its previous value.
                DictItem d = typeItem.Tag as DictItem;
                if (d != null)
                {
                    category2 = d.Code;
                }
            }
            else
            {
                category2 = string.Empty;
            }
        }

        private void cmbRank_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (AlertList == null)
                return;

            ComboBoxItem typeItem = this.cmbRank.SelectedItem as ComboBoxItem;
            if (typeItem != null && typeItem.Tag != null)
            {
                rank = typeItem.Tag.ToString();
            }
            else
            {
                rank = string.Empty;
            }
        }

        private void cmbStation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (AlertList == null)
                return;

            ComboBoxItem typeItem = this.cmbStation.SelectedItem as ComboBoxItem;
            if (typeItem != null && typeItem.Tag != null)
            {
                station = typeItem.Tag.ToString();
            }
            else
            {
                station = string.Empty;
            }
        }

        private void cmbConfirmStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (AlertList == null)
                return;

            ComboBoxItem typeItem = this.cmbConfirmStatus.SelectedItem as ComboBoxItem;
            if (typeItem != null && typeItem.Tag != null)
            {
                status = typeItem.Tag.ToString();
            }
            else
            {
                status = string.Empty;
            }
        }

        private void dpStart_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Nothing is checked or stored while either picker is empty.
            if (dpStart.SelectedDate == null || dpEnd.SelectedDate == null)
                return;

            // An inverted range is refused with a message, and startDt keeps its last valid value.
            if (dpStart.SelectedDate > dpEnd.SelectedDate)
            {
                MessageBox.Show("开始日期不能大于截止日期！");
                return;
            }

            else
            {
                startDt = dpStart.SelectedDate.Value;
                // Moves the end picker's lower limit along with the new start.
                dpEnd.DisplayDateStart = startDt;
            }

        }

        private void dpEnd_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dpStart.SelectedDate == null || dpEnd.SelectedDate == null)
                return;

            if (dpEnd.SelectedDate < dpStart.SelectedDate)
            {
                // As with the start picker, endDt stays unchanged when the range would be
                // inverted.
                MessageBox.Show("截止日期不能小于开始日期！");
                return;
            }

            else
            {
                endDt = dpEnd.SelectedDate.Value;
                // Moves the start picker's upper limit along with the new end.
                dpStart.DisplayDateEnd = endDt;
            }
        }

        #endregion

        /// <summary>
        /// 选中某一行的记录
        /// </summary>
        public AlertInfo SelectedAlertInfo
        {
            get;
            set;
        }

        public string ObjectId
        {
            get;
            set;
        }

        public event EventHandler AlertItemDoubleClick;
        private void AlertList_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ListView view = sender as ListView;

            if (view != null)
            {
                AlertInfo info = view.SelectedItem as AlertInfo;
                if (info != null)
                {
                    // Both properties are set before the event is raised so that handlers can read
                    // them; the alert itself is passed as the sender.
                    this.ObjectId = info.ObjectId;
                    this.SelectedAlertInfo = info;
                    if (AlertItemDoubleClick != null)
                        AlertItemDoubleClick(info, e);
                }
            }
        }

        private void PrePage_Click(object sender, RoutedEventArgs e)
        {
            if (pageConfig.CanGoPrevious)
            {
                // CanGoPrevious guards the decrement, and the page number changes before the
                // fetch, which asks for that page.
                pageConfig.NumberOfPageSelected--;
                NavigateToPage(pageConfig.NumberOfPageSelected);
            }
        }

        private void NextPage_Click(object sender, RoutedEventArgs e)
        {
            if (pageConfig.CanGoNext)
            {
                pageConfig.NumberOfPageSelected++;
                NavigateToPage(pageConfig.NumberOfPageSelected);
            }
        }

        private void FirstPage_Click(object sender, RoutedEventArgs e)
        {
            // The page number is set before navigating so CalculatePaginator marks the right item
            // as current.
            pageConfig.NumberOfPageSelected = 1;
            NavigateToPage(1);
        }

        private void LastPage_Click(object sender, RoutedEventArgs e)
        {
            pageConfig.NumberOfPageSelected = pageConfig.NumberOfPages;
            NavigateToPage(pageConfig.NumberOfPages);
        }

        public List<PageItem> GetPagesList()
        {
            // Returns a fixed set of five items, labelled 1 to 5 with 1 as current, and none has a
            // PageSelected handler attached.
            var list = new List<PageItem>();
            list.Add(new PageItem("1", true, true));

            for (int i = 2; i <= 5; i++)
            {
                list.Add(new PageItem(i.ToString(), false, true));
            }
            return list;
        }

        #region 分页

        private List<PageItem> pageList;

        private PaginationConfig pageConfig;
        #endregion

        /// <summary>
        /// Builds the page number items for the current page and page count; each clickable item is
        /// subscribed to PageSelectedChanged.
        /// </summary>
        private List<PageItem> CalculatePaginator()
        {
            var pages = new List<PageItem>();

            // Pages are shown in windows of 12, labelled from a 0-based counter. Beyond the first
            // window the start moves back 2, so the last two pages of the previous window stay
            // visible. Page 13 gives 12, then 10, and shows pages 11 to 22. Page 5 gives 0 and
            // shows pages 1 to 12. Page 23 would fall just past 11 to 22, so it moves on to 23 to 34.
            int firstPage = ((int)Math.Floor(pageConfig.NumberOfPageSelected / 12.0)) * 12;
            if (firstPage > 0)
                firstPage -= 2;
            if (pageConfig.NumberOfPageSelected > firstPage + 12)
                firstPage += 12;

            int howManyPagesEncountered = firstPage;
            // Stops after at most 12 items and never past the last page; with a page count of zero
            // the list stays empty.
            while (howManyPagesEncountered < (firstPage + Math.Min(12, pageConfig.NumberOfPages)) && howManyPagesEncountered < pageConfig.NumberOfPages)
            {
                bool isCurrentPage = false;

                if (pageConfig.NumberOfPageSelected == howManyPagesEncountered + 1)
                    isCurrentPage = true;

                var pageItem = new PageItem((howManyPagesEncountered + 1).ToString(), isCurrentPage, true);
                pageItem.PageSelected += new EventHandler(PageSelectedChanged);

                pages.Add(pageItem);

                howManyPagesEncountered++;
            }

            // With 30 pages and page 5 selected, the loop ends at 12, so "..." and a direct link
            // to page 30 follow. The page count check comes first, so an empty list is never
            // indexed.
            if (pageConfig.NumberOfPages > 12 && int.Parse(pages[pages.Count - 1].Page) != pageConfig.NumberOfPages)
            {
                // The ellipsis is not clickable and gets no handler.
                pages.Add(new PageItem("...", false, false));

                var lastPage = new PageItem(pageConfig.NumberOfPages.ToString(), false, true);
                pages.Add(lastPage);

                lastPage.PageSelected += new EventHandler(PageSelectedChanged);
            }
            return pages;
        }

        private void PageSelectedChanged(object sender, EventArgs args)
        {
            // Navigation then uses whatever NumberOfPageSelected holds once the clicked item is
            // assigned.
            pageConfig.PageSelected = (PageItem)sender;

            NavigateToPage(pageConfig.NumberOfPageSelected);
        }

        private void ResetPaginator()
        {
            if (pageList != null)
            {
                foreach (var page in pageList)
                {
                    // A new delegate for the same method and target is equal to the one added, so
                    // this removal detaches the old items before the list is replaced.
                    page.PageSelected -= new EventHandler(PageSelectedChanged);
                }
            }
        }

        private void NavigateToPage(int pageToNavigate)
        {
            try
            {
                // Old items are detached first so that they cannot trigger navigation once the
                // list is replaced.
                ResetPaginator();

                // The service client is created once and reused for later pages, until it faults.
                if (asc == null || asc.State == System.ServiceModel.CommunicationState.Faulted)
                    asc = AlertServiceClientFactory.CreateAlertServiceClient();

                string filter = CreateFilter();
                int count = 0;
                // Returns one page of rows and sets count to the total number of matches across
                // all pages.
                var filterList = asc.GetAlertInfosPage(filter, pageToNavigate, pageConfig.PageSize, ref count);

                AlertList.ItemsSource = filterList;
                // ItemsCounted is set before CalculatePaginator, which reads the page count from
                // pageConfig.
                pageConfig.ItemsCounted = count;
                pageList = CalculatePaginator();
                icPages.ItemsSource = pageList;
            }
            catch (Exception)
            {
                // Any failure, from creating the client or from the call, ends here, and the list
                // keeps its previous rows.
                MessageBox.Show("历史告警查询失败！");
            }
        }

        private string CreateFilter()
        {
            // Seven comma-separated fields in a fixed order: start day, the day after the end day,
            // station, rank, category, second category and confirm status. Empty fields are sent
            // as empty slots.
            return string.Format("{0},{1},{2},{3},{4},{5},{6}",
                this.startDt.ToString("yyyy-MM-dd"),
                this.endDt.AddDays(1).ToString("yyyy-MM-dd"),
                this.station,
                this.rank,
                this.category,
                this.category2,
                this.status);
        }
    }
}

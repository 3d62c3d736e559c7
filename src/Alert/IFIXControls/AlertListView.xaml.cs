/*
 * Shows the cached alerts in a list filtered by station, rank, first and second category,
 * confirmation status and a text filter, and lets the user confirm one alert, all alerts or every
 * alert now shown. Each selection handler copies its combo box Tag into a filter field and calls
 * LoadData, which filters ClientCache.Instance.AlertInfos again and binds the result. A 3-second
 * timer also calls LoadData, so cache changes made elsewhere appear. The isReady flag lets
 * ShowAlertList change several filters with one reload at the end, and isLoading stops nested
 * reloads. Confirm actions call the alert service first, then mark the cached copies so the list
 * and MediaManager update without waiting for a fresh cache.
 */
using SYTERIA.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using SYTERIA.IFIXControls;
using System.Windows.Threading;

namespace SYTERIA.Alert.IFIXControls
{
    /// <summary>
    /// AlertListView.xaml 的交互逻辑
    /// </summary>
    public partial class AlertListView : UserControl
    {
        /// <summary>
        /// Drives the periodic refresh; DeActive stops it and Active restarts it after an immediate
        /// reload.
        /// </summary>
        private DispatcherTimer timer;
        public AlertListView()
        {
            InitializeComponent();
            timer = new System.Windows.Threading.DispatcherTimer() { Interval = new TimeSpan(0, 0, 0, 3, 0) };
            timer.Tick += new EventHandler(timer_tick);
            // Set here so timer ticks and filter events after construction can load; ShowAlertList
            // clears it while it resets the filters.
            isReady = true;
            timer.Start();
        }

        void timer_tick(object sender, EventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// Confirms the single alert whose id is in the clicked button's CommandParameter.
        /// </summary>
        private void btnConfirm_Click(object sender, EventArgs e)
        {
            Button b = sender as Button;
            if (b != null)
            {
                try
                {
                    var s = b.CommandParameter.ToString();
                    var id = 0L;
                    // If the parameter does not parse, id stays 0 and ConfirmAlert is called with
                    // 0; a null CommandParameter throws above and the empty catch ends the handler
                    // silently.
                    long.TryParse(s, out id);
                    // The client is created on first use and then reused by every confirm path,
                    // until it faults.
                    if (asc == null || asc.State == System.ServiceModel.CommunicationState.Faulted) asc = AlertServiceClientFactory.CreateAlertServiceClient();
                    // If this call throws, the button stays visible and the cache is not touched,
                    // because control jumps straight to the catch.
                    asc.ConfirmAlert(id);
                    // Hidden rather than Collapsed, so the button still takes its layout space.
                    b.Visibility = Visibility.Hidden;
                    //本地数据处理
                    var info = ClientCache.Instance.AlertInfos;
                    if (info != null)
                    {
                        // Every cached entry with this id is marked, in case the cache holds more
                        // than one.
                        var items = info.Where(a => a.Id == id).ToList();
                        if (items != null)
                        {
                            foreach (var item in items) item.IsConfirmed = true;
                        }
                    }
                    // Reloading applies the status filter again, so while the unconfirmed filter
                    // is active the confirmed row drops out of the list.
                    LoadData();
                    MediaManager.Instance.UpdateAlertMediaStatus();
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// 全确认
        /// </summary>
        public void ConfirmAll()
        {
            try
            {
                if (asc == null || asc.State == System.ServiceModel.CommunicationState.Faulted) asc = AlertServiceClientFactory.CreateAlertServiceClient();
                // Confirms everything on the server, then replaces the whole cache with the
                // server's list instead of marking entries locally.
                asc.ConfirmAllAlert();
                // Clearing first matters because LoadAlertSnaps binds nothing when the new cache
                // is null or empty, and the old rows would otherwise stay on screen.
                AlertList.ItemsSource = null;
                ClientCache.Instance.AlertInfos = asc.GetAlertInfos();
                LoadData();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Opens the list for a category pair: it clears the text filter, sets station and rank to
        /// all and status to unconfirmed, then selects first category c1 and, when given, second
        /// category c2.
        /// </summary>
        public void ShowAlertList(string c1, string c2)
        {
            // While isReady is false, the text and selection events raised below only update their
            // filter fields, and LoadData returns early until the single call at the end.
            isReady = false;
            txtFilter.Text = string.Empty;
            cmbStation.SelectedItem = stationAllItem;
            cmbRank.SelectedItem = rankAllItem;
            cmbConfirmStatus.SelectedItem = itemUnconfirmed;
            if (string.IsNullOrWhiteSpace(c1))
            {
                cmbCategory.SelectedItem = category1AllItem;
            }
            else
            {
                foreach (ComboBoxItem item in cmbCategory.Items)
                {
                    // Tags are compared as objects, so only a string Tag equal to c1 matches; if
                    // none matches, the previously selected category stays.
                    if (c1.Equals(item.Tag))
                    {
                        cmbCategory.SelectedItem = item;
                        break;
                    }
                }
                // An unchanged first category rebuilds nothing, so the second goes back to all here.
                cmbCategory2.SelectedIndex = 0;
                // c2 is matched against the Code of each DictItem Tag that ResetCmbCategory2 put
                // in the list; if nothing matches, the all item at index 0 stays selected.
                if (!string.IsNullOrWhiteSpace(c2))
                {
                    foreach (ComboBoxItem item in cmbCategory2.Items)
                    {
                        DictItem dict = item.Tag as DictItem;
                        if (dict != null)
                        {
                            if (c2.Equals(dict.Code))
                            {
                                cmbCategory2.SelectedItem = item;
                                break;
                            }
                        }
                    }
                }
            }
            isReady = true;
            LoadData();
        }

        /// <summary>
        /// 按下关键字搜索
        /// </summary>
        /// <param name="filter"></param>
        public void ShowAlertList(string filter)
        {
            // Keyword search: every combo box is set to its all item, including confirmation
            // status, so only the keyword limits what is shown.
            isReady = false;
            // Setting the text raises txtFilter_TextChanged, which stores the trimmed keyword in
            // the filter field while isReady is still false.
            txtFilter.Text = filter;
            cmbStation.SelectedItem = stationAllItem;
            cmbRank.SelectedItem = rankAllItem;
            cmbConfirmStatus.SelectedItem = statusAllItem;
            cmbCategory.SelectedItem = category1AllItem;
            cmbCategory2.SelectedItem = category2AllItem;
            isReady = true;
            LoadData();
        }

        public void DeActive()
        {
            timer.Stop();
        }

        public void Active()
        {
            // Reloads at once instead of waiting up to 3 seconds for the next tick.
            LoadData();
            timer.Start();
        }

        /// <summary>
        /// Set while LoadData runs, so a nested call returns at once.
        /// </summary>
        private bool isLoading = false;
        /// <summary>
        /// LoadData does nothing while this is false: before the constructor finishes and while
        /// ShowAlertList resets the filters.
        /// </summary>
        private bool isReady = false;
        private AlertServiceClient asc = null;
        /// <summary>
        /// The last filtered, sorted list bound to AlertList; btnConfirmAll_Click confirms exactly
        /// these alerts.
        /// </summary>
        private IList<AlertInfo> results = null;
        void LoadData()
        {
            //预防重入
            if (isLoading) return;
            if (!isReady) return;
            isLoading = true;
            try
            {
                // Exceptions from filtering or binding are swallowed, for example a null AlertText
                // while a text filter is set, and the previous list stays on screen.
                LoadAlertSnaps(status);
            }
            catch (Exception)
            { }
            finally
            { isLoading = false; }
        }
        /// <summary>
        /// Current filter values taken from the combo box Tags and the text box; an empty string
        /// means that field is not filtered.
        /// </summary>
        private string station = string.Empty;
        private string rank = string.Empty;
        private string category = string.Empty;
        private string category2 = string.Empty;
        private string filter = string.Empty;
        private string status = string.Empty;
        /// <summary>
        /// Adds a condition only for each non-blank field, so blank means all. Status "0" keeps
        /// unconfirmed alerts, "2" or blank keeps everything, and any other value keeps confirmed
        /// ones. Example: station "S1" with status "0" shows only the unconfirmed alerts of S1,
        /// newest LastUpdateTime first.
        /// </summary>
        private void LoadAlertSnaps(string status)
        {
            var infos = ClientCache.Instance.AlertInfos;
            // When the cache is null or empty nothing is bound, so the list keeps whatever it
            // showed last.
            if (infos != null && infos.Count > 0)
            {
                var ieResults = infos.AsQueryable();
                if (!string.IsNullOrWhiteSpace(station))
                {
                    ieResults = ieResults.Where(q => q.StationId == station);
                }
                if (!string.IsNullOrWhiteSpace(rank))
                {
                    ieResults = ieResults.Where(q => q.Rank == rank);
                }
                if (!string.IsNullOrWhiteSpace(category))
                {
                    ieResults = ieResults.Where(q => q.Category1 == category);
                }
                if (!string.IsNullOrWhiteSpace(category2))
                {
                    ieResults = ieResults.Where(q => q.Category2 == category2);
                }
                if (!string.IsNullOrWhiteSpace(status) && status != "2")
                {
                    var isConfirmed = status != "0";
                    ieResults = ieResults.Where(q => q.IsConfirmed == isConfirmed);
                }
                if (!string.IsNullOrWhiteSpace(filter))
                {

                    // Case-sensitive substring match on alert text, station name or object name.
                    ieResults = ieResults.Where(q => q.AlertText.Contains(filter) || q.StationName.Contains(filter) || q.ObjectName.Contains(filter));
                }
                if (ieResults != null)
                {
                    // Materialized into a list so results stays fixed until the next reload.
                    results = ieResults.OrderByDescending(q => q.LastUpdateTime).ToList();
                    AlertList.ItemsSource = results;
                }
            }
        }
        private void txtFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Returns while AlertList is still null, so no filter is stored or applied before the
            // list exists.
            if (AlertList == null) return;
            this.filter = txtFilter.Text.Trim();
            LoadData();
        }
        private void cmbCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (AlertList == null) return;
            var item = cmbCategory.SelectedItem as ComboBoxItem;
            if (item == null || item.Tag == null)
                category = string.Empty;
            else category = item.Tag.ToString();
            // Rebuilding selects the new all item, which raises cmbCategory2_SelectionChanged and
            // clears category2, so the reload sees the new category with no old subcategory.
            ResetCmbCategory2(category);
            LoadData();
        }
        /// <summary>
        /// Fills the second-category box with an untagged all item followed by one item per
        /// DictItem of the given category, each tagged with its DictItem; a blank category gives
        /// only the all item.
        /// </summary>
        private void ResetCmbCategory2(string category)
        {
            cmbCategory2.Items.Clear();
            var itemCategoryAll = new ComboBoxItem();
            itemCategoryAll.Content = "全部";
            cmbCategory2.Items.Add(itemCategoryAll);
            if (!string.IsNullOrWhiteSpace(category))
            {
                var dicts = ClientCache.Instance.GetDataDictByCategory(category);
                if (dicts != null)
                {
                    foreach (var dict in dicts)
                    {
                        var subCategory = new ComboBoxItem();
                        subCategory.Content = dict.Name;
                        subCategory.Tag = dict;
                        cmbCategory2.Items.Add(subCategory);
                    }
                }
            }
            cmbCategory2.SelectedItem = itemCategoryAll;
        }

        private void cmbCategory2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (AlertList == null) return;
            var item = cmbCategory2.SelectedItem as ComboBoxItem;
            if (item == null || item.Tag == null)
                category2 = string.Empty;
            else
            {
                // A Tag that is not a DictItem leaves category2 at its previous value.
                var d = item.Tag as DictItem;
                if (d != null)
                    category2 = d.Code;
            }
            LoadData();
        }

        private void cmbRank_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (AlertList == null) return;
            var item = cmbRank.SelectedItem as ComboBoxItem;
            if (item == null || item.Tag == null)
                rank = string.Empty;
            else rank = item.Tag.ToString();
            LoadData();
        }

        private void cmbStation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (AlertList == null) return;
            var item = cmbStation.SelectedItem as ComboBoxItem;
            if (item == null || item.Tag == null)
                station = string.Empty;
            else station = item.Tag.ToString();
            LoadData();
        }

        private void cmbConfirmStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (AlertList == null) return;
            var item = cmbConfirmStatus.SelectedItem as ComboBoxItem;
            // The Tag is kept as text; LoadAlertSnaps reads "0" as unconfirmed and "2" as all.
            if (item == null || item.Tag == null)
                status = string.Empty;
            else status = item.Tag.ToString();
            LoadData();
        }

        /// <summary>
        /// 返回双击控件绑定数据
        /// </summary>
        public AlertSnap SelectedAlertSnap { get; set; }

        /// <summary>
        /// 返回双击项目的objectId
        /// </summary>
        public string ObjectId { get; set; }

        public event EventHandler AlertItemDoubleClick;
        /// <summary>
        /// Looks up the snap for the double-clicked alert by SnapID. ObjectId and SelectedAlertSnap
        /// are set and AlertItemDoubleClick is raised, with the snap as sender, only when the cache
        /// has that snap.
        /// </summary>
        private void AlertList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var listView = sender as ListView;
            if (listView != null)
            {
                var item = listView.SelectedItem as AlertInfo;
                if (item == null) return;
                var snap = ClientCache.Instance.GetSnapById(item.SnapID);
                if (snap != null)
                {
                    ObjectId = snap.ObjectId;
                    SelectedAlertSnap = snap;
                    if (AlertItemDoubleClick != null)
                        AlertItemDoubleClick(snap, e);
                }
            }
        }

        private void btnConfirmAll_Click(object sender, RoutedEventArgs e)
        {
            // Nothing to confirm when the shown list is empty or has never been loaded.
            if (results == null || results.Count == 0) return;
            try
            {
                // Confirms every alert now shown, then marks the cached copies as btnConfirm_Click does.
                var ids = results.Select(a => a.Id).ToList();
                if (asc == null || asc.State == System.ServiceModel.CommunicationState.Faulted) asc = AlertServiceClientFactory.CreateAlertServiceClient();
                // The service takes the ids as strings.
                asc.ConfirmAlertPage(ids.Select(id => id.ToString()).ToArray());
                var info = ClientCache.Instance.AlertInfos;
                if (info != null)
                {
                    foreach (var item in info.Where(a => ids.Contains(a.Id))) item.IsConfirmed = true;
                }
                LoadData();
                MediaManager.Instance.UpdateAlertMediaStatus();
            }
            catch (Exception)
            { }
        }


    }
}

/*
 * Ties the alert page's child views together and hands the user's choices on to the hosting
 * application. Clicks on the light plate or the ranking list filter the alert list and switch the
 * tab to it. A double-click in the alert list or the history view stores the chosen alert as the
 * selection and raises AlertSnapDoubleClick. The host then reads the selection's ids, names,
 * picture and tag through the read-only properties. InitData starts the shared background poller
 * that fills ClientCache. Active and DeActive are passed on to the four child views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using SYTERIA.Data;
using SYTERIA.IFIXControls;
using System.Windows.Threading;

namespace SYTERIA.Alert.IFIXControls
{
    /// <summary>
    /// Shell.xaml 的交互逻辑
    /// </summary>
    public partial class Shell : UserControl
    {
        DispatcherTimer timer;
        /// <summary>
        /// Raised with the selected alert's ObjectId string as sender, not with the AlertSnap
        /// itself.
        /// </summary>
        public event EventHandler AlertSnapDoubleClick;
        /// <summary>
        /// The three navigation events are raised by their buttons, passing on the button and its
        /// routed event args.
        /// </summary>
        public event EventHandler NavToHomeClick;
        public event EventHandler NavToMatrixClick;
        public event EventHandler NavToFJQTYPClick;
        public Shell()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 由加载者在控件初始化后调用
        /// </summary>
        public void InitData()
        {
            // Start returns at once while the worker's loop is marked running, so calling InitData
            // again does not normally start a second polling thread.
            AlertBackWorker.Instance.Start();
        }

        /// <summary>
        /// 应用进入时调用
        /// </summary>
        public void Active()
        {
            // Each child view is activated in turn; an exception from one leaves the ones after it
            // untouched.
            lightPlate.Active();
            alertListView.Active();
            stationPieChart.Active();
            rankingList.Active();
        }

        /// <summary>
        /// 应用退出时调用
        /// </summary>
        public void DeActive()
        {
            lightPlate.DeActive();
            alertListView.DeActive();
            stationPieChart.DeActive();
            rankingList.DeActive();
        }

        private void LightPlate_AlertBlockClick(object sender, EventArgs e)
        {
            // The light plate reports the clicked AlertBlock as sender; any other sender is
            // ignored.
            AlertBlock block = sender as AlertBlock;
            if (block != null)
            {
                // The list is filtered before the tab is switched, so the tab opens already
                // showing the block's two categories.
                alertListView.ShowAlertList(block.Category1, block.Category2);
                MainTab.SelectedItem = tabAlertListView;
            }
        }

        private void rankingList_RankItemDoubleClick(object sender, EventArgs e)
        {
            // The ranking list passes the station id string as sender; a null, empty or blank id
            // changes nothing.
            string stationId = sender as string;
            if (!string.IsNullOrWhiteSpace(stationId))
            {
                alertListView.ShowAlertList(stationId);
                MainTab.SelectedItem = tabAlertListView;
            }
        }

        AlertSnap _selectedAlertSnap;
        /// <summary>
        /// Never returns null: while no alert has been picked, or after null is assigned, an empty
        /// AlertSnap is created, so the properties below need no null check and give the empty
        /// snap's values.
        /// </summary>
        public AlertSnap SelectedAlertSnap
        {
            get {
                if (_selectedAlertSnap == null) _selectedAlertSnap = new AlertSnap();
                return _selectedAlertSnap; 
            }
            set { _selectedAlertSnap = value; }
        }
        private void alertListView_AlertItemDoubleClick(object sender, EventArgs e)
        {
            try
            {
                AlertSnap clickedItem = sender as AlertSnap;
                if (clickedItem != null)
                {
                    // The selection is stored before the event is raised, so handlers can read
                    // PicName, TagName and the id properties for this alert.
                    _selectedAlertSnap = clickedItem;
                    // With no subscriber the event is null and the call throws; the empty catch
                    // ends the handler quietly, and the selection stays stored.
                    AlertSnapDoubleClick(clickedItem.ObjectId, e);
                }
            }
            catch { }
        }

        /// <summary>
        /// Convert2Snap returns null for a null or non-AlertInfo sender, and the list handler then
        /// ignores it.
        /// </summary>
        private void alertHistoryView_AlertItemDoubleClick(object sender, EventArgs e)
        {
            // The history view passes the AlertInfo; it is handed on as a snap like the list's.
            alertListView_AlertItemDoubleClick(ClientCache.Instance.Convert2Snap(sender as AlertInfo), e);
        }

        /// <summary>
        /// These properties read the current selection, so they only change after a double-click in
        /// the list or history view.
        /// </summary>
        public string Category1
        {
            get { return SelectedAlertSnap.Category1; }
        }
        public string Category2
        {
            get { return SelectedAlertSnap.Category2; }
        }
        public string ObjectId
        {
            get { return SelectedAlertSnap.ObjectId; }
        }
        public string StationId
        {
            get { return SelectedAlertSnap.StationId; }
        }
        public string ProjectId
        {
            get { return SelectedAlertSnap.ProjectId; }
        }
        public string LineId
        {
            get { return SelectedAlertSnap.LineId; }
        }
        public string WindturbineId
        {
            get { return SelectedAlertSnap.WindturbineId; }
        }
        public string StationName
        {
            get { return SelectedAlertSnap.StationName; }
        }
        public string ProjectName
        {
            get { return SelectedAlertSnap.ProjectName; }
        }
        public string LineName
        {
            get { return SelectedAlertSnap.LineName; }
        }
        public string WindturbineName
        {
            get { return SelectedAlertSnap.WindturbineName; }
        }
        public string PicName
        {
            get {
                // A picture configured on the alert wins; a blank one falls back to the lookup in
                // the picture mapping config.
                if(string.IsNullOrWhiteSpace(SelectedAlertSnap.IFixPicture))
                {
                    return GetPictureName();
                }
                return SelectedAlertSnap.IFixPicture;
            }
        }
        public string TagName
        {
            get {
                // A tag configured on the alert wins; a blank one is built from the station and
                // turbine ids.
                if (string.IsNullOrWhiteSpace(SelectedAlertSnap.IFixTag))
                {
                    return GetTagName();
                }
                return SelectedAlertSnap.IFixTag;
            }
        }

        /// <summary>
        /// Builds the tag from the text before the first '_' in StationId and the text after the
        /// first '_' in WindturbineId. For example, StationId "S1_x" and WindturbineId "W_12" give
        /// "S1" and "12", which is padded to "S1012.TGD". A three-character "123" gives
        /// "S1123.TGD".
        /// </summary>
        private string GetTagName()
        {
            try
            {
                // Without a turbine id, or when a split has no second part or StationId is null,
                // the result is an empty string; the exceptions are swallowed.
                if (!string.IsNullOrWhiteSpace(WindturbineId))
                {
                    var stNo = StationId.Split('_')[0];
                    var wtNo = WindturbineId.Split('_')[1];
                    if (wtNo.Length == 3) return string.Format("{0}{1}.TGD", stNo, wtNo);
                    return string.Format("{0}0{1}.TGD", stNo, wtNo);
                }
            }
            catch
            {
            }
            return "";
        }
        /// <summary>
        /// Chooses the first picture mapping for the selected station. A turbine alert matches
        /// entries whose turbine set contains its id. Other alerts match by the entry's category. A
        /// missing config file or no match gives an empty string.
        /// </summary>
        private string GetPictureName()
        {
            try
            {
                IList<PicMappingModel> lst = ClientCache.Instance.PicMappingList;
                IEnumerable<PicMappingModel> search = lst.Where(q => q.StationId == StationId);
                if (!string.IsNullOrWhiteSpace(WindturbineId))
                {
                    search = search.Where(q => q.Windturbines.Contains(WindturbineId));
                }
                else
                {
                    // Category1 "SYZ" or Category2 "5" selects the "SYZ" entries, and anything
                    // else selects the "ZM" entries.
                    if (Category1 == "SYZ" || Category2 == "5")
                    {
                        search = search.Where(q => q.Category=="SYZ");
                    }
                    else
                    {
                        search = search.Where(q => q.Category == "ZM");
                    }
                }
                // Entries keep their order from the config file, so the first one listed wins when
                // several match.
                var item = search.FirstOrDefault();
                if (item != null)
                {
                    return item.PicName;
                }
            }
            catch { }
            return "";
        }

        private void btnStopMediaPlayer_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Silence also stamps the current time, so the automatic alert sound stays off for
                // the configured repeat interval.
                MediaManager.Instance.Silence();
            }
            catch { }
        }

        private void btnConfirmAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The sound is stopped first, then both views confirm their alerts; an exception
                // in one step skips the steps after it.
                MediaManager.Instance.Stop();
                alertListView.ConfirmAll();
                lightPlate.ConfirmAll();
            }
            catch { }
        }

        public int SelectedTabItemIndex
        {
            // Reads and writes the tab control's index directly; an index outside the tabs is
            // handled by the control itself.
            get { return this.MainTab.SelectedIndex; }
            set { this.MainTab.SelectedIndex = value; }
        }

        private void btnNavToMatrix_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Like the double-click event, a navigation event with no subscriber throws, and
                // the empty catch absorbs it.
                NavToMatrixClick(sender, e);
            }
            catch { }
        }

        private void btnNavToHome_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                NavToHomeClick(sender, e);
            }
            catch { }
        }

        private void btnNavToFJQTYP_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                NavToFJQTYPClick(sender, e);
            }
            catch { }
        }
    }
}

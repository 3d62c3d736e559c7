/*
 * Keeps one shared view model whose three-second timer reads ClientCache.Instance.AlertInfos and
 * raises AlertCacheUpdated when the list reference changes. It then shows the unconfirmed alerts,
 * newest first, one per tick, through four notifying properties, and raises BackgroundFlashUpdated
 * when the highest unconfirmed rank band changes. A change is detected by reference only: a new
 * list fires AlertCacheUpdated, but edits inside the same list do not.
 */
using SYTERIA.Data;
using SYTERIA.IFIXControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Threading;

namespace SYTERIA.Alert.IFIXControls
{
    /// <summary>
    /// 滚动告警条的视图模型
    /// </summary>
    public class AlertBarVM : INotifyPropertyChanged
    {
        private DispatcherTimer timer;
        private IList<AlertInfo> lastAlertInfos;
        private int alertIndex = -1;
        /// <summary>
        /// Starts at 0, so no flash event is raised until some unconfirmed alert appears.
        /// </summary>
        private int flashLevel = 0;

        /// <summary>
        /// DispatcherTimer binds to the dispatcher of the thread that constructs it, so Instance
        /// must first be read on the UI thread for the ticks to run there.
        /// </summary>
        private AlertBarVM()
        {
            timer = new DispatcherTimer() { Interval = new TimeSpan(0, 0, 0, 3, 0) };
            timer.Tick += new EventHandler(timer_tick);
            timer.Start();
        }

        private class SingletonCreator
        {
            internal static readonly AlertBarVM instance = new AlertBarVM();
        }
        public static AlertBarVM Instance
        {
            get
            {
                return SingletonCreator.instance;
            }
        }

        /// <summary>
        /// 告警缓存更新
        /// </summary>
        public event EventHandler AlertCacheUpdated;

        /// <summary>
        /// 闪烁等级变化，sender为等级：3 有未确认的4、5级告警，2 有2、3级，1 有1级，0 没有
        /// </summary>
        public event EventHandler BackgroundFlashUpdated;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 告警时间
        /// </summary>
        public string AlertTime { get; private set; }
        /// <summary>
        /// 告警对象名称
        /// </summary>
        public string ObjectName { get; private set; }
        /// <summary>
        /// 告警内容
        /// </summary>
        public string AlertText { get; private set; }
        /// <summary>
        /// 告警快照ID
        /// </summary>
        public long SnapID { get; private set; }

        private void timer_tick(object sender, EventArgs e)
        {
            // An exception anywhere in a tick is dropped, and the next tick starts over.
            try
            {
                IList<AlertInfo> alertInfos = ClientCache.Instance.AlertInfos;
                if (alertInfos != lastAlertInfos)
                {
                    lastAlertInfos = alertInfos;
                    if (AlertCacheUpdated != null) AlertCacheUpdated(this, EventArgs.Empty);
                }
                // A null cache counts as no alerts. Example: with three unconfirmed alerts the
                // index runs 0, 1, 2, 0. If the list shrinks from five to two while the index is
                // 4, the next index is (4+1)%2 = 1.
                List<AlertInfo> unconfirmed = alertInfos == null ? new List<AlertInfo>()
                    : alertInfos.Where(q => !q.IsConfirmed).OrderByDescending(q => q.LastUpdateTime).ToList();
                // The unconfirmed alerts are shown one after another, one per tick.
                alertIndex = unconfirmed.Count == 0 ? -1 : (alertIndex + 1) % unconfirmed.Count;
                ShowAlert(alertIndex < 0 ? null : unconfirmed[alertIndex]);

                // Ranks are compared as exact strings, so any other value adds no level.
                // Unconfirmed ranks "1" and "3" give level 2.
                int level = unconfirmed.Any(q => q.Rank == "4" || q.Rank == "5") ? 3
                    : unconfirmed.Any(q => q.Rank == "2" || q.Rank == "3") ? 2
                    : unconfirmed.Any(q => q.Rank == "1") ? 1 : 0;
                if (level != flashLevel)
                {
                    flashLevel = level;
                    // The sender is the boxed int level, not this view model.
                    if (BackgroundFlashUpdated != null) BackgroundFlashUpdated(level, EventArgs.Empty);
                }
            }
            catch (Exception)
            { }
        }

        private void ShowAlert(AlertInfo info)
        {
            AlertTime = info == null ? "" : info.LastUpdateTime.ToString("yyyy-MM-dd HH:mm:ss");
            ObjectName = info == null ? "" : info.ObjectName;
            AlertText = info == null ? "" : info.AlertText;
            SnapID = info == null ? 0 : info.SnapID;
            OnPropertyChanged("AlertTime");
            OnPropertyChanged("ObjectName");
            OnPropertyChanged("AlertText");
            OnPropertyChanged("SnapID");
        }

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}

/*
 * Holds the client-side data shared by the alert controls as a process-wide singleton. Reference
 * lists of turbines, stations, projects, lines and test points are fetched from the alert service
 * on first read and then kept. One service client is reused and replaced when it is missing or
 * faulted. Alert, chart and ranking data are written by AlertBackWorker's polling thread on each
 * cycle and read by the views. Menu and picture mappings come from XML files that the two config
 * classes look up in a local Config folder and then in a fixed fallback folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYTERIA.Data;
using System.ServiceModel;

namespace SYTERIA.IFIXControls
{
    #region 客户端调用主控
    /// <summary>
    /// 客户端调用主控
    /// </summary>
    public class ClientCache
    {
        /// <summary>
        /// Created on first need and reused by every lazy load in this class, until it faults.
        /// </summary>
        AlertServiceClient asc = null;
        /// <summary>
        /// Created on first read of AppConfig and kept for the life of the process.
        /// </summary>
        AppConfiguration _appConfig;
        /// <summary>
        /// Each cached list is null until it is first read. A null value means load again on the
        /// next read, so assigning null through a setter forces a fresh service call.
        /// </summary>
        IList<WindTurbine> wtList;
        IList<WindPowerStation> stList;
        IList<Project> prjList;
        IList<Line> lnList;
        IList<PicMappingModel> lstPM = null;
        IList<MenuMappingModel> lstMM;
        /// <summary>
        /// Keyed by PointId; filled by LoadPointMap.
        /// </summary>
        Dictionary<string, PointMapModel> pointMap;

        public AppConfiguration AppConfig
        {
            get
            {
                if (_appConfig == null) _appConfig = new AppConfiguration();
                return _appConfig;
            }
        }

        /// <summary>
        /// 告警信息
        /// </summary>
        public IList<AlertInfo> AlertInfos { get; set; }
        /// <summary>
        /// 电站扇形图数据
        /// </summary>
        public IList<RankingModel> StationPieChartData { get; set; }
        /// <summary>
        /// 风机排行榜数据
        /// </summary>
        public IList<RankingModel> RankListData { get; set; }

        /// <summary>
        /// 数据字典
        /// </summary>
        public IList<DictItem> DataDict { get; set; }
        /// <summary>
        /// 取得指定类别的数据字典列表
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public IList<DictItem> GetDataDictByCategory(string category)
        {
            // Without a dictionary the result is null. Otherwise it is the enabled items of the
            // category sorted by OrderNo; an unknown category gives an empty list, not null.
            if (DataDict != null)
            {
                var lst = DataDict.Where(c => c.Category == category&&c.Enabled);
                if (lst != null)
                    return lst.OrderBy(c => c.OrderNo).ToList();
            }
            return null;
        }

        /// <summary>
        /// 风机信息
        /// </summary>
        public IList<WindTurbine> WindturbineList
        {
            get
            {
                // The same lazy pattern is used by all four reference lists: fetch once from the
                // service and keep the result until a setter replaces it.
                if (wtList == null)
                {

                    // A faulted client cannot be reused, so a new one is made before the call; a
                    // client that is closed but not faulted is kept.
                    if (asc == null || asc.State == CommunicationState.Faulted) asc = AlertServiceClientFactory.CreateAlertServiceClient();
                    // If the service returns null, the cache stays null and the next read calls
                    // the service again; an exception passes to the caller.
                    wtList = asc.GetFDCWindturbinies();
                }
                return wtList;
            }
            set
            {
                wtList = value;
            }
        }
        /// <summary>
        /// 工作站信息
        /// </summary>
        public IList<WindPowerStation> StationList
        {
            get
            {
                if (stList == null)
                {

                    if (asc == null || asc.State == CommunicationState.Faulted) asc = AlertServiceClientFactory.CreateAlertServiceClient();
                    // Same lazy load as WindturbineList, for the station list.
                    stList = asc.GetWindPowerStations();
                }
                return stList;
            }
            set
            {
                stList = value;
            }
        }
        /// <summary>
        /// 风电场信息
        /// </summary>
        public IList<Project> ProjectList
        {
            get
            {
                if (prjList == null)
                {

                    if (asc == null || asc.State == CommunicationState.Faulted) asc = AlertServiceClientFactory.CreateAlertServiceClient();
                    // Same lazy load, for the project list.
                    prjList = asc.GetProjects();
                }
                return prjList;
            }
            set
            {
                prjList = value;
            }
        }
        /// <summary>
        /// 风机排里信息
        /// </summary>
        public IList<Line> LineList
        {
            get
            {
                if (lnList == null)
                {

                    if (asc == null || asc.State == CommunicationState.Faulted) asc = AlertServiceClientFactory.CreateAlertServiceClient();
                    // Same lazy load, for the line list.
                    lnList = asc.GetLines();
                }
                return lnList;
            }
            set
            {
                lnList = value;
            }
        }
        /// <summary>
        /// AlertSnap样板页面图定义配置
        /// </summary>
        public IList<PicMappingModel> PicMappingList
        {
            get
            {
                // If loading throws an AppConfigException, lstPM stays null and the next read
                // tries the file again.
                if (lstPM == null) lstPM = LoadPicMappingConfig();
                return lstPM;
            }
        }
        private IList<PicMappingModel> LoadPicMappingConfig()
        {
            // Each load builds a new config object, which reads the XML file the first time its
            // list is read.
            PicMappingConfig cfg = new PicMappingConfig();
            return cfg.PicMappingList;
        }
        /// <summary>
        /// 菜单跳转定义配置
        /// </summary>
        public IList<MenuMappingModel> MenuMappingList
        {
            get
            {
                // Loaded once from MenuMapping.xml the same way as the picture mappings.
                if (lstMM == null) lstMM = LoadMenuMappingConfig();
                return lstMM;
            }
        }
        private IList<MenuMappingModel> LoadMenuMappingConfig()
        {
            MenuMappingConfig cfg = new MenuMappingConfig();
            return cfg.MenuMappingList;
        }

        /// <summary>
        /// 根据ID从客户端列表中取Snap对象，避免发起远程调用
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public AlertSnap GetSnapById(long id)
        {
            // Looks up the alert in the last polled list, so no remote call is made. The result is
            // null when nothing has been polled yet or when no alert has that SnapID.
            if (this.AlertInfos == null) return null;
            AlertInfo info = AlertInfos.Where(q => q.SnapID == id).FirstOrDefault();
            return Convert2Snap(info);
        }
        /// <summary>
        /// Copies the alert's fields one by one into a new AlertSnap; a null input gives null.
        /// </summary>
        public AlertSnap Convert2Snap(AlertInfo info)
        {
            if (info == null) return null;
            AlertSnap snap = new AlertSnap();
            // The snap's Id comes from SnapID, which is the key GetSnapById searches on.
            snap.Id = info.SnapID;
            snap.AlertText = info.AlertText;
            snap.AlertValue = info.AlertValue;
            snap.Category1 = info.Category1;
            snap.Category2 = info.Category2;
            snap.Category3 = info.Category3;
            snap.ConfirmPerson = info.ConfirmPerson;
            snap.ConfirmTime = info.ConfirmTime;
            snap.DataInfo = info.DataInfo;
            snap.IFixPicture = info.IFixPicture;
            snap.IFixTag = info.IFixTag;
            snap.IsConfirmed = info.IsConfirmed;
            snap.IsOpened = info.IsOpened;
            snap.LastClosePerson = info.LastClosePerson;
            snap.LastCloseTime = info.LastCloseTime;
            snap.LastUpdatePerson = info.LastUpdatePerson;
            snap.LastUpdateTime = info.LastUpdateTime;
            snap.LineId = info.LineId;
            snap.LineName = info.LineName;
            snap.ModelId = info.ModelId;
            snap.ProjectId = info.ProjectId;
            snap.ProjectName = info.ProjectName;
            snap.Rank = info.Rank;
            snap.StationId = info.StationId;
            snap.StationName = info.StationName;
            snap.TestingPointKey = info.TestingPointKey;
            snap.WindturbineId = info.WindturbineId;
            snap.WindturbineName = info.WindturbineName;
            snap.ObjectId = info.ObjectId;
            return snap;
        }

        /// <summary>
        /// 短时预测信息
        /// </summary>
        public IList<PredictDataModel> SSPredictData { get; set; }
        /// <summary>
        /// 太阳模拟数据
        /// </summary>
        public IList<SatDataModel> SSSatData { get; set; }
        /// <summary>
        /// 检修计划
        /// </summary>
        public IList<MaintainPlan> PlanList { get; set; }
        /// <summary>
        /// 短时预测数据
        /// </summary>
        public IList<SSPredictModel> SSPredictModels { get; set; }

        /// <summary>
        /// 测点映射
        /// </summary>
        public Dictionary<string, PointMapModel> PointMap
        {
            get
            {
                // LoadPointMap sets the field only when both service calls succeed, so a failed
                // load leaves PointMap null and its exception reaches the reader.
                if (pointMap == null) LoadPointMap();
                return pointMap;
            }
        }
        /// <summary>
        /// Point codes passed unchanged to the service to choose which station test points are
        /// mapped.
        /// </summary>
        string[] defaultStationPoints = new string[] { "YXTS", "TXZD", "DJTS", "WHTJ", "GZTJ", "XDTS", "SSFS", "SSZGL", "RFDL", "YFDL", "NFDL", "ZFDL" };
        /// <summary>
        /// Point codes passed unchanged to the service to choose which turbine test points are
        /// mapped.
        /// </summary>
        string[] defaultWindturbinePoints = new string[] { "AI021", "AI130", "AI010", "FJZT"};
        private void LoadPointMap()
        {
            if (asc == null || asc.State == CommunicationState.Faulted) asc = AlertServiceClientFactory.CreateAlertServiceClient();
            // The map is assigned only after both service calls, so if a call throws, PointMap
            // stays null and loads again on the next read.
            Dictionary<string, PointMapModel> map = new Dictionary<string, PointMapModel>();
            // The station points are loaded before the turbine points, and a null or empty result
            // just adds nothing.
            IList<PointMapModel> stations = asc.GetTestingPoints(PointType.WindPowerStation, defaultStationPoints);
            if (stations != null && stations.Count > 0)
            {
                foreach (PointMapModel m in stations)
                {
                    // On a duplicate PointId the first entry is kept, so a station point hides a
                    // turbine point with the same id.
                    if (!map.ContainsKey(m.PointId))
                    {
                        map.Add(m.PointId, m);
                    }
                }
            }
            IList<PointMapModel> wts = asc.GetTestingPoints(PointType.WindTurbine, defaultWindturbinePoints);
            if (wts != null && wts.Count > 0)
            {
                foreach (PointMapModel m in wts)
                {
                    if (!map.ContainsKey(m.PointId))
                    {
                        map.Add(m.PointId, m);
                    }
                }
            }
            pointMap = map;
        }

        /// <summary>
        /// The private constructor with the nested holder makes Instance the only way to obtain the
        /// cache. The holder's static field is created by the runtime on first use of Instance.
        /// </summary>
        private ClientCache()
        {
        }

        private class SingletonCreator
        {
            internal static readonly ClientCache instance = new ClientCache();
        }
        public static ClientCache Instance
        {
            get
            {
                return SingletonCreator.instance;
            }
        }
    }

    #endregion   
 
    #region 后台更新工作器
    /// <summary>
    /// Polls the alert service on a background thread and stores the results in ClientCache, then
    /// lets MediaManager react to them. A single instance exists. Start and Stop control the loop.
    /// </summary>
    public class AlertBackWorker
    {
        AlertServiceClient asc = null;
        int pollingInterval;
        bool cancelPolling = false;
        bool isRunning = false;
        System.Threading.Thread loadDataThread;

        private AlertBackWorker()
        {
            // Reads the polling interval in seconds from the app configuration once, when the
            // singleton is created.
            AppConfiguration cfg = ClientCache.Instance.AppConfig;
            string interval = cfg.ConfigDictionary["PollingInterval"];
            // A missing or non-numeric value gives 5 seconds.
            if (!int.TryParse(interval, out pollingInterval))
            {
                pollingInterval = 5;
            }
        }

        private class SingletonCreator
        {
            internal static readonly AlertBackWorker instance = new AlertBackWorker();
        }
        public static AlertBackWorker Instance
        {
            get
            {
                return SingletonCreator.instance;
            }
        }

        public bool IsRunning { get { return isRunning; } }
        public void Start()
        {
            // isRunning is set inside the thread itself, so it only blocks a second Start after
            // the new thread has begun its loop.
            if (isRunning) return;
            loadDataThread = new System.Threading.Thread(LoadData);
            // The polling thread is given a single-threaded apartment before it starts.
            loadDataThread.SetApartmentState(System.Threading.ApartmentState.STA);
            // As a background thread it does not keep the process alive at exit.
            loadDataThread.IsBackground = true;
            loadDataThread.Start();
        }

        /// <summary>
        /// Sets the stop flag and waits for the loop to finish, which can take up to one full
        /// polling interval because of the sleep.
        /// </summary>
        public void Stop()
        {
            cancelPolling = true;
            if (loadDataThread != null) loadDataThread.Join();
        }

        private void LoadData()
        {
            // Each cycle reconnects if needed, loads the data dictionary once, then refreshes
            // alerts, sound, pie chart and ranking data in that order.
            isRunning = true;
            while (!cancelPolling)
            {
                try
                {
                    if (asc == null || asc.State == CommunicationState.Faulted) asc = AlertServiceClientFactory.CreateAlertServiceClient();
                    // The dictionary is fetched only while the cache holds none, so a null result
                    // is retried on the next cycle.
                    if (ClientCache.Instance.DataDict == null)
                    {
                        ClientCache.Instance.DataDict = asc.GetDataDictionary();
                    }
                    IList<AlertInfo> alertInfos = asc.GetAlertInfos();
                    // AlertInfos must be stored before UpdateAlertMediaStatus, which reads the
                    // alert list from the cache.
                    ClientCache.Instance.AlertInfos = alertInfos;
                    MediaManager.Instance.UpdateAlertMediaStatus();
                    ClientCache.Instance.StationPieChartData = asc.GetStationPieChartData();
                    ClientCache.Instance.RankListData = asc.GetRankListData();
                }
                catch (Exception)
                {
                }
                finally
                {
                    // The sleep runs after every cycle, including failed ones, so a failing
                    // service is retried once per interval. For example, an interval of 5 sleeps
                    // 5000 ms.
                    System.Threading.Thread.Sleep(this.pollingInterval * 1000);
                    // Runs a full collection after every cycle, waits for finalizers, then
                    // collects what they released.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                }
            }
            // Both flags are reset on exit so that a later Start can run the loop again.
            isRunning = false;
            cancelPolling = false;
        }

    }
    #endregion

    #region 菜单跳转定义
    /// <summary>
    /// One menu entry read from MenuMapping.xml; Category holds the XML "type" attribute.
    /// </summary>
    public class MenuMappingModel
    {
        public string Title { get; set; }
        public string Category { get; set; }
        public string Target { get; set; }
        public string Paras { get; set; }
        public string Tip { get; set; }
    }
    /// <summary>
    /// Reads MenuMapping.xml on the first read of MenuMappingList and keeps the result.
    /// </summary>
    public class MenuMappingConfig
    {
        readonly string _defaultConfigFileName = "MenuMapping.xml";
        readonly string _defaultConfigFilePath = @"c:\AlertControls\";
        IList<MenuMappingModel> lstConfig;
        public IList<MenuMappingModel> MenuMappingList
        {
            get
            {
                if (lstConfig == null) LoadConfig();
                return lstConfig;
            }
        }

        private void LoadConfig()
        {
            try
            {
                // BaseDirectory already ends with a path separator, so the local file is looked
                // for in the Config folder under the application directory. The fixed fallback
                // folder is tried after it.
                string fullFile = AppDomain.CurrentDomain.BaseDirectory + @"Config\" + _defaultConfigFileName;
                if (!System.IO.File.Exists(fullFile))
                {
                    fullFile = _defaultConfigFilePath + @"config\" + _defaultConfigFileName;
                    // The not-found exception is thrown inside the try, so the catch below wraps
                    // it in a second AppConfigException.
                    if (!System.IO.File.Exists(fullFile)) throw new AppConfigException("找不到配置文件！");
                }

                System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
                settings.IgnoreComments = true;//忽略文档里面的注释
                using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(fullFile, settings))
                {
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                    doc.Load(reader);
                    System.Xml.XmlNode xn = doc.DocumentElement;
                    // Each child of the root element becomes one entry, and comments are already
                    // skipped by the reader settings.
                    lstConfig = new List<MenuMappingModel>();
                    if (xn.HasChildNodes)
                    {
                        foreach (System.Xml.XmlNode x in xn.ChildNodes)
                        {
                            // A missing attribute reads as an empty string.
                            string title = x.Attributes["title"] == null ? "" : x.Attributes["title"].Value;
                            string category = x.Attributes["type"] == null ? "" : x.Attributes["type"].Value;
                            string target = x.Attributes["target"] == null ? "" : x.Attributes["target"].Value;
                            string paras = x.Attributes["paras"] == null ? "" : x.Attributes["paras"].Value;
                            string tip = x.Attributes["tip"] == null ? "" : x.Attributes["tip"].Value;
                            // Entries without a title or target are skipped, while empty type,
                            // paras and tip are kept.
                            if (string.IsNullOrEmpty(title) || string.IsNullOrEmpty(target)) continue;
                            MenuMappingModel m = new MenuMappingModel();
                            m.Tip = tip;
                            m.Title = title;
                            m.Category = category;
                            m.Target = target;
                            m.Paras = paras;
                            lstConfig.Add(m);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure, including a missing file or bad XML, reaches callers as an
                // AppConfigException that wraps the original exception.
                throw new AppConfigException(ex);
            }
        }
    }
    #endregion

    #region AlertSnap样板页面图定义配置
    /// <summary>
    /// One picture mapping from PicMapping.xml. Shell's picture lookup matches it by StationId,
    /// then by Windturbines for turbine alerts or by Category otherwise.
    /// </summary>
    public class PicMappingModel
    {
        public string PicName { get; set; }
        public string StationId { get; set; }
        public string ProjectId { get; set; }
        public string Category { get; set; }

        /// <summary>
        /// Turbine ids parsed from the comma-separated attribute. For example, "A_01,,A_02" gives
        /// the set {"A_01", "A_02"}, and duplicates collapse.
        /// </summary>
        public HashSet<string> Windturbines { get; set; }
    }
    /// <summary>
    /// Reads PicMapping.xml on the first read of PicMappingList and keeps the result; ClientCache
    /// builds one when its own list is empty.
    /// </summary>
    public class PicMappingConfig
    {
        readonly string _defaultConfigFileName = "PicMapping.xml";
        readonly string _defaultConfigFilePath = @"c:\AlertControls\";
        IList<PicMappingModel> lstConfig;
        public IList<PicMappingModel> PicMappingList
        {
            get
            {
                if (lstConfig == null) LoadConfig();
                return lstConfig;
            }
        }

        private void LoadConfig()
        {
            try
            {
                // Same folders and rules as MenuMappingConfig.
                string fullFile = AppDomain.CurrentDomain.BaseDirectory + @"Config\" + _defaultConfigFileName;
                if (!System.IO.File.Exists(fullFile))
                {
                    fullFile = _defaultConfigFilePath + @"config\" + _defaultConfigFileName;
                    if (!System.IO.File.Exists(fullFile)) throw new AppConfigException("找不到配置文件！");
                }

                System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
                settings.IgnoreComments = true;//忽略文档里面的注释
                using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(fullFile, settings))
                {
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                    doc.Load(reader);
                    // An empty root gives an empty list rather than null, so the list is not
                    // loaded again.
                    lstConfig = new List<PicMappingModel>();
                    foreach (System.Xml.XmlNode x in doc.DocumentElement.ChildNodes)
                    {
                        PicMappingModel m = new PicMappingModel();
                        m.PicName = x.Attributes["picname"] == null ? "" : x.Attributes["picname"].Value;
                        m.StationId = x.Attributes["stationid"] == null ? "" : x.Attributes["stationid"].Value;
                        m.ProjectId = x.Attributes["projectid"] == null ? "" : x.Attributes["projectid"].Value;
                        m.Category = x.Attributes["category"] == null ? "" : x.Attributes["category"].Value;
                        string windturbines = x.Attributes["windturbines"] == null ? "" : x.Attributes["windturbines"].Value;
                        // The turbine ids are one comma-separated attribute; an absent one gives an empty set.
                        m.Windturbines = new HashSet<string>(windturbines.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                        // Entries without a picture name or station are dropped.
                        if (string.IsNullOrEmpty(m.PicName) || string.IsNullOrEmpty(m.StationId)) continue;
                        lstConfig.Add(m);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new AppConfigException(ex);
            }
        }
    }
    #endregion
}

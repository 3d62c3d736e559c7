// 替身：告警服务的内存实现，数据读自 XML 文件，只实现告警控件库调用的操作。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Xml;
using SYTERIA.Data;

namespace SYTERIA.WcfService
{
    /// <summary>
    /// 告警服务替身
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class AlertService : IAlertService
    {
        readonly List<WindPowerStation> stations;
        readonly List<WindTurbine> turbines;
        readonly List<Project> projects;
        readonly List<Line> lines;
        readonly List<DictItem> dict;
        readonly List<AlertInfo> alerts = new List<AlertInfo>();

        /// <summary>
        /// 读入数据文件。告警的时间以 HoursAgo（距现在的小时数）给出，名称与告警对象由场站和风机补齐。
        /// </summary>
        public AlertService(string dataFile)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(dataFile);
            stations = ReadAll<WindPowerStation>(doc, "Station");
            turbines = ReadAll<WindTurbine>(doc, "Turbine");
            projects = ReadAll<Project>(doc, "Project");
            lines = ReadAll<Line>(doc, "Line");
            dict = ReadAll<DictItem>(doc, "Dict");
            DateTime now = DateTime.Now;
            foreach (XmlElement e in doc.GetElementsByTagName("Alert"))
            {
                AlertInfo a = Read<AlertInfo>(e);
                a.LastUpdateTime = now.AddHours(-double.Parse(e.GetAttribute("HoursAgo"), CultureInfo.InvariantCulture));
                if (a.IsConfirmed) a.ConfirmTime = a.LastUpdateTime.AddMinutes(10);
                a.StationName = StationName(a.StationId);
                WindTurbine wt = turbines.FirstOrDefault(t => t.Id == a.WindturbineId);
                a.WindturbineName = wt == null ? null : wt.Name;
                a.ObjectId = wt == null ? a.StationId : wt.Id;
                a.ObjectName = wt == null ? a.StationName : wt.Name;
                alerts.Add(a);
            }
        }

        private static List<T> ReadAll<T>(XmlDocument doc, string tag) where T : new()
        {
            return doc.GetElementsByTagName(tag).Cast<XmlElement>().Select(e => Read<T>(e)).ToList();
        }

        /// <summary>
        /// 按属性名把元素的特性赋给同名属性，没有同名属性的特性略过
        /// </summary>
        private static T Read<T>(XmlElement e) where T : new()
        {
            T item = new T();
            foreach (XmlAttribute attr in e.Attributes)
            {
                PropertyInfo p = typeof(T).GetProperty(attr.Name);
                if (p != null) p.SetValue(item, Convert.ChangeType(attr.Value, p.PropertyType, CultureInfo.InvariantCulture), null);
            }
            return item;
        }

        private string StationName(string stationId)
        {
            WindPowerStation st = stations.FirstOrDefault(s => s.Id == stationId);
            return st == null ? stationId : st.Name;
        }

        public IList<AlertInfo> GetAlertInfos()
        {
            return alerts;
        }

        /// <summary>
        /// filter为七个逗号分隔的字段：开始日期、截止日期（不含）、场站、等级、分类一、分类二、状态（0 未确认，1 已确认，2 或空为全部）。
        /// 空字段不筛选；按时间倒序，pageIndex从1开始，total返回符合的总数。
        /// </summary>
        public IList<AlertInfo> GetAlertInfosPage(string filter, int pageIndex, int pageSize, ref int total)
        {
            string[] f = (filter ?? "").Split(',');
            Array.Resize(ref f, 7);
            IEnumerable<AlertInfo> query = alerts;
            if (!string.IsNullOrEmpty(f[0])) query = query.Where(a => a.LastUpdateTime >= ParseDate(f[0]));
            if (!string.IsNullOrEmpty(f[1])) query = query.Where(a => a.LastUpdateTime < ParseDate(f[1]));
            if (!string.IsNullOrEmpty(f[2])) query = query.Where(a => a.StationId == f[2]);
            if (!string.IsNullOrEmpty(f[3])) query = query.Where(a => a.Rank == f[3]);
            if (!string.IsNullOrEmpty(f[4])) query = query.Where(a => a.Category1 == f[4]);
            if (!string.IsNullOrEmpty(f[5])) query = query.Where(a => a.Category2 == f[5]);
            if (f[6] == "0" || f[6] == "1") query = query.Where(a => a.IsConfirmed == (f[6] == "1"));
            List<AlertInfo> matches = query.OrderByDescending(a => a.LastUpdateTime).ToList();
            total = matches.Count;
            return matches.Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
        }

        private static DateTime ParseDate(string text)
        {
            return DateTime.ParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        public IList<DictItem> GetDataDictionary()
        {
            return dict;
        }

        public void ConfirmAlert(long alertResultId)
        {
            Confirm(alerts.Where(a => a.Id == alertResultId));
        }

        public void ConfirmAlertPage(string[] ids)
        {
            Confirm(alerts.Where(a => ids.Contains(a.Id.ToString(CultureInfo.InvariantCulture))));
        }

        public void ConfirmAllAlert()
        {
            Confirm(alerts);
        }

        private static void Confirm(IEnumerable<AlertInfo> items)
        {
            foreach (AlertInfo a in items.Where(a => !a.IsConfirmed))
            {
                a.IsConfirmed = true;
                a.ConfirmTime = DateTime.Now;
            }
        }

        /// <summary>
        /// 各场站未确认的告警数
        /// </summary>
        public IList<RankingModel> GetStationPieChartData()
        {
            return alerts.Where(a => !a.IsConfirmed).GroupBy(a => a.StationId)
                .Select(g => new RankingModel { ObjectName = StationName(g.Key), Total = g.Count() }).ToList();
        }

        /// <summary>
        /// 各风机未确认的告警数，多的在前
        /// </summary>
        public IList<RankingModel> GetRankListData()
        {
            return alerts.Where(a => !a.IsConfirmed && !string.IsNullOrEmpty(a.WindturbineId)).GroupBy(a => a.WindturbineName)
                .Select(g => new RankingModel { ObjectName = g.Key, Total = g.Count() })
                .OrderByDescending(m => m.Total).ToList();
        }

        public IList<WindTurbine> GetFDCWindturbinies()
        {
            return turbines;
        }

        public IList<WindPowerStation> GetWindPowerStations()
        {
            return stations;
        }

        public IList<Project> GetProjects()
        {
            return projects;
        }

        public IList<Line> GetLines()
        {
            return lines;
        }

        /// <summary>
        /// 每个场站（或风机）的每个编码一个测点，测点ID为对象ID加"."加编码
        /// </summary>
        public IList<PointMapModel> GetTestingPoints(PointType ptype, string[] uniformcodes)
        {
            IEnumerable<string> objectIds = ptype == PointType.WindPowerStation ? stations.Select(s => s.Id) : turbines.Select(t => t.Id);
            return objectIds.SelectMany(id => uniformcodes.Select(code => new PointMapModel { PointId = id + "." + code, ObjectId = id, UniformCode = code })).ToList();
        }

        public IList<IFixBJTestingPointDI> GetIFixBjPage(string filter, int pageIndex, int pageSize, ref int total)
        {
            throw new NotSupportedException();
        }

        public IList<AlertSnap> GetAlertSnaps()
        {
            throw new NotSupportedException();
        }

        public IList<AlertSnap> GetLatestAlertSnaps(int count)
        {
            throw new NotSupportedException();
        }

        public IList<AlertSnap> GetClosedAlertSnaps()
        {
            throw new NotSupportedException();
        }

        public IList<ShutdownEvent> GetLatestShutdownEvents()
        {
            throw new NotSupportedException();
        }

        public IList<AlertSnap> GetAlertSnaps2(string stationId, string rank, string category, string category2, string filter, string status)
        {
            throw new NotSupportedException();
        }

        public IList<FaultInfo> GetRealTimeFaultInfos()
        {
            throw new NotSupportedException();
        }

        public IList<FaultInfo> GetLatestFaultInfos(int count)
        {
            throw new NotSupportedException();
        }

        public IList<FaultSnap> GetRealTimeFaultSnaps()
        {
            throw new NotSupportedException();
        }

        public IList<FaultInfo> GetFaultInfosPage(string filter, int pageIndex, int pageSize, ref int total)
        {
            throw new NotSupportedException();
        }

        public void ConfirmFault(long id, int confirmType, string confirmPerson)
        {
            throw new NotSupportedException();
        }

        public IList<Warning> getUnabledResetWarning()
        {
            throw new NotSupportedException();
        }

        public string GetData(int value)
        {
            throw new NotSupportedException();
        }
    }
}

/*
 * Carries one alert as plain settable properties. AlertBarVM reads IsConfirmed, LastUpdateTime,
 * Rank, ObjectName, AlertText and SnapID from it, and the ClientCache tests look an alert up by
 * SnapID to build a snapshot.
 */
using System;

namespace SYTERIA.Data
{
    /// <summary>
    /// 告警信息
    /// </summary>
    public class AlertInfo
    {
        public long Id { get; set; }
        /// <summary>
        /// 告警快照ID
        /// </summary>
        public long SnapID { get; set; }
        public string AlertText { get; set; }
        public string AlertValue { get; set; }
        public string Category1 { get; set; }
        public string Category2 { get; set; }
        public string Category3 { get; set; }
        public string ConfirmPerson { get; set; }
        public DateTime? ConfirmTime { get; set; }
        public string DataInfo { get; set; }
        public string IFixPicture { get; set; }
        public string IFixTag { get; set; }
        /// <summary>
        /// Only unconfirmed alerts are rotated in the alert bar and counted for its flash level.
        /// </summary>
        public bool IsConfirmed { get; set; }
        public bool IsOpened { get; set; }
        public string LastClosePerson { get; set; }
        public DateTime? LastCloseTime { get; set; }
        public string LastUpdatePerson { get; set; }
        /// <summary>
        /// The alert bar orders unconfirmed alerts by this, newest first.
        /// </summary>
        public DateTime LastUpdateTime { get; set; }
        public string LineId { get; set; }
        public string LineName { get; set; }
        public string ModelId { get; set; }
        public string ProjectId { get; set; }
        public string ProjectName { get; set; }
        /// <summary>
        /// 告警等级，"1"至"5"
        /// </summary>
        public string Rank { get; set; }
        public string StationId { get; set; }
        public string StationName { get; set; }
        public string TestingPointKey { get; set; }
        public string WindturbineId { get; set; }
        public string WindturbineName { get; set; }
        /// <summary>
        /// 告警对象ID
        /// </summary>
        public string ObjectId { get; set; }
        /// <summary>
        /// 告警对象名称
        /// </summary>
        public string ObjectName { get; set; }
    }
}

/*
 * Declares the WCF contract the controls call for alerts, snapshots, faults, statistics and base
 * data, and OperationContract exposes each member as an operation. The paged queries take a filter
 * string, a page index and a page size, return one page, and report the full match count through
 * the ref total argument.
 */
namespace SYTERIA.WcfService
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using SYTERIA.Data;

    /// <summary>
    /// 告警服务契约
    /// </summary>
    [ServiceContract]
    public interface IAlertService
    {
        [OperationContract]
        IList<AlertInfo> GetAlertInfos();

        /// <summary>
        /// total is both sent and returned, so callers pass a variable and read the match count
        /// from it after the call.
        /// </summary>
        [OperationContract]
        IList<AlertInfo> GetAlertInfosPage(string filter, int pageIndex, int pageSize, ref int total);

        [OperationContract]
        IList<IFixBJTestingPointDI> GetIFixBjPage(string filter, int pageIndex, int pageSize, ref int total);

        [OperationContract]
        IList<AlertSnap> GetAlertSnaps();

        [OperationContract]
        IList<AlertSnap> GetLatestAlertSnaps(int count);

        [OperationContract]
        IList<AlertSnap> GetClosedAlertSnaps();

        [OperationContract]
        IList<ShutdownEvent> GetLatestShutdownEvents();

        [OperationContract]
        IList<DictItem> GetDataDictionary();

        [OperationContract]
        IList<AlertSnap> GetAlertSnaps2(string stationId, string rank, string category, string category2, string filter, string status);

        /// <summary>
        /// The id is the alert record's Id; the stub service matches it against AlertInfo.Id, not
        /// SnapID.
        /// </summary>
        [OperationContract]
        void ConfirmAlert(long alertResultId);

        /// <summary>
        /// Ids travel as strings; the stub service compares them with the invariant-culture text of
        /// each AlertInfo.Id.
        /// </summary>
        [OperationContract]
        void ConfirmAlertPage(string[] ids);

        [OperationContract]
        void ConfirmAllAlert();

        [OperationContract]
        IList<RankingModel> GetStationPieChartData();

        [OperationContract]
        IList<RankingModel> GetRankListData();

        [OperationContract]
        IList<WindTurbine> GetFDCWindturbinies();

        [OperationContract]
        IList<WindPowerStation> GetWindPowerStations();

        [OperationContract]
        IList<Project> GetProjects();

        [OperationContract]
        IList<Line> GetLines();

        [OperationContract]
        IList<PointMapModel> GetTestingPoints(PointType ptype, string[] uniformcodes);

        [OperationContract]
        IList<FaultInfo> GetRealTimeFaultInfos();

        [OperationContract]
        IList<FaultInfo> GetLatestFaultInfos(int count);

        [OperationContract]
        IList<FaultSnap> GetRealTimeFaultSnaps();

        [OperationContract]
        IList<FaultInfo> GetFaultInfosPage(string filter, int pageIndex, int pageSize, ref int total);

        [OperationContract]
        void ConfirmFault(long id, int confirmType, string confirmPerson);

        [OperationContract]
        IList<Warning> getUnabledResetWarning();

        [OperationContract]
        string GetData(int value);
    }
}

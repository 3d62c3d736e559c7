namespace SYTERIA.IFIXControls
{
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using SYTERIA.Data;
    using SYTERIA.WcfService;

    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DebuggerStepThrough]
    public class AlertServiceClient : ClientBase<IAlertService>, IAlertService
    {
        public AlertServiceClient()
        {
        }

        public AlertServiceClient(string endpointConfigurationName) : base(endpointConfigurationName)
        {
        }

        public AlertServiceClient(string endpointConfigurationName, string remoteAddress) : base(endpointConfigurationName, remoteAddress)
        {
        }

        public AlertServiceClient(string endpointConfigurationName, EndpointAddress remoteAddress) : base(endpointConfigurationName, remoteAddress)
        {
        }

        public AlertServiceClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
        {
        }

        public IList<AlertInfo> GetAlertInfos()
        {
            return base.Channel.GetAlertInfos();
        }

        public IList<AlertInfo> GetAlertInfosPage(string filter, int pageIndex, int pageSize, ref int total)
        {
            return base.Channel.GetAlertInfosPage(filter, pageIndex, pageSize, ref total);
        }

        public IList<IFixBJTestingPointDI> GetIFixBjPage(string filter, int pageIndex, int pageSize, ref int total)
        {
            return base.Channel.GetIFixBjPage(filter, pageIndex, pageSize, ref total);
        }

        public IList<AlertSnap> GetAlertSnaps()
        {
            return base.Channel.GetAlertSnaps();
        }

        public IList<AlertSnap> GetLatestAlertSnaps(int count)
        {
            return base.Channel.GetLatestAlertSnaps(count);
        }

        public IList<AlertSnap> GetClosedAlertSnaps()
        {
            return base.Channel.GetClosedAlertSnaps();
        }

        public IList<ShutdownEvent> GetLatestShutdownEvents()
        {
            return base.Channel.GetLatestShutdownEvents();
        }

        public IList<DictItem> GetDataDictionary()
        {
            return base.Channel.GetDataDictionary();
        }

        public IList<AlertSnap> GetAlertSnaps2(string stationId, string rank, string category, string category2, string filter, string status)
        {
            return base.Channel.GetAlertSnaps2(stationId, rank, category, category2, filter, status);
        }

        public void ConfirmAlert(long alertResultId)
        {
            base.Channel.ConfirmAlert(alertResultId);
        }

        public void ConfirmAlertPage(string[] ids)
        {
            base.Channel.ConfirmAlertPage(ids);
        }

        public void ConfirmAllAlert()
        {
            base.Channel.ConfirmAllAlert();
        }

        public IList<RankingModel> GetStationPieChartData()
        {
            return base.Channel.GetStationPieChartData();
        }

        public IList<RankingModel> GetRankListData()
        {
            return base.Channel.GetRankListData();
        }

        public IList<WindTurbine> GetFDCWindturbinies()
        {
            return base.Channel.GetFDCWindturbinies();
        }

        public IList<WindPowerStation> GetWindPowerStations()
        {
            return base.Channel.GetWindPowerStations();
        }

        public IList<Project> GetProjects()
        {
            return base.Channel.GetProjects();
        }

        public IList<Line> GetLines()
        {
            return base.Channel.GetLines();
        }

        public IList<PointMapModel> GetTestingPoints(PointType ptype, string[] uniformcodes)
        {
            return base.Channel.GetTestingPoints(ptype, uniformcodes);
        }

        public IList<FaultInfo> GetRealTimeFaultInfos()
        {
            return base.Channel.GetRealTimeFaultInfos();
        }

        public IList<FaultInfo> GetLatestFaultInfos(int count)
        {
            return base.Channel.GetLatestFaultInfos(count);
        }

        public IList<FaultSnap> GetRealTimeFaultSnaps()
        {
            return base.Channel.GetRealTimeFaultSnaps();
        }

        public IList<FaultInfo> GetFaultInfosPage(string filter, int pageIndex, int pageSize, ref int total)
        {
            return base.Channel.GetFaultInfosPage(filter, pageIndex, pageSize, ref total);
        }

        public void ConfirmFault(long id, int confirmType, string confirmPerson)
        {
            base.Channel.ConfirmFault(id, confirmType, confirmPerson);
        }

        public IList<Warning> getUnabledResetWarning()
        {
            return base.Channel.getUnabledResetWarning();
        }

        public string GetData(int value)
        {
            return base.Channel.GetData(value);
        }
    }
}

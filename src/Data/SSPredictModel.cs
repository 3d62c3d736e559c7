namespace SYTERIA.Data
{
    /// <summary>
    /// 风机启停计划
    /// </summary>
    public class SSPredictModel
    {
        public string StationId { get; set; }
        /// <summary>
        /// 1 启机，0 停机
        /// </summary>
        public int SSFlag { get; set; }
        /// <summary>
        /// 风机编号
        /// </summary>
        public string Num { get; set; }
    }
}

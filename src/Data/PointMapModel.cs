namespace SYTERIA.Data
{
    /// <summary>
    /// 测点映射
    /// </summary>
    public class PointMapModel
    {
        public string PointId { get; set; }
        /// <summary>
        /// 测点所属的场站或风机ID
        /// </summary>
        public string ObjectId { get; set; }
        /// <summary>
        /// 测点统一编码
        /// </summary>
        public string UniformCode { get; set; }
    }

    /// <summary>
    /// 测点所属对象类型
    /// </summary>
    public enum PointType
    {
        WindPowerStation,
        WindTurbine
    }
}

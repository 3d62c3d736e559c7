namespace SYTERIA.Data
{
    /// <summary>
    /// 数据字典项
    /// </summary>
    public class DictItem
    {
        /// <summary>
        /// 所属类别，即告警的一级分类
        /// </summary>
        public string Category { get; set; }
        /// <summary>
        /// 编码，即告警的二级分类
        /// </summary>
        public string Code { get; set; }
        public string Name { get; set; }
        public int OrderNo { get; set; }
        public bool Enabled { get; set; }
    }
}

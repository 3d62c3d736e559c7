/*
 * Pairs an object name with a count, such as alerts per station.
 */
namespace SYTERIA.Data
{
    /// <summary>
    /// 排行与统计数据
    /// </summary>
    public class RankingModel
    {
        public string ObjectName { get; set; }
        public int Total { get; set; }
    }
}

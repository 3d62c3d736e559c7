/*
 * Defines four id and name pairs, for turbines, wind farms, projects and lines, each returned as a
 * list by an IAlertService operation.
 */
namespace SYTERIA.Data
{
    /// <summary>
    /// 风机
    /// </summary>
    public class WindTurbine
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// 风电场
    /// </summary>
    public class WindPowerStation
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// 工程
    /// </summary>
    public class Project
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// 线路
    /// </summary>
    public class Line
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}

namespace SYTERIA.Data
{
    // 以下类型只出现在服务接口与缓存的签名中，本库不读取其成员。

    /// <summary>
    /// 停机事件
    /// </summary>
    public class ShutdownEvent
    {
    }

    /// <summary>
    /// 故障信息
    /// </summary>
    public class FaultInfo
    {
    }

    /// <summary>
    /// 故障快照
    /// </summary>
    public class FaultSnap
    {
    }

    /// <summary>
    /// 不可复位的警告
    /// </summary>
    public class Warning
    {
    }

    /// <summary>
    /// iFix报警测点
    /// </summary>
    public class IFixBJTestingPointDI
    {
    }

    /// <summary>
    /// 短时预测数据
    /// </summary>
    public class PredictDataModel
    {
    }

    /// <summary>
    /// 太阳模拟数据
    /// </summary>
    public class SatDataModel
    {
    }

    /// <summary>
    /// 检修计划
    /// </summary>
    public class MaintainPlan
    {
    }
}

namespace LANVAFEN.Service.Model.Common
{
    /// <summary>
    /// 电机速度配置
    /// </summary>
    public class NodeSpeed
    {
        /// <summary>
        /// 电机名称，如 MotorX
        /// </summary>
        public string NodeName { get; set; }

        /// <summary>
        /// 速度
        /// </summary>
        public double Speed { get; set; }
    }
}

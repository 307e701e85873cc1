namespace LANVAFEN.Service.Model.Dao
{
    /// <summary>
    /// 温控器PID参数
    /// </summary>
    public class PID
    {
        /// <summary>
        /// 比例带(Pb)
        /// </summary>
        public double Ratio { get; set; }

        /// <summary>
        /// 积分时间(Ti)
        /// </summary>
        public int Integral { get; set; }

        /// <summary>
        /// 微分时间(Td)
        /// </summary>
        public int Differential { get; set; }

        /// <summary>
        /// PID偏移(TiDeft)
        /// </summary>
        public double DifferentialDeafult { get; set; }
    }
}

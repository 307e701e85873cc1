using System.Xml.Serialization;

namespace LANVAFEN.Service.Model.Control
{
    /// <summary>
    /// General-purpose request passed to PortControlImp Read and Write.
    /// </summary>
    public class PortArgs
    {
        /// <summary>
        /// 模块ID
        /// </summary>
        public long ModuleID { get; set; }
        /// <summary>
        /// 指令名称
        /// </summary>
        public string CmdName { get; set; }

        /// <summary>
        /// 读写指令内容
        /// </summary>
        public string CmdContent { get; set; }

        /// <summary>
        /// 其它关联内容
        /// </summary>
        public string AttachData { get; set; }

        /// <summary>
        /// 节点地址，OptClient按TypeName从配置取得
        /// </summary>
        public byte NodeId { get; set; }

        /// <summary>
        /// 模块名称，如 MotorX
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// 写操作方式
        /// </summary>
        public WriteWay WriteWay { get; set; }

        /// <summary>
        /// 读操作方式
        /// </summary>
        public string ReadWay { get; set; }

        /// <summary>
        /// 距离，或速度、设定值
        /// </summary>
        public long Distance { get; set; }

        /// <summary>
        /// 附加参数：PID、R1~R24、输出点位
        /// </summary>
        public object Reserve { get; set; }

        /// <summary>
        /// 手动或自动："Manual" 或 "Auto"
        /// </summary>
        public string ManualOrAuto { get; set; }
    }

    /// <summary>
    /// Result of an amplifier read; ObjType defaults to 1 (device).
    /// </summary>
    public class PortArgReadAMP
    {
        /// <summary>
        /// 类型：设备(1)
        /// </summary>
        public int ObjType { get; set; } = 1;

        /// <summary>
        /// 实际读取的值
        /// </summary>
        public string DataValue { get; set; }
    }

    /// <summary>
    /// Multi-register read request and its result; DataValue stays null until filled.
    /// </summary>
    public class PortArgReadMCtl
    {
        /// <summary>
        /// 类型：设备(1)
        /// </summary>
        public int ObjType { get; set; } = 1;

        /// <summary>
        /// 读取个数
        /// </summary>
        public int ReadCount { get; set; }
        /// <summary>
        /// 读取起始地址
        /// </summary>
        public int ReadAddress { get;set; }
        /// <summary>
        /// 实际读取的值数组
        /// </summary>
        public int[] DataValue { get; set; }
    }

    /// <summary>
    /// Heating read result; DataValue stays null until filled.
    /// </summary>
    public class PortArgReadHeat
    {
        /// <summary>
        /// 类型：设备(1)
        /// </summary>
        public int ObjType { get; set; } = 1;

        /// <summary>
        /// 实际读取的值
        /// </summary>
        public double[] DataValue { get; set; }
    }

    /// <summary>
    /// Value to write to the heater; WriteValue defaults to 0.0.
    /// </summary>
    public class PortArgWriteHeat
    {
        /// <summary>
        /// 类型：设备(1)
        /// </summary>
        public int ObjType { get; set; } = 1;

        /// <summary>
        /// 写的值
        /// </summary>
        public double WriteValue { get; set; } = 0.0;
    }
}

/*
 * Loads one XML file into settable properties in the constructor. Elements are converted by
 * XElement's explicit casts, so a missing element makes a value-type cast throw, while a missing
 * Port gives null. The properties stay writable after loading, which lets the example and the test
 * fixture change the port or timings before passing the object to OptClient.
 */
using LANVAFEN.Service.Model.Common;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace LANVAFEN.Service.Common.ReadXML
{
    /// <summary>
    /// 读取XML配置
    /// </summary>
    public class ReadConfigUtil
    {
        /// <summary>
        /// 构造：读取配置文件
        /// </summary>
        /// <param name="path">XML配置文件路径</param>
        public ReadConfigUtil(string path)
        {
            XElement root = XDocument.Load(path).Root;
            Port = (string)root.Element("Port");
            IsAutoGetPort = (bool)root.Element("IsAutoGetPort");
            Baudrate = (int)root.Element("Baudrate");
            // Each Node needs a Name and an ID from 0 to 255: a repeated Name makes ToDictionary
            // throw, and an ID that is missing or out of range makes byte.Parse throw.
            ModBusNodeIDs = root.Element("ModBusNodeIDs").Elements("Node")
                .ToDictionary(node => (string)node.Attribute("Name"), node => byte.Parse((string)node.Attribute("ID")));
            // Speeds keep the file's order and may repeat a NodeName, and a missing Speed
            // attribute throws on the double cast.
            GetSpeed = root.Element("GetSpeed").Elements("NodeSpeed")
                .Select(node => new NodeSpeed { NodeName = (string)node.Attribute("NodeName"), Speed = (double)node.Attribute("Speed") })
                .ToList();
            SpeedMoveToBottom = (double)root.Element("SpeedMoveToBottom");
            DissolveMoveDistance = (double)root.Element("DissolveMoveDistance");
            CoolingPipeWatingTime = (double)root.Element("CoolingPipeWatingTime");
            // The test fixture overwrites this with 1000 and the cooling wait with 0 after
            // loading, so in tests the XML values for these two are not used.
            MotorWaitTimeout = (int)root.Element("MotorWaitTimeout");
        }

        /// <summary>
        /// 串口名称
        /// </summary>
        public string Port { get; set; }

        /// <summary>
        /// 是否自动查找电机串口
        /// </summary>
        public bool IsAutoGetPort { get; set; }

        /// <summary>
        /// 波特率
        /// </summary>
        public int Baudrate { get; set; }

        /// <summary>
        /// 模块名称对应的节点地址
        /// </summary>
        public Dictionary<string, byte> ModBusNodeIDs { get; set; }

        /// <summary>
        /// 电机速度
        /// </summary>
        public List<NodeSpeed> GetSpeed { get; set; }

        /// <summary>
        /// Z轴移动到底部的速度
        /// </summary>
        public double SpeedMoveToBottom { get; set; }

        /// <summary>
        /// 溶解摇动距离，乘以2000步
        /// </summary>
        public double DissolveMoveDistance { get; set; }

        /// <summary>
        /// 冷却管等待时间，乘以15秒
        /// </summary>
        public double CoolingPipeWatingTime { get; set; }

        /// <summary>
        /// 等待电机回原点或到位的最长时间(ms)，超时则写入失败
        /// </summary>
        public int MotorWaitTimeout { get; set; }
    }
}

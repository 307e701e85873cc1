using Microsoft.Extensions.Logging;
using LANVAFEN.Service.Common.Extend;
using LANVAFEN.Service.Common.Logging;
using LANVAFEN.Service.Common.ReadXML;
using LANVAFEN.Service.Model.Control;
using LANVAFEN.Service.ServerClient.Interface;
using LANVAFEN.Service.ServerClient.TempController;
using System;

namespace LANVAFEN.Service.ServerClient.RS485Control
{
    /// <summary>
    /// Y轴
    /// </summary>
    public partial class MotorYPort : SerialPortImp, PortControlImp
    {
    }
}

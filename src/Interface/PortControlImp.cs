using LANVAFEN.Service.Model.Control;

namespace LANVAFEN.Service.ServerClient.Interface
{
    /// <summary>
    /// Common read and write entry point for port-attached modules.
    /// </summary>
    public interface PortControlImp
    {
        /// <summary>
        /// 写
        /// </summary>
        /// <param name="args">参数</param>
        /// <returns></returns>
        bool Write(PortArgs args);


        /// <summary>
        /// 读
        /// </summary>
        /// <param name="args">参数</param>
        /// <returns>读取结果</returns>
        object Read(PortArgs args);
    }
}

using VelraTro.Model;

namespace VelraTro.CAP
{
    /// <summary>
    /// APE 发送队列
    /// </summary>
    public class CapPublished : BaseMessage
    {
    }
}

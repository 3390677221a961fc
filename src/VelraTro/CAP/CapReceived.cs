/*
 * Received-message record: the shared message fields plus the consumer group that took the
 * message.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace VelraTro.CAP
{
    /// <summary>
    /// APE 接收队列
    /// </summary>
    public class CapReceived : BaseMessage
    {
        [Display(Name = "所属消费组")]
        [DisplayName("所属消费组")]
        public virtual string Group { get; set; }
    }
}

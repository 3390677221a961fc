namespace VelraTro.CAP
{
    /// <summary>
    /// Custom header keys. The same names are read by the Message, TransportMessage and
    /// ISubscribeContext extensions, so renaming one breaks the readers.
    /// </summary>
    public static class CapHeaders
    {
        /// <summary>
        /// 消息队列名称空间
        /// </summary>
        public const string Namespace = "cap-msg-ns";

        /// <summary>
        /// 鉴权参数
        /// </summary>
        public const string Authorization = "cap-msg-auth";

        /// <summary>
        /// 用户ID
        /// </summary>
        public const string UserId = "cap-msg-userid";

        /// <summary>
        /// 消息队列名称
        /// </summary>
        public const string Queue = "cap-msg-queue";

        /// <summary>
        /// 原始参数
        /// </summary>
        public const string SourceParameter = "cap-source-parameter";
    }
}

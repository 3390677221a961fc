/*
 * Base entity for stored CAP messages, carrying id, name, content, retry count, timestamps,
 * correlation id, content hash and status text, each with a display name. Clear normalises an
 * instance by filling in an id and creation time and trimming its text fields.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using VelraTro.Model;

namespace VelraTro.CAP
{
    public abstract class BaseMessage : IDataEntity
    {
        [Key]
        [Required]
        [Display(Name = "消息编号")]
        [DisplayName("消息编号")]
        public virtual long Id { get; set; }

        [Display(Name = "版本")]
        [DisplayName("版本")]
        public virtual string Version { get; set; }

        [Display(Name = "消息名称")]
        [DisplayName("消息名称")]
        public virtual string Name { get; set; }

        [Display(Name = "消息内容")]
        [DisplayName("消息内容")]
        public virtual string Content { get; set; }

        [Display(Name = "创建时间")]
        [DisplayName("创建时间")]
        public virtual DateTime Added { get; set; } = DateTime.Now;

        [Display(Name = "重试次数")]
        [DisplayName("重试次数")]
        public virtual int Retries { get; set; }

        [Display(Name = "过期时间")]
        [DisplayName("过期时间")]
        public virtual DateTime? ExpiresAt { get; set; } = DateTime.Now;

        [Display(Name = "消息链路 ID")]
        [DisplayName("消息链路 ID")]
        public virtual string CorrelationId { get; set; }

        [Display(Name = "消息内容 MD5")]
        [DisplayName("消息内容 MD5")]
        public virtual string ContentMd5 { get; set; }

        [Display(Name = "状态")]
        [DisplayName("状态")]
        public virtual string StatusName { get; set; } = "Scheduled";

        /// <summary>
        /// Values that IsEmpty reports as empty are replaced: the id by a new Snowflake id, text
        /// fields by an empty string, Retries by 0 and Added by the current local time. Other text
        /// is trimmed. ExpiresAt and StatusName are left unchanged.
        /// </summary>
        public virtual void Clear()
        {
            if (Id.IsEmpty())
            {
                Id = SnowflakeHelper.GetId();
            }
            Version = Version.IsEmpty() ? string.Empty : Version.Trim();
            Name = Name.IsEmpty() ? string.Empty : Name.Trim();
            Content = Content.IsEmpty() ? string.Empty : Content.Trim();
            if (Retries.IsEmpty())
            {
                Retries = 0;
            }
            if (Added.IsEmpty())
            {
                Added = DateTime.Now;
            }

            CorrelationId = CorrelationId.IsEmpty() ? string.Empty : CorrelationId.Trim();
            ContentMd5 = ContentMd5.IsEmpty() ? string.Empty : ContentMd5.Trim();
        }
    }
}

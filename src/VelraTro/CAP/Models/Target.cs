/*
 * Describes a message destination as a namespace plus either a name or a queue, with text trimmed
 * and blank parts left null. A queue also becomes the name, so ToString renders both kinds as
 * "namespace@name", or as the bare name without a namespace. Create(string) parses that form back,
 * splitting on an ASCII or full-width at sign.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace VelraTro.CAP.Models
{
    public class Target
    {
        #region Construction

        public Target(string @namespace, string name, string queue)
        {
            if (!string.IsNullOrWhiteSpace(@namespace))
            {
                Namespace = @namespace.Trim();
            }

            if (!string.IsNullOrWhiteSpace(name))
            {
                Name = name.Trim();
            }

            if (!string.IsNullOrWhiteSpace(queue))
            {
                // A queue overwrites any name passed in; for example, Target("ns", "a", "q") has
                // Name "q".
                Queue = queue.Trim();
                Name = queue.Trim();
            }
        }

        public Target(string @namespace, string name) : this(@namespace, name, string.Empty)
        {
        }

        public Target() : this(string.Empty, string.Empty, string.Empty)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// 命名空间
        /// </summary>
        public string Namespace { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 队列名称
        /// </summary>
        public string Queue { get; set; }

        /// <summary>
        /// 是否队列
        /// </summary>
        public bool IsQueue => !string.IsNullOrWhiteSpace(Queue);

        #endregion

        public override string ToString()
        {
            if (!string.IsNullOrWhiteSpace(Namespace))
            {
                // With Namespace "ns" and a null Name, the result is "ns@".
                return $"{Namespace.Trim()}@{Name?.Trim()}";
            }
            return Name?.Trim();
        }

        public static Target Create(string @namespace, string name)
        {
            return new Target(@namespace, name, string.Empty);
        }

        public static Target CreateQueue(string @namespace, string queue)
        {
            return new Target(@namespace, string.Empty, queue);
        }

        public static Target CreateQueue(string queue)
        {
            return new Target(string.Empty, string.Empty, queue);
        }

        public static Target Create(string name)
        {
            // An index above zero means at least one character precedes the separator. A leading
            // "@x" is therefore not split and becomes the whole name, while "orders@created" gives
            // Namespace "orders" and Name "created".
            if (name.IndexOf('@') > 0 || name.IndexOf('＠') > 0)
            {
                // With a trailing separator, as in "ns@", the name is empty. Parts after a second
                // '@' are dropped.
                var targets = name.Split(new[] { '@', '＠' }, StringSplitOptions.RemoveEmptyEntries);
                return new Target(targets[0], targets.Length > 1 ? targets[1] : string.Empty);
            }

            return new Target(string.Empty, name);
        }
    }
}

/*
 * Marker attribute without members for classes or methods, allowed once per target.
 */
namespace VelraTro.CAP
{
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Method, AllowMultiple = false)]
    public class TopicIgnoreAttribute : System.Attribute
    {

    }
}

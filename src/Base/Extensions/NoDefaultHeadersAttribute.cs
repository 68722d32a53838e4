using System;

namespace CYVITIX.Service.Base.Extensions
{
    /// <summary>
    /// Marks a controller or action whose responses should carry no default headers; nothing in
    /// this service reads it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class NoDefaultHeadersAttribute : Attribute
    {
    }
}

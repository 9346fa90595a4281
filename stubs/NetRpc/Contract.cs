// Stand-in for the NetRpc RPC library, which no registry serves: the attributes a service contract
// carries and the typed fault that a declared service exception becomes on the client.
using System;

namespace NetRpc
{
    // The route, api-key and fault-code attributes only mark the contract; this replacement
    // carries every header on every call and sends faults by type.
    [AttributeUsage(AttributeTargets.Interface)]
    public class HttpRouteAttribute : Attribute
    {
        public HttpRouteAttribute(string template, bool trimActionAsync = false)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Interface, AllowMultiple = true)]
    public class SecurityApiKeyDefineAttribute : Attribute
    {
        public SecurityApiKeyDefineAttribute(string name, string key, string description)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class SecurityApiKeyAttribute : Attribute
    {
        public SecurityApiKeyAttribute(string name)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Interface, AllowMultiple = true)]
    public class FaultExceptionDefineAttribute : Attribute
    {
        public FaultExceptionDefineAttribute(Type detailType, int statusCode, int errorCode)
        {
        }
    }

    /// <summary>
    /// Declares that a method may raise this exception; the client then receives it as
    /// FaultException of that type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class FaultExceptionAttribute : Attribute
    {
        public FaultExceptionAttribute(Type detailType)
        {
            DetailType = detailType;
        }

        public Type DetailType { get; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class GrpcIgnoreAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RabbitMQIgnoreAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class TracerIgnoreAttribute : Attribute
    {
    }

    public class FaultException<T> : Exception where T : Exception
    {
        public FaultException(T detail, string message) : base(message)
        {
            Detail = detail;
        }

        public T Detail { get; }
    }
}

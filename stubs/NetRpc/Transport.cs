// Stand-in for the NetRpc RPC library, which no registry serves: the wire both sides share. A call
// is one TCP connection: the request (method, JSON arguments, headers) and the upload in chunks go
// out; progress frames, then a result (with its stream in chunks), a typed fault or an error come
// back. The client closes the connection to cancel.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace NetRpc
{
    public class EventArgsT<T> : EventArgs
    {
        public EventArgsT(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }

    internal class Request
    {
        public string Method { get; set; }
        public List<string> Args { get; set; }
        public Dictionary<string, string> Header { get; set; }
    }

    internal static class Wire
    {
        public const byte Progress = 1, Result = 2, Fault = 3, Error = 4;

        // Stream properties travel as chunks after the JSON, not inside it.
        public static readonly JsonSerializerOptions Options = new()
        {
            TypeInfoResolver = new DefaultJsonTypeInfoResolver
            {
                Modifiers =
                {
                    info =>
                    {
                        if (info.Kind != JsonTypeInfoKind.Object) return;
                        foreach (var p in info.Properties.Where(p => typeof(Stream).IsAssignableFrom(p.PropertyType)).ToList())
                            info.Properties.Remove(p);
                    }
                }
            }
        };

        public static bool IsCallback(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Action<>);

        public static PropertyInfo StreamProperty(Type type) => type.GetProperties().FirstOrDefault(p => p.PropertyType == typeof(Stream));

        public static void WriteStream(BinaryWriter writer, Stream stream)
        {
            var buffer = new byte[81920];
            int n;
            while (stream != null && (n = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                writer.Write(n);
                writer.Write(buffer, 0, n);
            }
            writer.Write(0);
        }

        public static MemoryStream ReadStream(BinaryReader reader)
        {
            var stream = new MemoryStream();
            int n;
            while ((n = reader.ReadInt32()) > 0)
                stream.Write(reader.ReadBytes(n));
            stream.Position = 0;
            return stream;
        }
    }
}

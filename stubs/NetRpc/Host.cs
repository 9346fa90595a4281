// Stand-in for the NetRpc RPC library, which no registry serves: the host side that serves one
// contract on a loopback port. An exception that the called method declares with FaultException
// goes back by type; any other goes back as an error message.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace NetRpc
{
    /// <summary>
    /// The headers of the call being served.
    /// </summary>
    public static class RpcContext
    {
        internal static readonly AsyncLocal<Dictionary<string, string>> CurrentHeader = new();

        public static Dictionary<string, string> Header => CurrentHeader.Value;
    }

    public class RpcHost : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly object _service;
        private readonly Type _contract;

        private RpcHost(object service, Type contract, int port)
        {
            _service = service;
            _contract = contract;
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            _ = AcceptAsync();
        }

        /// <summary>
        /// Port 0 takes a free port; Port tells which.
        /// </summary>
        public static RpcHost Start<TContract>(TContract service, int port) => new(service, typeof(TContract), port);

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        public void Dispose()
        {
            _listener.Stop();
        }

        private async Task AcceptAsync()
        {
            while (true)
            {
                TcpClient client;
                try { client = await _listener.AcceptTcpClientAsync(); }
                catch { return; }
                _ = Task.Run(() => ServeAsync(client));
            }
        }

        private async Task ServeAsync(TcpClient client)
        {
            using var link = client;
            var stream = client.GetStream();
            var writer = new BinaryWriter(stream);
            var gate = new object();
            MethodInfo method = null;
            try
            {
                var reader = new BinaryReader(stream);
                var request = JsonSerializer.Deserialize<Request>(reader.ReadString());
                var upload = Wire.ReadStream(reader);
                method = _contract.GetMethod(request.Method);
                var cancel = new CancellationTokenSource();
                // The client sends nothing more, so the end of the stream means it has gone.
                _ = Task.Run(() =>
                {
                    try { stream.ReadByte(); } catch { /* gone */ }
                    try { cancel.Cancel(); } catch { /* done */ }
                });
                var parameters = method.GetParameters();
                var args = new object[parameters.Length];
                var next = 0;
                for (var i = 0; i < parameters.Length; i++)
                {
                    var type = parameters[i].ParameterType;
                    if (type == typeof(Stream)) args[i] = upload;
                    else if (type == typeof(CancellationToken)) args[i] = cancel.Token;
                    else if (Wire.IsCallback(type))
                        args[i] = typeof(RpcHost).GetMethod(nameof(Callback), BindingFlags.NonPublic | BindingFlags.Static)
                            .MakeGenericMethod(type.GetGenericArguments()[0]).Invoke(null, new object[] { writer, gate });
                    else args[i] = JsonSerializer.Deserialize(request.Args[next++], type, Wire.Options);
                }
                RpcContext.CurrentHeader.Value = request.Header;
                var task = (Task)method.Invoke(_service, args);
                await task;
                var resultType = method.ReturnType.IsGenericType ? method.ReturnType.GetGenericArguments()[0] : null;
                var result = resultType == null ? null : task.GetType().GetProperty("Result").GetValue(task);
                using var resultStream = result == null ? null : (Stream)Wire.StreamProperty(resultType)?.GetValue(result);
                lock (gate)
                {
                    writer.Write(Wire.Result);
                    writer.Write(result == null ? "" : JsonSerializer.Serialize(result, resultType, Wire.Options));
                    Wire.WriteStream(writer, resultStream);
                }
            }
            catch (Exception e)
            {
                e = (e as TargetInvocationException)?.InnerException ?? e;
                var declared = method != null && method.GetCustomAttributes<FaultExceptionAttribute>().Any(a => a.DetailType == e.GetType());
                try
                {
                    lock (gate)
                    {
                        writer.Write(declared ? Wire.Fault : Wire.Error);
                        if (declared) writer.Write(e.GetType().AssemblyQualifiedName);
                        writer.Write(e.Message);
                    }
                }
                catch { /* the client has gone */ }
            }
        }

        private static Action<TInfo> Callback<TInfo>(BinaryWriter writer, object gate)
        {
            return info =>
            {
                lock (gate)
                {
                    writer.Write(Wire.Progress);
                    writer.Write(JsonSerializer.Serialize(info, Wire.Options));
                    writer.Flush();
                }
            };
        }
    }
}

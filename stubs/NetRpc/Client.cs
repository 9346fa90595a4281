// Stand-in for the NetRpc RPC library, which no registry serves: the client proxy. Every call of
// Proxy goes over loopback TCP to an RpcHost, carrying AdditionHeader. No TLS: the root
// certificate handed to CreateClientProxy is taken and not checked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace NetRpc
{
    public interface IClientProxy : IDisposable
    {
        Task HeartbeatAsync();
        void StartHeartbeat(bool isImmediate);
    }

    public class RpcDispatchProxy : DispatchProxy
    {
        internal Func<MethodInfo, object[], object> Call;

        protected override object Invoke(MethodInfo targetMethod, object[] args) => Call(targetMethod, args);
    }

    public class ClientProxy<T> : IClientProxy where T : class
    {
        private readonly string _host;
        private readonly int _port;
        private readonly int _timeout;
        private readonly int _heartbeatInterval;
        private Timer _timer;
        private bool _connected;

        public ClientProxy(string host, int port, int timeout, int heartbeatInterval)
        {
            _host = host;
            _port = port;
            _timeout = timeout;
            _heartbeatInterval = heartbeatInterval;
            Proxy = DispatchProxy.Create<T, RpcDispatchProxy>();
            ((RpcDispatchProxy)(object)Proxy).Call = Invoke;
        }

        public T Proxy { get; }
        public Dictionary<string, object> AdditionHeader { get; set; } = new();
        public event Func<IClientProxy, Task> Heartbeat;
        public event EventHandler Connected;
        public event EventHandler DisConnected;
        public event EventHandler<EventArgsT<Exception>> ExceptionInvoked;

        /// <summary>
        /// Runs the Heartbeat handlers; the first success raises Connected and the first failure
        /// after that raises DisConnected, then throws.
        /// </summary>
        public async Task HeartbeatAsync()
        {
            try
            {
                foreach (var handler in Heartbeat?.GetInvocationList() ?? Array.Empty<Delegate>())
                    await ((Func<IClientProxy, Task>)handler)(this);
                if (_connected) return;
                _connected = true;
                Connected?.Invoke(this, EventArgs.Empty);
            }
            catch
            {
                if (_connected)
                {
                    _connected = false;
                    DisConnected?.Invoke(this, EventArgs.Empty);
                }
                throw;
            }
        }

        public void StartHeartbeat(bool isImmediate)
        {
            _timer = new Timer(async _ =>
            {
                try { await HeartbeatAsync(); }
                catch { /* DisConnected has told it */ }
            }, null, isImmediate ? 0 : _heartbeatInterval, _heartbeatInterval);
        }

        public void Dispose()
        {
            _timer?.Dispose();
        }

        private object Invoke(MethodInfo method, object[] args)
        {
            var call = CallAsync(method, args);
            if (method.ReturnType == typeof(Task)) return call;
            return typeof(ClientProxy<T>).GetMethod(nameof(CastAsync), BindingFlags.NonPublic | BindingFlags.Static)
                .MakeGenericMethod(method.ReturnType.GetGenericArguments()[0]).Invoke(null, new object[] { call });
        }

        private static async Task<TResult> CastAsync<TResult>(Task<object> call) => (TResult)await call;

        private async Task<object> CallAsync(MethodInfo method, object[] args)
        {
            var parameters = method.GetParameters();
            var token = args.OfType<CancellationToken>().FirstOrDefault();
            token.ThrowIfCancellationRequested();
            using var limit = CancellationTokenSource.CreateLinkedTokenSource(token);
            limit.CancelAfter(_timeout);
            using var client = new TcpClient();
            // Cancelling or running out of time closes the link, which ends the call on both sides.
            using var registration = limit.Token.Register(client.Dispose);
            try
            {
                await client.ConnectAsync(_host, _port, limit.Token);
                var stream = client.GetStream();
                var writer = new BinaryWriter(stream);
                var reader = new BinaryReader(stream);
                var request = new Request
                {
                    Method = method.Name,
                    Args = new List<string>(),
                    Header = AdditionHeader.ToDictionary(p => p.Key, p => p.Value?.ToString())
                };
                Stream upload = null;
                Delegate callback = null;
                for (var i = 0; i < parameters.Length; i++)
                {
                    var type = parameters[i].ParameterType;
                    if (type == typeof(Stream)) upload = (Stream)args[i];
                    else if (Wire.IsCallback(type)) callback = (Delegate)args[i];
                    else if (type != typeof(CancellationToken)) request.Args.Add(JsonSerializer.Serialize(args[i], type, Wire.Options));
                }
                writer.Write(JsonSerializer.Serialize(request));
                Wire.WriteStream(writer, upload);
                writer.Flush();
                while (true)
                {
                    switch (reader.ReadByte())
                    {
                        case Wire.Progress:
                            var info = reader.ReadString();
                            callback?.DynamicInvoke(JsonSerializer.Deserialize(info, callback.GetType().GetGenericArguments()[0], Wire.Options));
                            break;
                        case Wire.Result:
                            return ReadResult(reader, method.ReturnType);
                        case Wire.Fault:
                            var detailType = Type.GetType(reader.ReadString(), true);
                            throw (Exception)Activator.CreateInstance(typeof(FaultException<>).MakeGenericType(detailType),
                                Activator.CreateInstance(detailType), reader.ReadString());
                        default:
                            throw new Exception(reader.ReadString());
                    }
                }
            }
            catch (Exception) when (limit.IsCancellationRequested)
            {
                if (token.IsCancellationRequested) throw new OperationCanceledException(token);
                throw new TimeoutException($"{method.Name} took longer than {_timeout} ms.");
            }
            catch (Exception e)
            {
                ExceptionInvoked?.Invoke(this, new EventArgsT<Exception>(e));
                throw;
            }
        }

        private static object ReadResult(BinaryReader reader, Type returnType)
        {
            var json = reader.ReadString();
            var stream = Wire.ReadStream(reader);
            if (returnType == typeof(Task)) return null;
            var type = returnType.GetGenericArguments()[0];
            var result = JsonSerializer.Deserialize(json, type, Wire.Options);
            if (result != null) Wire.StreamProperty(type)?.SetValue(result, stream);
            return result;
        }
    }
}

namespace NetRpc.Grpc
{
    public static class NetRpcManager
    {
        /// <summary>
        /// timeout bounds each call and heartbeatInterval the heartbeat, both in ms.
        /// </summary>
        public static ClientProxy<T> CreateClientProxy<T>(string host, int port, string publicKey, string sslTargetName,
            int timeout, int heartbeatInterval) where T : class
        {
            return new ClientProxy<T>(host, port, timeout, heartbeatInterval);
        }
    }
}

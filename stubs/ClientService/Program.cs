// Stand-in for the translation and document service, a host that can't be had here: serves
// IClientService through the NetRpc replacement on a loopback port, and the chat web app over HTTP
// beside it. Usage: ClientService.StandIn [port [chatPort]]; without them settings.json decides.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Core.ClientService.DataContract;
using NetRpc;

namespace ClientService.StandIn
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            var settings = Settings.Load(Path.Combine(AppContext.BaseDirectory, "settings.json"));
            var port = args.Length > 0 ? int.Parse(args[0]) : settings.Port;
            var chatPort = args.Length > 1 ? int.Parse(args[1]) : settings.ChatPort;
            using var host = RpcHost.Start<IClientService>(new ClientService(settings), port);
            using var chat = new ChatWebApp(settings, chatPort);
            Console.WriteLine($"IClientService on 127.0.0.1:{host.Port}, chat web app on {chat.BaseAddress}");
            await Task.Delay(Timeout.Infinite);
        }
    }
}

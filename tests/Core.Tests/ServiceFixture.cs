/*
 * Starts one RPC service host and one chat web app for a whole xUnit collection, and gives each
 * test a temporary folder and a fresh user. xUnit builds ServiceFixture once for the "service"
 * collection, hands it to every ServiceTests subclass through the constructor, and disposes it
 * after the last test. LoginAsync registers a new user in the shared Settings, then connects and
 * logs in through the static ClientManager. A test's Dispose closes that manager and deletes its
 * folder.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using ClientService.StandIn;
using Core.ClientService.Client;
using Core.ClientService.DataContract;
using Core.Model;
using NetRpc;
using Xunit;

namespace Core.Tests
{
    /// <summary>
    /// The stand-in service and its chat web app on free loopback ports, shared by the tests that
    /// go through ClientManager.
    /// </summary>
    public sealed class ServiceFixture : IDisposable
    {
        public ServiceFixture()
        {
            Settings = Settings.Load(Path.Combine(AppContext.BaseDirectory, "settings.json"));
            Service = new global::ClientService.StandIn.ClientService(Settings);
            // Port 0 is passed here, and ConnectAsync later reads the port actually used through
            // Host.Port.
            Host = RpcHost.Start<IClientService>(Service, 0);
            // Binding a listener to port 0 makes the OS pick a free loopback port. It is read and
            // released so that ChatWebApp can use it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var chatPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Chat = new ChatWebApp(Settings, chatPort);
        }

        public Settings Settings { get; }
        public global::ClientService.StandIn.ClientService Service { get; }
        public RpcHost Host { get; }
        public ChatWebApp Chat { get; }

        public void Dispose()
        {
            Host.Dispose();
            Chat.Dispose();
        }
    }

    [CollectionDefinition("service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture>
    {
    }

    /// <summary>
    /// Each test logs in as a user of its own, with files in a folder of its own.
    /// </summary>
    [Collection("service")]
    public abstract class ServiceTests : IDisposable
    {
        protected readonly ServiceFixture Fixture;
        /// <summary>
        /// xUnit creates a new instance per test, so each test gets its own directory.
        /// </summary>
        protected readonly string Dir = Directory.CreateTempSubdirectory().FullName;

        protected ServiceTests(ServiceFixture fixture)
        {
            Fixture = fixture;
        }

        protected string Out => Path.Combine(Dir, "out");

        public void Dispose()
        {
            // ClientManager is static, so closing it here keeps one test's connection from
            // carrying into the next.
            ClientManager.Close();
            Directory.Delete(Dir, true);
        }

        protected async Task ConnectAsync(int? port = null)
        {
            ClientManager.Init("127.0.0.1", port ?? Fixture.Host.Port, Dir);
            await ClientManager.ConnectAsync();
        }

        protected async Task<string> LoginAsync()
        {
            // The "N" format gives 32 hex digits with no hyphens. This keeps user names unique in
            // the shared Users list.
            var name = "user" + Guid.NewGuid().ToString("N");
            lock (Fixture.Settings) Fixture.Settings.Users.Add(new User { Name = name, Password = "secret1", Words = 1000 });
            await ConnectAsync();
            // The user was added before connecting, so the service can find it at login.
            await ClientManager.LoginAsync(name, "secret1", LoginApp.CTC);
            return name;
        }

        protected string Write(string name, string text)
        {
            var path = Path.Combine(Dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Reads from the out subfolder, while Write puts input files directly in Dir.
        /// </summary>
        protected string Read(string name) => File.ReadAllText(Path.Combine(Out, name));
    }
}

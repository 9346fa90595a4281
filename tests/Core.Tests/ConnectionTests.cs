/*
 * Drives the static ClientManager against the shared fixture service to check connection events,
 * login outcomes, session takeover and text translation. ClientManager's events are static, so
 * each test removes its handlers in finally; a leftover handler would fire in later tests. Service
 * failures arrive as FaultException typed by the declared exception. Each failure case is picked
 * by the user name alone: plain, nobody, locked, dongle, machine or both.
 */
using System;
using System.Net.Sockets;
using System.Threading.Tasks;
using Core.ClientService.Client;
using Core.ClientService.DataContract;
using Core.Model;
using NetRpc;
using NetRpc.Grpc;
using Xunit;

namespace Core.Tests
{
    public class ConnectionTests : ServiceTests
    {
        public ConnectionTests(ServiceFixture fixture) : base(fixture)
        {
        }

        [Fact]
        public async Task ConnectRaisesConnectedAndTheHeartbeatNoticesTheServiceStop()
        {
            // A second host on port 0 takes any free port. Disposing it below is what the
            // heartbeat must notice, and the shared fixture host stays untouched.
            var host = RpcHost.Start<IClientService>(new global::ClientService.StandIn.ClientService(Fixture.Settings), 0);
            var connected = new TaskCompletionSource();
            var disconnected = new TaskCompletionSource();
            EventHandler onConnected = (s, e) => connected.TrySetResult();
            EventHandler onDisconnected = (s, e) => disconnected.TrySetResult();
            ClientManager.Connected += onConnected;
            ClientManager.DisConnected += onDisconnected;
            try
            {
                await ConnectAsync(host.Port);
                Assert.True(connected.Task.IsCompleted);
                host.Dispose();
                // The heartbeat has up to 30 seconds to raise DisConnected. After that, a new
                // ConnectAsync fails at the socket because nothing listens on that port any more.
                await disconnected.Task.WaitAsync(TimeSpan.FromSeconds(30));
                await Assert.ThrowsAnyAsync<SocketException>(ClientManager.ConnectAsync);
            }
            finally
            {
                ClientManager.Connected -= onConnected;
                ClientManager.DisConnected -= onDisconnected;
            }
        }

        [Fact]
        public async Task LoginJoinsTheSessionAndFaultsByDeclaredType()
        {
            await LoginAsync();
            // A freshly logged-in user starts with a balance of 1000 words.
            Assert.Equal(1000, (await ClientManager.Proxy.GetRemainWordsAsync()).RemainWords);
            // A wrong password, an unknown name and a locked account each map to their own fault
            // type.
            await Assert.ThrowsAsync<FaultException<UserNameOrPasswordIsWrongException>>(() => ClientManager.LoginAsync("plain", "wrong", LoginApp.CTC));
            await Assert.ThrowsAsync<FaultException<UserNameDoNotExistException>>(() => ClientManager.LoginAsync("nobody", "secret1", LoginApp.CTC));
            await Assert.ThrowsAsync<FaultException<UserNameLockedException>>(() => ClientManager.LoginAsync("locked", "secret1", LoginApp.CTC));
        }

        [Fact]
        public async Task LicenceFactorsDecideTheLogin()
        {
            await ConnectAsync();
            // No dongle is attached, so a dongle user is refused before the service is asked.
            await Assert.ThrowsAsync<InvalidOperationException>(() => ClientManager.LoginAsync("dongle", "secret1", LoginApp.CTC));
            await Assert.ThrowsAsync<FaultException<MachineCodeOverLimitException>>(() => ClientManager.LoginAsync("machine", "secret1", LoginApp.CTC));
            // With both factors the failed dongle is passed over and the machine code alone gets in.
            var result = await ClientManager.LoginAsync("both", "secret1", LoginApp.CTC);
            // The login that succeeds through the machine code alone reports no company type.
            Assert.Equal(OrgType.None, result.CompanyType);
            Assert.NotNull(await ClientManager.Proxy.GetRemainWordsAsync());
        }

        [Fact]
        public async Task ASecondLoginElsewhereRaisesAccountLoginedOnOtherPlace()
        {
            var name = await LoginAsync();
            var raised = false;
            EventHandler onOtherPlace = (s, e) => raised = true;
            ClientManager.AccountLoginedOnOtherPlace += onOtherPlace;
            // A second proxy logs the same user in. Before it does, it fetches the session id for
            // that name and puts it in its sid header.
            using var other = NetRpcManager.CreateClientProxy<IClientService>("127.0.0.1", Fixture.Host.Port, null, null, 60000, 60000);
            other.AdditionHeader["sid"] = (await other.Proxy.GetUserType(name)).SessionId;
            await other.Proxy.LoginAsync(name, "secret1", LoginApp.CTC, DomainType.Default, null, null, "en");
            try
            {
                // raised is checked only after this call, because the event comes with the fault
                // that the first client's next call gets. The second client keeps working.
                await Assert.ThrowsAsync<FaultException<UserLoginedOnOtherPlaceException>>(ClientManager.Proxy.GetRemainWordsAsync);
                Assert.True(raised);
                Assert.NotNull(await other.Proxy.GetRemainWordsAsync());
            }
            finally
            {
                ClientManager.AccountLoginedOnOtherPlace -= onOtherPlace;
            }
        }

        [Fact]
        public async Task TextsAreTranslatedWithAndWithoutLogin()
        {
            await ConnectAsync();
            // Each line is translated on its own and given the [EN] prefix. The no-login call
            // works before any login, while the counted call faults.
            Assert.Equal("[EN] 你好\n[EN] 世界", await ClientManager.TranslateTextsNoLoginAsync("你好\n世界", LanguageType.ZH, LanguageType.EN, false));
            await Assert.ThrowsAsync<FaultException<UserNotLoginedException>>(() => ClientManager.TranslateTextsAsync("你好", LanguageType.ZH, LanguageType.EN, false));
            await LoginAsync();
            // With the bilingual flag true, the source line is kept above its translation. The two
            // characters are charged, so the balance goes from 1000 to 998.
            Assert.Equal("你好\n[EN] 你好", await ClientManager.TranslateTextsAsync("你好", LanguageType.ZH, LanguageType.EN, true));
            Assert.Equal(998, (await ClientManager.Proxy.GetRemainWordsAsync()).RemainWords);
            // 999 characters exceed the 998 left, so the service refuses the whole text.
            await Assert.ThrowsAsync<FaultException<WordsIsNotEnoughException>>(() => ClientManager.TranslateTextsAsync(new string('a', 999), LanguageType.EN, LanguageType.ZH, false));
        }
    }
}

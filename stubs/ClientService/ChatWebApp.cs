// Stand-in for the chat web app beside the service, a host that can't be had here. POST /login
// with {"Account", "Password"} of a service user answers {"Url"} of that user's chat, a wrong
// password gets 401, and GET of the chat address shows the chat page.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace ClientService.StandIn
{
    public class ChatWebApp : IDisposable
    {
        private readonly HttpListener _listener = new();
        private readonly Settings _settings;
        private readonly ConcurrentDictionary<string, string> _chats = new();

        public ChatWebApp(Settings settings, int port)
        {
            _settings = settings;
            BaseAddress = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(BaseAddress);
            _listener.Start();
            _ = ServeAsync();
        }

        public string BaseAddress { get; }

        public void Dispose()
        {
            _listener.Close();
        }

        private async Task ServeAsync()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync(); }
                catch { return; }
                var request = context.Request;
                var (status, body) = (404, "");
                if (request.HttpMethod == "POST" && request.Url.AbsolutePath == "/login")
                {
                    var login = await JsonSerializer.DeserializeAsync<Login>(request.InputStream, JsonSerializerOptions.Web);
                    var user = _settings.Users.FirstOrDefault(u => u.Name == login.Account && u.Password == login.Password);
                    if (user == null)
                        status = 401;
                    else
                    {
                        var chat = Guid.NewGuid().ToString("N");
                        _chats[chat] = user.Name;
                        (status, body) = (200, JsonSerializer.Serialize(new { Url = BaseAddress + "chat/" + chat }));
                    }
                }
                else if (request.HttpMethod == "GET" && request.Url.AbsolutePath.StartsWith("/chat/")
                         && _chats.TryGetValue(request.Url.AbsolutePath.Substring(6), out var name))
                    (status, body) = (200, $"<html><body><h1>Chat of {WebUtility.HtmlEncode(name)}</h1></body></html>");
                context.Response.StatusCode = status;
                var bytes = Encoding.UTF8.GetBytes(body);
                await context.Response.OutputStream.WriteAsync(bytes);
                context.Response.Close();
            }
        }

        private class Login
        {
            public string Account { get; set; }
            public string Password { get; set; }
        }
    }
}

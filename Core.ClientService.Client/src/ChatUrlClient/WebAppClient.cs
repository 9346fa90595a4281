using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace Core.ClientService.Client.ChatUrlClient
{
    /// <summary>
    /// Signs in to the chat web app at baseAddress and gets the address of the user's chat.
    /// </summary>
    public class WebAppClient
    {
        private readonly string _baseAddress;
        private readonly string _account;
        private readonly string _pwd;

        public WebAppClient(string baseAddress, string account, string pwd)
        {
            _baseAddress = baseAddress;
            _account = account;
            _pwd = pwd;
        }

        /// <summary>
        /// A refused sign-in throws HttpRequestException.
        /// </summary>
        public async Task<string> CreateChatUrlAsync()
        {
            using var http = new HttpClient();
            using var response = await http.PostAsJsonAsync(_baseAddress.TrimEnd('/') + "/login", new ChatLogin { Account = _account, Password = _pwd });
            response.EnsureSuccessStatusCode();
            return (await response.Content.ReadFromJsonAsync<ChatUrl>()).Url;
        }

        public class ChatLogin
        {
            public string Account { get; set; }
            public string Password { get; set; }
        }

        public class ChatUrl
        {
            public string Url { get; set; }
        }
    }
}

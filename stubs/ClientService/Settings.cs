// Stand-in for the translation and document service: its settings, with the users it knows.
using System.Collections.Generic;
using System.Text.Json;
using Core.ClientService.Model;
using Core.Model;

namespace ClientService.StandIn
{
    /// <summary>
    /// The stand-in's ports, domains and users, read from settings.json.
    /// </summary>
    public class Settings
    {
        public int Port { get; set; }
        public int ChatPort { get; set; }
        public List<Domain> Domains { get; set; }
        public List<User> Users { get; set; }

        public static Settings Load(string path) => JsonSerializer.Deserialize<Settings>(System.IO.File.ReadAllText(path));
    }

    /// <summary>
    /// Type names the licence factors the user must present; MachineLimit is how many machines may
    /// log in as the user.
    /// </summary>
    public class User
    {
        public string Name { get; set; }
        public string Password { get; set; }
        public long Words { get; set; }
        public bool Locked { get; set; }
        public UserEncryptionType Type { get; set; }
        public int MachineLimit { get; set; }
        public string DongleToken { get; set; }
        public string DonglePassword { get; set; }
        public OrgType Org { get; set; }
    }
}

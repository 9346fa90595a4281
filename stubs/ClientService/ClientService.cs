// Stand-in for the translation and document service, a host that can't be had here. Plain, but
// every answer is computed from the call: users come from settings.json, sessions go by the "sid"
// header, and "translation" marks each line of the source with the target language.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Core.ClientService.DataContract;
using Core.ClientService.Model;
using Core.Model;
using NetRpc;

namespace ClientService.StandIn
{
    public class Session
    {
        public Guid Id { get; set; }
        public User User { get; set; }
        public bool LoggedIn { get; set; }
        public bool Replaced { get; set; }
        public string Language { get; set; }
    }

    public partial class ClientService : IClientService
    {
        private readonly Settings _settings;
        private readonly object _gate = new();
        private readonly Dictionary<string, HashSet<string>> _machines = new();
        private long _lastId;

        public ClientService(Settings settings)
        {
            _settings = settings;
        }

        public Dictionary<Guid, Session> Sessions { get; } = new();

        /// <summary>
        /// What ShareTranslateFile and ShareTranslateTexts were given, one line each.
        /// </summary>
        public List<string> Shares { get; } = new();

        private long NextId() => System.Threading.Interlocked.Increment(ref _lastId);

        /// <summary>
        /// The logged-in session of the call's "sid" header. Without one, the fault is
        /// SessionDoNotExistException where the method declares it, else UserNotLoginedException.
        /// </summary>
        private Session Current([CallerMemberName] string method = null)
        {
            lock (_gate)
            {
                var session = HeaderSession();
                if (session == null)
                {
                    var declared = typeof(IClientService).GetMethod(method).GetCustomAttributes<FaultExceptionAttribute>()
                        .Any(a => a.DetailType == typeof(SessionDoNotExistException));
                    throw declared ? new SessionDoNotExistException() : new UserNotLoginedException();
                }
                if (session.Replaced) throw new UserLoginedOnOtherPlaceException();
                if (!session.LoggedIn) throw new UserNotLoginedException();
                return session;
            }
        }

        private Session HeaderSession()
        {
            var header = RpcContext.Header;
            return header != null && header.TryGetValue("sid", out var sid) && Guid.TryParse(sid, out var id)
                && Sessions.TryGetValue(id, out var session) ? session : null;
        }

        private User CheckUser(string userName, string password)
        {
            var user = _settings.Users.FirstOrDefault(u => u.Name == userName);
            if (string.IsNullOrEmpty(password)) throw new PasswordIsNullException();
            if (user == null) throw new UserNameDoNotExistException();
            if (user.Password != password) throw new UserNameOrPasswordIsWrongException();
            if (user.Locked) throw new UserNameLockedException();
            if (user.Words <= 0) throw new WordsIsNotEnoughException();
            return user;
        }

        /// <summary>
        /// A machine code passes when the machine is one of the user's, or while the user has
        /// fewer machines than MachineLimit.
        /// </summary>
        private bool MachineCodeFits(User user, MachineCode machineCode)
        {
            lock (_gate)
            {
                if (machineCode?.Code == null) return false;
                if (!_machines.TryGetValue(user.Name, out var codes)) _machines[user.Name] = codes = new HashSet<string>();
                return codes.Contains(machineCode.Code) || (codes.Count < user.MachineLimit && codes.Add(machineCode.Code));
            }
        }

        public Task<UserTypeResult> GetUserType(string userName)
        {
            var user = _settings.Users.FirstOrDefault(u => u.Name == userName) ?? throw new UserNameDoNotExistException();
            var session = new Session { Id = Guid.NewGuid(), User = user };
            lock (_gate) Sessions[session.Id] = session;
            return Task.FromResult(new UserTypeResult(session.Id, user.Type, user.DongleToken, user.DonglePassword));
        }

        public Task<ClientLoginResult> LoginTestAsync(string userName, string password, LoginApp app, DomainType domainType,
            string twoLetterISOLanguageName)
        {
            var user = CheckUser(userName, password);
            return Task.FromResult(new ClientLoginResult { CompanyType = user.Org, Type = LoginOkType.Ok });
        }

        /// <summary>
        /// No dongle is attached to this stand-in, so no dongle token is ever valid: a dongle user
        /// is refused, and a user with both factors gets in by the machine code alone.
        /// </summary>
        public Task<ClientLoginResult> LoginAsync(string userName, string password, LoginApp app, DomainType domainType,
            byte[] dongleEncrypted, MachineCode machineCode, string twoLetterISOLanguageName)
        {
            Session session;
            lock (_gate) session = HeaderSession() ?? throw new SessionDoNotExistException();
            var user = CheckUser(userName, password);
            var dongle = user.Type.HasFlag(UserEncryptionType.DongleStudio3);
            var machine = user.Type.HasFlag(UserEncryptionType.UseKeyInfoSecure);
            if (dongle && machine && !MachineCodeFits(user, machineCode)) throw new DongleValidateAndMachineCodeOverLimitException();
            if (dongle && !machine) throw new DongleValidateException();
            if (machine && !dongle && !MachineCodeFits(user, machineCode)) throw new MachineCodeOverLimitException();
            lock (_gate)
            {
                foreach (var other in Sessions.Values.Where(s => s.LoggedIn && s.User == user && s != session))
                    other.Replaced = true;
                session.User = user;
                session.LoggedIn = true;
                session.Language = twoLetterISOLanguageName;
            }
            return Task.FromResult(new ClientLoginResult { SessionId = session.Id.ToString(), CompanyType = user.Org, Type = LoginOkType.Ok });
        }

        public Task HeartbeatAsync() => Task.CompletedTask;

        public Task LogoutAsync()
        {
            lock (_gate)
            {
                var session = HeaderSession();
                if (session != null) Sessions.Remove(session.Id);
            }
            return Task.CompletedTask;
        }

        public Task SetLanguageAsync(string twoLetterISOLanguageName)
        {
            Current().Language = twoLetterISOLanguageName;
            return Task.CompletedTask;
        }

        /// <summary>
        /// A new password has 6 to 20 characters, one of them a letter.
        /// </summary>
        public Task ChangePasswordAsync(string oldPassword, string newPassword)
        {
            var user = Current().User;
            if (string.IsNullOrEmpty(oldPassword) || string.IsNullOrEmpty(newPassword)) throw new PasswordIsNullException();
            if (oldPassword != user.Password) throw new PasswordIsWrongException();
            if (newPassword.Length < 6 || newPassword.Length > 20) throw new PasswordLengthException();
            if (!newPassword.Any(char.IsLetter)) throw new PasswordMustHasOneCharException();
            user.Password = newPassword;
            return Task.CompletedTask;
        }

        public Task<UserWord> GetRemainWordsAsync() => Task.FromResult(new UserWord { RemainWords = Current().User.Words });

        /// <summary>
        /// Each character translated takes one of the user's words.
        /// </summary>
        private static void Spend(User user, string text)
        {
            lock (user)
            {
                if (user.Words < text.Length) throw new WordsIsNotEnoughException();
                user.Words -= text.Length;
            }
        }

        private static IEnumerable<string> Translate(IEnumerable<string> lines, LanguageType target, bool bilingual)
        {
            return lines.Select(l => l.Length == 0 ? l : bilingual ? $"{l}\n[{target}] {l}" : $"[{target}] {l}");
        }

        private static string Translate(string text, LanguageType target, bool bilingual)
        {
            return string.Join("\n", Translate(Lines(text), target, bilingual));
        }

        private static List<string> Lines(string text)
        {
            var lines = text.Replace("\r\n", "\n").Split('\n').ToList();
            if (lines.Count > 0 && lines[^1].Length == 0) lines.RemoveAt(lines.Count - 1);
            return lines;
        }

        private static List<string> Lines(Stream stream) => Lines(new StreamReader(stream).ReadToEnd());

        public Task<string> TranslateTextsAsync(TranslateTextsParam data)
        {
            Spend(Current().User, data.SrcContent);
            return Task.FromResult(Translate(data.SrcContent, data.TgtLanguageType, data.IsBilingual));
        }

        public Task<string> TranslateTextsNoLoginAsync(TranslateTextsParam data)
        {
            return Task.FromResult(Translate(data.SrcContent, data.TgtLanguageType, data.IsBilingual));
        }
    }
}

/*
 * Runs the client library's round trip in the order it needs. Init comes first, with the host, the
 * port and a working folder under the temp path. Then come the connection and the login, then the
 * calls made under that login, and Close comes last. The Connected handler is attached before
 * ConnectAsync so that its message can print for this connection.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Core.ClientService.Client;
using Core.Model;

namespace Client.Example
{
    /// <summary>
    /// Usage: Client.Example host port user password [file]. Connects, logs in, translates a text
    /// and, given a file, translates it into the current folder.
    /// </summary>
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            // The arguments are not checked: fewer than four throw IndexOutOfRangeException, and a
            // non-numeric port makes int.Parse throw FormatException.
            ClientManager.Init(args[0], int.Parse(args[1]), Path.Combine(Path.GetTempPath(), "Client.Example"));
            ClientManager.Connected += (s, e) => Console.WriteLine("connected");
            await ClientManager.ConnectAsync();
            var login = await ClientManager.LoginAsync(args[2], args[3], LoginApp.CTC);
            Console.WriteLine($"logged in, session {login.SessionId}");
            Console.WriteLine(await ClientManager.TranslateTextsAsync("Hello, world.\nHow are you?", LanguageType.EN, LanguageType.ZH, false));
            // The file step runs only when a fifth argument is given; the text translation above
            // always runs.
            if (args.Length > 4)
            {
                // A new Guid marks this file job. Path.GetFullPath resolves a relative args[4]
                // against the current folder, the same folder that is passed as the output folder.
                var path = await ClientManager.MergeTranslateFileAsync(Guid.NewGuid(), false, Path.GetFullPath(args[4]), Environment.CurrentDirectory,
                    TgtFileTypeForPdfOrImage.Word, LanguageType.EN, LanguageType.ZH, EBilingualType.None, splitPages: 2,
                    cb: info => Console.WriteLine($"{info.Step} {info.Progress:0}%"));
                Console.WriteLine($"translated file: {path}");
            }
            ClientManager.Close();
        }
    }
}

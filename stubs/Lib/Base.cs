// Stand-in for the Lib.Base helper library, which no registry serves: the path, file, folder,
// time-stamp and progress helpers, and HardwareHelper reading this machine.
using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace Lib.Base
{
    public static class PathExtensions
    {
        /// <summary>
        /// The path itself when free, else "name(1).ext", "name(2).ext"... beside it.
        /// </summary>
        public static string GetNotExistFilePath(this string path)
        {
            var stem = Path.Combine(Path.GetDirectoryName(path) ?? "", Path.GetFileNameWithoutExtension(path));
            return Free(path, i => $"{stem}({i}){Path.GetExtension(path)}");
        }

        public static string GetNotExistDirPath(this string path)
        {
            return Free(path, i => $"{path}({i})");
        }

        private static string Free(string path, Func<int, string> numbered)
        {
            var result = path;
            for (var i = 1; File.Exists(result) || Directory.Exists(result); i++)
                result = numbered(i);
            return result;
        }
    }

    public static class FileHelper
    {
        /// <summary>
        /// A missing file is no error. A failure goes to logError, and is thrown on only when
        /// throwException is true.
        /// </summary>
        public static Task DeleteFileAsync(string path, Action<string, Exception> logError, bool throwException = true)
        {
            return Task.Run(() =>
            {
                try
                {
                    if (File.Exists(path)) File.Delete(path);
                }
                catch (Exception e)
                {
                    logError?.Invoke("Delete " + path + " failed.", e);
                    if (throwException) throw;
                }
            });
        }

        public static Task DeleteDirectoryAsync(string path)
        {
            return Task.Run(() =>
            {
                if (Directory.Exists(path)) Directory.Delete(path, true);
            });
        }
    }

    public static class DirectoryHelper
    {
        /// <summary>
        /// Copies the folder's files and subfolders into target, replacing files of the same name.
        /// </summary>
        public static void CopyFolder(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (var file in Directory.GetFiles(source))
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
            foreach (var dir in Directory.GetDirectories(source))
                CopyFolder(dir, Path.Combine(target, Path.GetFileName(dir)));
        }
    }

    public static class OtherExtensions
    {
        public static string GetTimeStampString()
        {
            return DateTime.Now.ToString("yyyyMMddHHmmssfff");
        }

        /// <summary>
        /// Percent of total done; an empty total counts as done.
        /// </summary>
        public static double GetProgressPercent(long currSize, long totalSize)
        {
            return totalSize <= 0 ? 100 : currSize * 100.0 / totalSize;
        }
    }

    public static class HardwareHelper
    {
        /// <summary>
        /// The first working network card's physical address, the same as a MAC text, and the
        /// machine's name.
        /// </summary>
        public static (string physicsAddress, string mac, string name) GetHardwareInformation()
        {
            var address = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .OrderByDescending(n => n.OperationalStatus == OperationalStatus.Up)
                .Select(n => n.GetPhysicalAddress().GetAddressBytes())
                .FirstOrDefault(b => b.Length > 0) ?? new byte[6];
            return (Convert.ToHexString(address), string.Join(":", address.Select(b => b.ToString("X2"))), Environment.MachineName);
        }
    }
}

/*
 * Sets up logging for the named application: creates a folder of that name under the user's
 * documents if missing, initializes the log, points its save path at AssemblyName\Log under local
 * application data, reconfigures and logs that path.
 */
using Lib.Log;
using System;
using System.IO;

namespace Client.Base.Base
{
    public class NLogHelper
    {
        public static void Init(string AssemblyName)
        {
            if (!Directory.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), AssemblyName)))
            {
                Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), AssemblyName));
            }
            Log.Init();
            Log.NLogSavePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), $@"{AssemblyName}\Log\");
            Log.ReConfig();
            Log.Info($"LogSavePath->{Log.NLogSavePath}");
        }
    }
}

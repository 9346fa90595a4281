/*
 * A static client wraps a NetRpc gRPC proxy to a remote service. Init stores the host, port and
 * temp folder. ConnectAsync builds the proxy and forwards its connect, disconnect and
 * login-elsewhere signals to public events. Nearly every other method uploads a local file as a
 * stream, passes server progress on through cb, downloads the returned stream as a zip into a new
 * folder under the temp folder, then extracts and copies the result to the target. Every call goes
 * through the one _clientProxy and its shared AdditionHeader dictionary, which holds the "sid" set
 * by LoginAsync. Init must run before ConnectAsync, and ConnectAsync before any Proxy call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Threading.Tasks;
using Core.ClientService.App;
using Core.ClientService.Client.ChatUrlClient;
using Core.ClientService.DataContract;
using Core.Model;
using Core.Model.PdfConvert;
using Jaeger;
using Lib.Base;
using Lib.Log;
using Lib.Transfer;
using NetRpc;
using NetRpc.Grpc;
using Microsoft.Extensions.Logging.Abstractions;

namespace Core.ClientService.Client
{
    /// <summary>
    /// All state lives in static fields, so every caller in the process shares one connection, one
    /// header dictionary and one temp folder.
    /// </summary>
    public static class ClientManager
    {
        /// <summary>
        /// Header key under which the Jaeger span context string is sent. Add and Remove both use
        /// it, so they always address the same entry.
        /// </summary>
        private const string UberTraceId = "uber-trace-id";
        private static readonly LogWrapper Log = new LogWrapper("ClientProxy");
        /// <summary>
        /// Semaphore with one slot. It lets only one MergeTranslateFileAsync run at a time, so the
        /// shared header never holds two trace ids. WaitAsync lets a waiting caller await without
        /// blocking a thread.
        /// </summary>
        private static readonly SemaphoreSlim TraceIdLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Set by Init and read by ConnectAsync when it creates the proxy.
        /// </summary>
        private static string _host;
        private static int _port;
        /// <summary>
        /// Set by Init. GetNewTempDir and GetTgtDir create their working folders under it.
        /// </summary>
        private static string _tempFolder;
        /// <summary>
        /// Replaced on every ConnectAsync, which first disposes the previous one through Close.
        /// </summary>
        private static ClientProxy<IClientService> _clientProxy;

        /// <summary>
        /// Dereferences _clientProxy, so using it before the first ConnectAsync throws
        /// NullReferenceException.
        /// </summary>
        public static IClientService Proxy => _clientProxy.Proxy;

        /// <summary>
        /// PEM certificate text passed to CreateClientProxy together with the name "CTCRootCA". The
        /// \r\n pieces keep the usual PEM line layout.
        /// </summary>
        private const string _publicKey =
            "-----BEGIN CERTIFICATE-----\r\n" +
            "MIIDJjCCAg4CAQEwDQYJKoZIhvcNAQELBQAwWDELMAkGA1UEBhMCQ04xCzAJBgNV\r\n" +
            "BAgMAlNDMQswCQYDVQQHDAJDRDENMAsGA1UECgwERVNPTjEMMAoGA1UECwwDQ1RD\r\n" +
            "MRIwEAYDVQQDDAlDVENSb290Q0EwIBcNMTkwNjExMDgxMTAxWhgPMjExOTA1MTgw\r\n" +
            "ODExMDFaMFgxCzAJBgNVBAYTAkNOMQswCQYDVQQIDAJTQzELMAkGA1UEBwwCQ0Qx\r\n" +
            "DTALBgNVBAoMBEVTT04xDDAKBgNVBAsMA0NUQzESMBAGA1UEAwwJQ1RDUm9vdENB\r\n" +
            "MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAmTy1PKXjSeQXkzHFBlNI\r\n" +
            "UEJwaAG/0h44bSl/IAbuYeAJ6mjngbxYDsimJmF5UgboFdMro8RMJ2swkiMFk1Wr\r\n" +
            "K6z+dsLQKPYL2I71hSkSBYkd3rAPYKSgfOSrw4S/kF/DcYzoai46mQvbKzSvjXvv\r\n" +
            "nSMPVcDxdO+as7J+836Y0WnjAyFtf3HMbhTrx1DcsZ81zNKT68Dgv/nLSLdVPqB2\r\n" +
            "5J2SfLj3Zq9vPTWj9n5T7Tzq3dA+BtyOEG1oN5CHKoeHu5gX8Q3VBJ2Z2QZmk91z\r\n" +
            "ticGWxJK5NXZMq6OUSPXpoRSKXk7UwGOnjVgjIUxHLSrW9gy2tnAXDWZ5nSTwxyU\r\n" +
            "KQIDAQABMA0GCSqGSIb3DQEBCwUAA4IBAQAzQmQqfBgqA+ENNgXsUhQikCTRiz4G\r\n" +
            "pyOvgQ3up7LPWsDIY4PXu5yJDoe5B5byn0TqEy+sFakgMrGt+/su/ebz8LHAU6ZL\r\n" +
            "Y8palk8Q7lAoTy8l4Upp6u58OBp4JsrXlv5pEnUF+58DOTDx04flF7Tqa2O0SYKd\r\n" +
            "QDzCVLhloIRGsYhsZTn68T4mxE0D1IY0Rq8vcUDN7Gc7P9DNXMccuN1+xDmw6WuB\r\n" +
            "ByfjhMbRH4gpPjerGB6TJNOXKF/E3PU671P6vASjeRcGLSHVcIKeBzF0MfmjDa1H\r\n" +
            "D0QfeuekYZQ59b1CIeTx1qvacFx+OOqC7qFuR1y2vbZ5jBpj2Pq6iiNj\r\n" +
            "-----END CERTIFICATE-----";

        /// <summary>
        /// Raised with a null sender, since the class is static and has no instance to pass.
        /// </summary>
        public static event EventHandler Connected;
        public static event EventHandler DisConnected;
        /// <summary>
        /// Raised when the proxy reports a FaultException&lt;UserLoginedOnOtherPlaceException&gt;,
        /// through ClientExceptionInvoked or by other code in the assembly calling
        /// OnAccountLoginedOnOtherPlace.
        /// </summary>
        public static event EventHandler AccountLoginedOnOtherPlace;

        /// <summary>
        /// Builds a fresh sampled Jaeger span context for each call. Its span id is built from the
        /// new trace id and its parent span id is left at default. The context's string form
        /// becomes the header value.
        /// </summary>
        private static void AddTraceIdToHeader()
        {
            //添加TraceId
            var traceId = TraceId.NewUniqueId(false);
            var spanId = new SpanId(traceId);
            var ctx = new SpanContext(traceId, spanId, default(SpanId), SpanContextFlags.Sampled);
            var value = ctx.ContextAsString();
            // Add throws if the key is already present. Each AddTraceIdToHeader therefore has to
            // be paired with ClearTraceIdFromHeader in a finally block, or the next call fails, and
            // runs under TraceIdLock, since the header dictionary is shared by all calls.
            _clientProxy.AdditionHeader.Add(UberTraceId, value);
        }

        /// <summary>
        /// Dictionary.Remove returns false when the key is absent, so this does nothing if no trace
        /// id was added.
        /// </summary>
        private static void ClearTraceIdFromHeader()
        {
            _clientProxy.AdditionHeader.Remove(UberTraceId);
        }

        /// <summary>
        /// Only stores settings and opens no connection. A new Init takes effect at the next
        /// ConnectAsync.
        /// </summary>
        public static void Init(string host, int port, string tempFolder)
        {
            // Logs host and temp folder only; the port is not written to the log.
            Log.Info("ClientManager Init start. " + host + ", " + tempFolder);
            _host = host;
            _port = port;
            // A null or empty tempFolder falls back to the user's Personal folder, so _tempFolder
            // is never empty after Init.
            if (string.IsNullOrEmpty(tempFolder))
            {
                _tempFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            else
            {
                _tempFolder = tempFolder;
            }
            Log.Info("ClientManager Init end");
        }

        /// <summary>
        ///     创建连接
        /// </summary>
        /// <returns></returns>
        public static async Task ConnectAsync()
        {
            // Closing first disposes any existing proxy and its heartbeat before a new one
            // replaces it, so calling ConnectAsync again acts as a reconnect.
            Log.Info("Close before Connect, start.");

            Close();

            Log.Info("Connect, start.");

            // Creates the gRPC proxy from the stored host and port, the embedded certificate and
            // its name. The two numeric arguments are passed to NetRpcManager as they stand.
            _clientProxy = NetRpcManager
                .CreateClientProxy<IClientService>(_host
                    , _port, _publicKey, "CTCRootCA", 2 * 10 * 60 * 1000, 10000);
            // The handlers are attached before the first heartbeat, so a connect, disconnect or
            // fault during that call already reaches the public events.
            _clientProxy.Heartbeat += ClientProxyHeartbeat;
            _clientProxy.Connected += ClientProxyConnected;
            _clientProxy.DisConnected += ClientDisConnected;
            _clientProxy.ExceptionInvoked += ClientExceptionInvoked;

            Log.Info("Connect, HeartbeatAsync.");

            // Each connection gets a new empty header dictionary, so a "sid" from an earlier
            // LoginAsync does not carry over and login has to be repeated after a reconnect.
            _clientProxy.AdditionHeader = new Dictionary<string, object>();
            // StartHeartbeat(false) in the finally runs whether or not the first HeartbeatAsync
            // succeeds. An exception from that first heartbeat still reaches the caller after it.
            try
            {
                await _clientProxy.HeartbeatAsync();
            }
            finally
            {
                _clientProxy.StartHeartbeat(false);
            }

            Log.Info("Connect, end.");
        }

        /// <summary>
        ///     关闭客戶端
        /// </summary>
        public static void Close()
        {
            Log.Info("Close, start.");
            // The null-conditional makes Close do nothing before the first ConnectAsync.
            _clientProxy?.Dispose();
            Log.Info("Close, end.");
        }

        /// <summary>
        /// Logs, then passes the proxy's disconnect on to the public DisConnected event.
        /// </summary>
        private static void ClientDisConnected(object sender, EventArgs e)
        {
            Log.Info("DisConnected.");
            OnDisConnected();
        }

        /// <summary>
        /// Logs, then passes the proxy's connect on to the public Connected event.
        /// </summary>
        private static void ClientProxyConnected(object sender, EventArgs e)
        {
            Log.Info("Connected.");
            OnConnected();
        }

        /// <summary>
        /// Periodic heartbeat callback. It calls the service through the current _clientProxy field
        /// rather than through arg.
        /// </summary>
        private static async Task ClientProxyHeartbeat(IClientProxy arg)
        {
            await _clientProxy.Proxy.HeartbeatAsync();
        }

        /// <summary>
        /// Only this one fault type is turned into an event. Any other exception the proxy reports
        /// is ignored here.
        /// </summary>
        private static void ClientExceptionInvoked(object sender, EventArgsT<Exception> e)
        {
            if (e.Value is FaultException<UserLoginedOnOtherPlaceException>)
            {
                OnAccountLoginedOnOtherPlace();
            }
        }

        /// <summary>
        /// 当连接建立的时候调用
        /// </summary>
        private static void OnConnected()
        {
            // The null-conditional means nothing happens when no handler is subscribed.
            Connected?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// 当连接关闭的时候调用
        /// </summary>
        private static void OnDisConnected()
        {
            // Same as OnConnected: null sender, and nothing happens without subscribers.
            DisConnected?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        ///     登录
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="app"></param>
        /// <param name="type"></param>
        /// <param name="twoLetterISOLanguageName"></param>
        /// <returns></returns>
        public static async Task<ClientLoginResult> LoginAsync(string userName, string password, LoginApp app,
            DomainType type = DomainType.Default, string twoLetterISOLanguageName = null)
        {
            // First asks the server for the user's encryption type and a session id. This call
            // runs before any "sid" header is set.
            var r = await Proxy.GetUserType(userName);
            // Written into the shared header, so the LoginAsync call below and every later call on
            // this proxy carry the session id.
            _clientProxy.AdditionHeader["sid"] = r.SessionId;
            byte[] dongleToken = null;
            MachineCode machineCode = null;
            // The flag combination picks what is sent. With both flags: dongle token (best effort)
            // plus machine code. With DongleStudio3 alone: dongle token only. With
            // UseKeyInfoSecure alone: machine code only. With neither: both stay null. For
            // example, a type with only UseKeyInfoSecure sends dongleToken = null and the hardware
            // data.
            if (r.Type.HasFlag(UserEncryptionType.DongleStudio3) &&
                r.Type.HasFlag(UserEncryptionType.UseKeyInfoSecure))
            {
                // When both flags are set, a failing dongle leaves dongleToken null and login
                // still goes ahead with the machine code alone.
                try
                {
                    dongleToken = Dongle.EncryptionData(r.DongleUserPassword, r.DongleToken);
                }
                catch
                {
                    //ignore
                }

                // The first tuple item becomes Code, the second Mac, the third ComputerName.
                var (physicsAddress, mac, name) = HardwareHelper.GetHardwareInformation();
                machineCode = new MachineCode
                {
                    Code = physicsAddress,
                    ComputerName = name,
                    Mac = mac
                };
            }
            else if (r.Type.HasFlag(UserEncryptionType.DongleStudio3))
            {
                // This call is not wrapped, so when DongleStudio3 is the only flag, a dongle
                // failure aborts the login with its exception.
                dongleToken = Dongle.EncryptionData(r.DongleUserPassword, r.DongleToken);
            }
            else if (r.Type.HasFlag(UserEncryptionType.UseKeyInfoSecure))
            {
                var (physicsAddress, mac, name) = HardwareHelper.GetHardwareInformation();
                machineCode = new MachineCode
                {
                    Code = physicsAddress,
                    ComputerName = name,
                    Mac = mac
                };
            }

            // Whatever was gathered is sent, nulls included.
            return await Proxy.LoginAsync(userName, password, app,
                type, dongleToken, machineCode, twoLetterISOLanguageName);
        }

        /// <summary>
        /// This runs the whole split–translate–merge flow under one trace id. The server splits the
        /// file into count parts, each part is downloaded in order, and docx or pptx results with
        /// more than one part are then merged on the server. It returns the path of the final file,
        /// or null when count is 0. A second call waits until the first is done, so that each keeps
        /// its own trace id.
        /// </summary>
        public static async Task<string> MergeTranslateFileAsync(Guid messageId, bool isDetectSrcLanguage,
            string srcFullPath, string tgtDir, TgtFileTypeForPdfOrImage tgtFileTypeForPdfOrImage,
            LanguageType srcLanguageType, LanguageType tgtLanguageType, EBilingualType bilingualType,
            string engineType = null,
            RunMode runMode = RunMode.Default, TranslateMode translateMode = TranslateMode.Default,
            int? splitPages = null, int? previousPages = null,
            Action<StepInfo<CS_MergeTranslateStep>> cb = null,
            Action<int> splitCount = null,
            Action<string> splitFileTranslated = null,
            CancellationToken token = default)
        {
            // The token is passed to WaitAsync, so cancelling while queued throws before the try
            // is entered: no header is added and the semaphore is not released for a slot this
            // call never took.
            await TraceIdLock.WaitAsync(token);
            try
            {
                // Added inside the try, so the finally removes it even when PreTranslateFileAsync
                // or a later step throws.
                AddTraceIdToHeader();
                // Progress of the upload-and-split phase is reported to cb as the SplitFile step.
                var count = await PreTranslateFileAsync(messageId, isDetectSrcLanguage, srcFullPath,
                    tgtFileTypeForPdfOrImage, srcLanguageType, tgtLanguageType, bilingualType, engineType, runMode,
                    translateMode, splitPages, previousPages,
                    info => { if (cb != null) Prog.Set(cb, CS_MergeTranslateStep.SplitFile, info); }, token);
                // The caller learns the number of parts before any of them is translated.
                splitCount?.Invoke(count);
                // The step value for the translate phase is derived from the part count, then
                // reused for every part.
                var mStep = Prog.Get_CS_MergeTranslateStep(count);
                string tgtPath = null;
                // Parts are fetched one after another. tgtPath keeps only the last part's path.
                // With count 0 the loop never runs and tgtPath stays null, which NeedMergeFile
                // treats as no merge.
                for (var i = 0; i < count; i++)
                {
                    tgtPath = await TranslateFileAsync(messageId, i, tgtDir,
                        info => { if (cb != null) Prog.Set(cb, mStep, i, info); }, token, engineType);
                    // Each part's local path is reported as soon as it has been copied into
                    // tgtDir.
                    splitFileTranslated?.Invoke(tgtPath);
                }

                // The decision rests on the last part's extension and the count. For example, 3
                // parts ending in .docx are merged on the server; 3 .pdf parts are not, and the
                // last part's path is returned; a single .docx part is not merged.
                if (NeedMergeFile(tgtPath, count))
                    tgtPath = await MergeFileAsync(messageId, tgtDir, info => { if (cb != null) Prog.Set(cb, CS_MergeTranslateStep.MergeFile, info); }, token, engineType);
                // Reported after the merge, or directly when no merge was needed.
                Prog.Set(cb, CS_MergeTranslateStep.Complete, 100);
                return tgtPath;
            }
            finally
            {
                // The nested finally makes Release run even if ClearTraceIdFromHeader throws, so
                // the semaphore cannot stay held and block every later call.
                try
                {
                    ClearTraceIdFromHeader();
                }
                finally
                {
                    TraceIdLock.Release();
                }
            }
        }

        /// <summary>
        /// Uploads the source file with its settings. It returns how many parts the server split it
        /// into, which the caller then requests by index 0 to count - 1.
        /// </summary>
        private static async Task<int> PreTranslateFileAsync(Guid messageId, bool isDetectSrcLanguage,
            string srcFullPath, TgtFileTypeForPdfOrImage tgtFileTypeForPdfOrImage,
            LanguageType srcLanguageType, LanguageType tgtLanguageType, EBilingualType bilingualType,
            string engineType = null,
            RunMode runMode = RunMode.Default, TranslateMode translateMode = TranslateMode.Default,
            int? splitPages = null, int? previousPages = null,
            Action<StepInfo<CS_PreTranslateStep>> cb = null, CancellationToken token = default)
        {
            // Only the file name goes into the parameters. The content travels as the stream.
            var input = new PreTranslateFileParam
            {
                MessageId = messageId,
                FileName = Path.GetFileName(srcFullPath),
                SrcLanguageType = srcLanguageType,
                TgtLanguageType = tgtLanguageType,
                BilingualType = bilingualType,
                RunMode = runMode,
                TranslateEngineType = engineType,
                IsDetectSrcLanguage = isDetectSrcLanguage,
                TgtFileTypeForPdfOrImage = tgtFileTypeForPdfOrImage,
                SplitPages = splitPages,
                PreviousPages = previousPages,
                TranslateMode = translateMode
            };
            // FileShare.ReadWrite lets the file be read while another process has it open for
            // writing. The using declaration keeps the stream open until the upload call has
            // returned.
            using var stream =
                File.Open(srcFullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            // Server progress steps are converted to CS_PreTranslateStep before reaching cb.
            var r = await Proxy.PreTranslateFileAsync(input, stream,
                i => cb?.Invoke(i.To<CS_PreTranslateStep>()),
                token);
            return r.SplitCount;
        }

        /// <summary>
        /// Fetches one translated part by message id and index, downloads its zip into a per-part
        /// temp folder, and extracts it into tgtDir under the target name.
        /// </summary>
        private static async Task<string> TranslateFileAsync(Guid messageId, int index, string tgtDir,
            Action<StepInfo<CS_TranslateStep>> cb, CancellationToken token, string engineType = null)
        {
            var translateFilePara = new TranslateFileParam()
            {
                MessageId = messageId,
                Index = index
            };
            // cb is invoked without a null check here and in the Prog.Set calls below.
            // MergeTranslateFileAsync always passes a lambda.
            var r = await Proxy.TranslateFileAsync(translateFilePara,
                    i => cb(i.To<CS_TranslateStep>()), token);
            string zipFullPath, tempDir, tgtFileName;
            //download
            using (r.Stream)
            {
                // The local name may get an engine prefix; see GetTgtFileName.
                tgtFileName = GetTgtFileName(r.TgtFileName, engineType);
                // Creates a fresh folder under _tempFolder named after the server's target file.
                // The zip is downloaded there and extracted there.
                tempDir = GetTgtDir(r.TgtFileName);
                zipFullPath = Path.Combine(tempDir, "Download.zip");
                // Download progress is reported through the same cb as the Download step.
                await DownloadAsync(r.Stream, zipFullPath,
                        i => Prog.Set(cb, CS_TranslateStep.Download, i)
                    , token);
            }

            //extract
            var tgtPath = await ExtractAsync(tgtDir, zipFullPath, tempDir, tgtFileName);

            // Reported only after the file has been copied into tgtDir.
            Prog.Set(cb, CS_TranslateStep.Complete, 100);

            return tgtPath;
        }

        /// <summary>
        /// The message id alone identifies the job. The result stream is the merged file itself,
        /// not a zip, so it is written straight into tgtDir.
        /// </summary>
        private static async Task<string> MergeFileAsync(Guid messageId, string tgtDir,
            Action<StepInfo<CS_MergeFileStep>> cb, CancellationToken token, string engineType = null)
        {
            var mergeFileParam = new MergeFileParam()
            {
                MessageId = messageId
            };
            var r = await Proxy.MergeFileAsync(mergeFileParam,
                    i => cb?.Invoke(i.To<CS_MergeFileStep>()), token);


            // The same naming rule as for the parts applies, including the engine prefix.
            var tgtPath = Path.Combine(tgtDir, GetTgtFileName(r.TgtFileName, engineType));
            // Like GetNotExistDirPath for folders, this yields a path that does not clash with an
            // existing file in tgtDir.
            tgtPath = PathExtensions.GetNotExistFilePath(tgtPath);
            //download
            using (r.Stream)
            {
                await DownloadAsync(r.Stream, tgtPath, i => { Prog.Set(cb, CS_MergeFileStep.Download, i); }, token);
            }

            return tgtPath;
        }

        /// <summary>
        /// Path.GetFileName drops any folder part of the server's name. For example,
        /// "out/report.docx" with no engineType gives "report.docx"; with an engine whose code is
        /// "C" it gives "C_report.docx".
        /// </summary>
        private static string GetTgtFileName(string tgtFileName, string engineType)
        {
            var fileName = Path.GetFileName(tgtFileName);
            if (engineType != null)
            {
                var engineTypeCode = engineType.ToEngineTypeCodeFromName();
                fileName = engineTypeCode + "_" + Path.GetFileNameWithoutExtension(fileName) +
                           Path.GetExtension(fileName);
            }

            return fileName;
        }

        private static async Task DownloadAsync(Stream stream, string tgtFullPath, Action<double> prog,
            CancellationToken token)
        {
            // Any file already at the target path is deleted first, with errors going to
            // Log.Error.
            await FileHelper.DeleteFileAsync(tgtFullPath, Log.Error, false);
            // stream.Length is read to give the transfer its total size, so the stream has to
            // report a length.
            var simpleTransfer =
                new SimpleTransfer(new TransferPath(new SourcePath(new StreamPath(stream, stream.Length)),
                    new TargetPath(new LocalDiskPath(tgtFullPath), true)), NullLogger.Instance);
            // Each transfer progress event is turned into a percentage of current size over total
            // size before being passed to prog.
            simpleTransfer.Progress += (sender, args) =>
            {
                prog(OtherExtensions.GetProgressPercent(args.CurrSize, args.TotalSize));
            };
            // The token cancels the transfer itself.
            await simpleTransfer.TransferAsync(token);
        }

        private static async Task<string> ExtractAsync(string tgtDir, string zipFullPath, string tempDir,
            string tgtFileName)
        {
            // ExtractToDirectory throws if a file from the archive already exists in tempDir,
            // which is why callers pass a newly created folder.
            ZipFile.ExtractToDirectory(zipFullPath, tempDir);
            // The zip is removed after extraction; the extracted files stay in tempDir.
            await FileHelper.DeleteFileAsync(zipFullPath, null);
            // The archive is expected to hold the result as "Tgt" plus the target's extension. For
            // "C_report.docx" that is "Tgt.docx".
            var fromPath = Path.Combine(tempDir, "Tgt" + Path.GetExtension(tgtFileName));
            var tgtPath = Path.Combine(tgtDir, tgtFileName);
            // A free name is chosen so an existing file in tgtDir is not overwritten.
            tgtPath = tgtPath.GetNotExistFilePath();
            var tgtPathParent = Path.GetDirectoryName(tgtPath);

            // tgtDir may not exist yet, so its folder is created before the copy.
            if (!Directory.Exists(tgtPathParent))
                Directory.CreateDirectory(tgtPathParent);

            // The copy does not overwrite, which is why a free name was picked above.
            File.Copy(fromPath, tgtPath);
            return tgtPath;
        }

        /// <summary>
        /// This gives a timestamp-named folder under _tempFolder that does not exist yet, so a
        /// second call within the same timestamp gets a folder of its own.
        /// </summary>
        private static string GetNewTempDir()
        {
            // The folder name is built from the current timestamp string.
            var timeStamp = OtherExtensions.GetTimeStampString();
            return Path.Combine(_tempFolder, timeStamp).GetNotExistDirPath();
        }

        /// <summary>
        /// Example: "report.docx" becomes _tempFolder/report, or a free variant of that name if the
        /// folder exists. The folder is then created.
        /// </summary>
        private static string GetTgtDir(string fileName)
        {
            var tgtDir = Path.Combine(_tempFolder, Path.GetFileNameWithoutExtension(fileName)).GetNotExistDirPath();
            Directory.CreateDirectory(tgtDir);
            return tgtDir;
        }

        /// <summary>
        /// Path.GetExtension(null) returns null, so a null tgtPath gives false. The comparison is
        /// case-sensitive, so ".DOCX" is not matched.
        /// </summary>
        private static bool NeedMergeFile(string tgtPath, int count)
        {
            var ext = Path.GetExtension(tgtPath);
            if ((ext == ".docx" || ext == ".pptx") && count > 1)
                return true;

            return false;
        }

        /// <summary>
        /// Internal, so other classes in the assembly can raise AccountLoginedOnOtherPlace too.
        /// </summary>
        internal static void OnAccountLoginedOnOtherPlace()
        {
            AccountLoginedOnOtherPlace?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Same round trip as the other file operations: upload with the settings, download the
        /// result zip into a new temp folder, extract it into its "tgt" subfolder, then copy that
        /// whole folder into tgtDir.
        /// </summary>
        public static async Task PdfConvertAsync(Guid messageId, string srcFullPath, string tgtDir, LanguageType lang, PdfConvertType pdfConvertType,
            PdfConvertMode pdfConvertMode, PdfFixSettings pdfFixSettings, int blockSize,
            Action<StepInfo<CS_PdfConvertStep>> cb = null, CancellationToken token = default)
        {
            var pdfConvertParam = new PdfConvertParam
            {
                MessageId = messageId,
                FileName = Path.GetFileName(srcFullPath),
                PdfConvertType = pdfConvertType,
                PdfConvertMode = pdfConvertMode,
                PdfFixSettings = pdfFixSettings,
                BlockSize = blockSize,
                Language = lang
            };
            using var stream =
                File.Open(srcFullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            //获取结果
            var r = await Proxy.PdfConvertAsync(pdfConvertParam, stream,
                i => cb?.Invoke(i.To<CS_PdfConvertStep>()),
                token);
            string zipFullPath, tempDir;
            //download
            using (r.Stream)
            {
                // The temp folder is chosen only after the server has returned its result stream.
                tempDir = GetNewTempDir();

                zipFullPath = Path.Combine(tempDir, "Download.zip");

                await DownloadAsync(r.Stream, zipFullPath,
                        i => Prog.Set(cb, CS_PdfConvertStep.Download, i)
                    , token);
            }

            //解压
            var extractDir = Path.Combine(tempDir, "tgt");
            // Extracting into the "tgt" subfolder keeps Download.zip out of what CopyFolder copies
            // into tgtDir.
            ZipFile.ExtractToDirectory(zipFullPath, extractDir);
            DirectoryHelper.CopyFolder(extractDir, tgtDir);

            // Complete is reported only when cb is set. The temp folder with the zip and the
            // extracted copy stays under _tempFolder.
            if (cb != null) Prog.Set(cb, CS_PdfConvertStep.Complete, 100);
        }

        /// <summary>
        /// Same upload, download and extract steps as PdfConvertAsync, with only the file name as a
        /// parameter.
        /// </summary>
        public static async Task ToPdfAsync(Guid messageId, string srcFullPath, string tgtDir, Action<StepInfo<CS_PdfConvertStep>> cb = null, CancellationToken token = default)
        {
            var toPdfParam = new ToPdfParam
            {
                MessageId = messageId,
                FileName = Path.GetFileName(srcFullPath)
            };
            using var stream =
                File.Open(srcFullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            //获取结果
            var r = await Proxy.ToPdfAsync(toPdfParam, stream,
                i => cb?.Invoke(i.To<CS_PdfConvertStep>()),
                token);
            string zipFullPath, tempDir;
            //download
            using (r.Stream)
            {
                tempDir = GetNewTempDir();

                zipFullPath = Path.Combine(tempDir, "Download.zip");

                await DownloadAsync(r.Stream, zipFullPath,
                        i => Prog.Set(cb, CS_PdfConvertStep.Download, i)
                    , token);
            }

            //解压
            var extractDir = Path.Combine(tempDir, "tgt");
            ZipFile.ExtractToDirectory(zipFullPath, extractDir);
            DirectoryHelper.CopyFolder(extractDir, tgtDir);

            if (cb != null) Prog.Set(cb, CS_PdfConvertStep.Complete, 100);
        }

        /// <summary>
        /// Sends a ToPdfParam like ToPdfAsync and differs only in the proxy method it calls.
        /// </summary>
        public static async Task PdfToImagePdfAsync(Guid messageId, string srcFullPath, string tgtDir, Action<StepInfo<CS_PdfConvertStep>> cb = null, CancellationToken token = default)
        {
            var toPdfParam = new ToPdfParam
            {
                MessageId = messageId,
                FileName = Path.GetFileName(srcFullPath)
            };
            using var stream =
                File.Open(srcFullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            //获取结果
            var r = await Proxy.PdfToImagePdfAsync(toPdfParam, stream,
                i => cb?.Invoke(i.To<CS_PdfConvertStep>()),
                token);
            string zipFullPath, tempDir;
            //download
            using (r.Stream)
            {
                tempDir = GetNewTempDir();

                zipFullPath = Path.Combine(tempDir, "Download.zip");

                await DownloadAsync(r.Stream, zipFullPath,
                        i => Prog.Set(cb, CS_PdfConvertStep.Download, i)
                    , token);
            }

            //解压
            var extractDir = Path.Combine(tempDir, "tgt");
            ZipFile.ExtractToDirectory(zipFullPath, extractDir);
            DirectoryHelper.CopyFolder(extractDir, tgtDir);

            if (cb != null) Prog.Set(cb, CS_PdfConvertStep.Complete, 100);
        }

        /// <summary>
        /// The page list goes to the server as given; the download and copy steps match
        /// PdfConvertAsync.
        /// </summary>
        public static async Task ExtractPdfPagesAsync(Guid messageId, string srcFullPath, string tgtDir, List<int> pageNumList, Action<StepInfo<CS_PdfConvertStep>> cb = null, CancellationToken token = default)
        {
            var extractPdfParam = new ExtractPdfParam
            {
                MessageId = messageId,
                FileName = Path.GetFileName(srcFullPath),
                PageNumList = pageNumList
            };
            using var stream =
                File.Open(srcFullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            //获取结果
            var r = await Proxy.ExtractPdfPagesAsync(extractPdfParam, stream,
                i => cb?.Invoke(i.To<CS_PdfConvertStep>()),
                token);
            string zipFullPath, tempDir;
            //download
            using (r.Stream)
            {
                tempDir = GetNewTempDir();

                zipFullPath = Path.Combine(tempDir, "Download.zip");

                await DownloadAsync(r.Stream, zipFullPath,
                        i => Prog.Set(cb, CS_PdfConvertStep.Download, i)
                    , token);
            }

            //解压
            var extractDir = Path.Combine(tempDir, "tgt");
            ZipFile.ExtractToDirectory(zipFullPath, extractDir);
            DirectoryHelper.CopyFolder(extractDir, tgtDir);

            if (cb != null) Prog.Set(cb, CS_PdfConvertStep.Complete, 100);
        }

        /// <summary>
        /// The rotation list goes to the server as given; the download and copy steps match
        /// PdfConvertAsync.
        /// </summary>
        public static async Task PdfRotateAsync(Guid messageId, string srcFullPath, string tgtDir,
            List<PdfPageRotate> rotateList, Action<StepInfo<CS_PdfConvertStep>> cb = null,
            CancellationToken token = default)
        {
            var pdfRotateParam = new PdfRotateParam
            {
                MessageId = messageId,
                FileName = Path.GetFileName(srcFullPath),
                RotateList = rotateList
            };
            using var stream =
                File.Open(srcFullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            //获取结果
            var r = await Proxy.PdfRotateAsync(pdfRotateParam, stream,
                i => cb?.Invoke(i.To<CS_PdfConvertStep>()),
                token);
            string zipFullPath, tempDir;
            //download
            using (r.Stream)
            {
                tempDir = GetNewTempDir();

                zipFullPath = Path.Combine(tempDir, "Download.zip");

                await DownloadAsync(r.Stream, zipFullPath,
                        i => Prog.Set(cb, CS_PdfConvertStep.Download, i)
                    , token);
            }

            //解压
            var extractDir = Path.Combine(tempDir, "tgt");
            ZipFile.ExtractToDirectory(zipFullPath, extractDir);
            DirectoryHelper.CopyFolder(extractDir, tgtDir);

            if (cb != null) Prog.Set(cb, CS_PdfConvertStep.Complete, 100);
        }

        /// <summary>
        /// The page list is sent as given; every file the server returns in the zip is copied into
        /// tgtDir.
        /// </summary>
        public static async Task SplitPdfAsync(Guid messageId, string srcFullPath, string tgtDir,
            List<int> pageNumList, Action<StepInfo<CS_PdfConvertStep>> cb = null, CancellationToken token = default)
        {
            var splitPdfParam = new SplitPdfParam
            {
                MessageId = messageId,
                FileName = Path.GetFileName(srcFullPath),
                PageNumList = pageNumList
            };
            using var stream =
                File.Open(srcFullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            //获取结果
            var r = await Proxy.SplitPdfAsync(splitPdfParam, stream,
                i => cb?.Invoke(i.To<CS_PdfConvertStep>()),
                token);
            string zipFullPath, tempDir;
            //download
            using (r.Stream)
            {
                tempDir = GetNewTempDir();

                zipFullPath = Path.Combine(tempDir, "Download.zip");

                await DownloadAsync(r.Stream, zipFullPath,
                        i => Prog.Set(cb, CS_PdfConvertStep.Download, i)
                    , token);
            }

            //解压
            var extractDir = Path.Combine(tempDir, "tgt");
            ZipFile.ExtractToDirectory(zipFullPath, extractDir);
            DirectoryHelper.CopyFolder(extractDir, tgtDir);

            if (cb != null) Prog.Set(cb, CS_PdfConvertStep.Complete, 100);
        }

        /// <summary>
        /// The inputs are first packed into one upload zip, and only the merged result is
        /// downloaded and copied to tgtDir.
        /// </summary>
        public static async Task MergePdfAsync(Guid messageId, List<string> srcFullPathList, string tgtDir,
            Action<StepInfo<CS_PdfConvertStep>> cb = null, CancellationToken token = default)
        {
            // Upload folder for the input zip. It is deleted again after the download.
            var uploadTempDir = GetNewTempDir();
            if (!Directory.Exists(uploadTempDir))
                Directory.CreateDirectory(uploadTempDir);

            var zipFullPath = Path.Combine(uploadTempDir, "MergePdf.zip");

            using (var zip = ZipFile.Open(zipFullPath, ZipArchiveMode.Create))
            {
                for (var i = 0; i < srcFullPathList.Count; i++)
                {
                    // Entries are renamed by position plus the original extension, so list order
                    // is kept and equal file names cannot collide. For example, ["x/a.pdf",
                    // "y/a.pdf"] become "0.pdf" and "1.pdf".
                    zip.CreateEntryFromFile(srcFullPathList[i], i + Path.GetExtension(srcFullPathList[i]));
                }
            }

            // The server receives "MergePdf.zip" as the file name.
            var mergePdfParam = new MergePdfParam
            {
                MessageId = messageId,
                FileName = Path.GetFileName(zipFullPath)
            };
            string tempDir;
            // The upload stream stays open through the download, and is closed before the upload
            // folder is deleted below.
            using (var stream =
                File.Open(zipFullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                //获取结果
                var r = await Proxy.MergePdfAsync(mergePdfParam, stream,
                    i => cb?.Invoke(i.To<CS_PdfConvertStep>()),
                    token);
                //download
                using (r.Stream)
                {
                    // uploadTempDir exists by now, so this folder is another one and survives the
                    // delete below.
                    tempDir = GetNewTempDir();

                    zipFullPath = Path.Combine(tempDir, "Download.zip");

                    await DownloadAsync(r.Stream, zipFullPath,
                            i => Prog.Set(cb, CS_PdfConvertStep.Download, i)
                        , token);
                }
            }

            // Runs only after the upload stream is closed, since the zip inside is still open
            // until then.
            await FileHelper.DeleteDirectoryAsync(uploadTempDir);

            //解压
            var extractDir = Path.Combine(tempDir, "tgt");
            ZipFile.ExtractToDirectory(zipFullPath, extractDir);
            DirectoryHelper.CopyFolder(extractDir, tgtDir);

            if (cb != null) Prog.Set(cb, CS_PdfConvertStep.Complete, 100);
        }

        /// <summary>
        /// Works like MergePdfAsync, with the inputs packed into "MergeWord.zip" and sent to the
        /// proxy's MergeWordAsync.
        /// </summary>
        public static async Task MergeWordAsync(Guid messageId, List<string> srcFullPathList, string tgtDir,
            Action<StepInfo<CS_PdfConvertStep>> cb = null, CancellationToken token = default)
        {
            // Upload folder for the input zip. It is removed once the upload stream is closed.
            var uploadTempDir = GetNewTempDir();
            if (!Directory.Exists(uploadTempDir))
                Directory.CreateDirectory(uploadTempDir);

            var zipFullPath = Path.Combine(uploadTempDir, "MergeWord.zip");

            using (var zip = ZipFile.Open(zipFullPath, ZipArchiveMode.Create))
            {
                for (var i = 0; i < srcFullPathList.Count; i++)
                {
                    // Entries are named 0, 1, 2 and so on plus the original extension, in list
                    // order.
                    zip.CreateEntryFromFile(srcFullPathList[i], i + Path.GetExtension(srcFullPathList[i]));
                }
            }
            var mergeWordParam = new MergeWordParam
            {
                MessageId = messageId,
                FileName = Path.GetFileName(zipFullPath)
            };
            string tempDir;
            using (var stream =
                File.Open(zipFullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                //获取结果
                var r = await Proxy.MergeWordAsync(mergeWordParam, stream,
                    i => cb?.Invoke(i.To<CS_PdfConvertStep>()),
                    token);
                //download
                using (r.Stream)
                {
                    // As in MergePdfAsync, a second timestamp folder for the download, separate
                    // from the upload folder.
                    tempDir = GetNewTempDir();

                    zipFullPath = Path.Combine(tempDir, "Download.zip");

                    await DownloadAsync(r.Stream, zipFullPath,
                            i => Prog.Set(cb, CS_PdfConvertStep.Download, i)
                        , token);
                }
            }

            // Deleted only after the using block has closed the upload stream.
            await FileHelper.DeleteDirectoryAsync(uploadTempDir);

            //解压
            var extractDir = Path.Combine(tempDir, "tgt");
            ZipFile.ExtractToDirectory(zipFullPath, extractDir);
            DirectoryHelper.CopyFolder(extractDir, tgtDir);

            if (cb != null) Prog.Set(cb, CS_PdfConvertStep.Complete, 100);
        }

        /// <summary>
        /// Sends the page list with the Word file, then copies the downloaded results into tgtDir
        /// as in SplitPdfAsync.
        /// </summary>
        public static async Task SplitWordAsync(Guid messageId, string srcFullPath, string tgtDir,
            List<int> pageNumList, Action<StepInfo<CS_PdfConvertStep>> cb = null, CancellationToken token = default)
        {
            var splitWordParam = new SplitWordParam
            {
                MessageId = messageId,
                FileName = Path.GetFileName(srcFullPath),
                PageNumList = pageNumList
            };
            using var stream =
                File.Open(srcFullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            //获取结果
            var r = await Proxy.SplitWordAsync(splitWordParam, stream,
                i => cb?.Invoke(i.To<CS_PdfConvertStep>()),
                token);
            string zipFullPath, tempDir;
            //download
            using (r.Stream)
            {
                tempDir = GetNewTempDir();

                zipFullPath = Path.Combine(tempDir, "Download.zip");

                await DownloadAsync(r.Stream, zipFullPath,
                        i => Prog.Set(cb, CS_PdfConvertStep.Download, i)
                    , token);
            }

            //解压
            var extractDir = Path.Combine(tempDir, "tgt");
            ZipFile.ExtractToDirectory(zipFullPath, extractDir);
            DirectoryHelper.CopyFolder(extractDir, tgtDir);

            if (cb != null) Prog.Set(cb, CS_PdfConvertStep.Complete, 100);
        }

        /// <summary>
        /// Only uploads the file and returns the page count from the server. Nothing is downloaded
        /// or written.
        /// </summary>
        public static async Task<int> GetWordPageCountAsync(Guid messageId, string srcFullPath, string tgtDir,
            Action<StepInfo<CS_PdfConvertStep>> cb = null, CancellationToken token = default)
        {
            var wordPageParam = new WordPageParam
            {
                MessageId = messageId,
                FileName = Path.GetFileName(srcFullPath)
            };
            using var stream =
                File.Open(srcFullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            //获取结果
            int pageCount = await Proxy.GetWordPageCountAsync(wordPageParam, stream,
                i => cb?.Invoke(i.To<CS_PdfConvertStep>()),
                token);
            // Complete is reported only when cb is set.
            if (cb != null) Prog.Set(cb, CS_PdfConvertStep.Complete, 100);
            return pageCount;
        }

        /// <summary>
        /// Both passwords travel in the parameter object. The protected result is copied into
        /// tgtDir the same way as in PdfConvertAsync.
        /// </summary>
        public static async Task EncryptPdfAsync(Guid messageId, string srcFullPath, string tgtDir, string openPwd,
            string modifyPwd, Action<StepInfo<CS_PdfConvertStep>> cb = null, CancellationToken token = default)
        {
            var encryptPdfParam = new EncryptPdfParam
            {
                MessageId = messageId,
                FileName = Path.GetFileName(srcFullPath),
                OpenPwd = openPwd,
                ModifyPwd = modifyPwd,
            };
            using var stream =
                File.Open(srcFullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            //获取结果
            var r = await Proxy.EncryptPdfAsync(encryptPdfParam, stream,
                i => cb?.Invoke(i.To<CS_PdfConvertStep>()),
                token);
            string zipFullPath, tempDir;
            //download
            using (r.Stream)
            {
                tempDir = GetNewTempDir();

                zipFullPath = Path.Combine(tempDir, "Download.zip");

                await DownloadAsync(r.Stream, zipFullPath,
                        i => Prog.Set(cb, CS_PdfConvertStep.Download, i)
                    , token);
            }

            //解压
            var extractDir = Path.Combine(tempDir, "tgt");
            ZipFile.ExtractToDirectory(zipFullPath, extractDir);
            DirectoryHelper.CopyFolder(extractDir, tgtDir);

            if (cb != null) Prog.Set(cb, CS_PdfConvertStep.Complete, 100);
        }

        /// <summary>
        /// Sends the passwords with the file and copies the returned files into tgtDir.
        /// </summary>
        public static async Task DecryptPdfAsync(Guid messageId, string srcFullPath, string tgtDir, string openPwd,
            string modifyPwd, Action<StepInfo<CS_PdfConvertStep>> cb = null, CancellationToken token = default)
        {
            var decryptPdfParam = new DecryptPdfParam
            {
                MessageId = messageId,
                FileName = Path.GetFileName(srcFullPath),
                OpenPwd = openPwd,
                ModifyPwd = modifyPwd,
            };
            using var stream =
                File.Open(srcFullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            //获取结果
            var r = await Proxy.DecryptPdfAsync(decryptPdfParam, stream,
                i => cb?.Invoke(i.To<CS_PdfConvertStep>()),
                token);
            string zipFullPath, tempDir;
            //download
            using (r.Stream)
            {
                tempDir = GetNewTempDir();

                zipFullPath = Path.Combine(tempDir, "Download.zip");

                await DownloadAsync(r.Stream, zipFullPath,
                        i => Prog.Set(cb, CS_PdfConvertStep.Download, i)
                    , token);
            }

            //解压
            var extractDir = Path.Combine(tempDir, "tgt");
            ZipFile.ExtractToDirectory(zipFullPath, extractDir);
            DirectoryHelper.CopyFolder(extractDir, tgtDir);

            if (cb != null) Prog.Set(cb, CS_PdfConvertStep.Complete, 100);
        }

        /// <summary>
        /// Sensitivity and type are passed to the server as given; the returned files go into
        /// tgtDir.
        /// </summary>
        public static async Task CompareAsync(Guid messageId, string srcFullPath, string tgtDir, int sensitivity,
            string type, Action<StepInfo<CS_PdfConvertStep>> cb = null, CancellationToken token = default)
        {
            var compareParam = new CompareParam
            {
                MessageId = messageId,
                FileName = Path.GetFileName(srcFullPath),
                Sensitivity = sensitivity,
                Type = type,
            };
            using var stream =
                File.Open(srcFullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            //获取结果
            var r = await Proxy.CompareAsync(compareParam, stream,
                i => cb?.Invoke(i.To<CS_PdfConvertStep>()),
                token);
            string zipFullPath, tempDir;
            //download
            using (r.Stream)
            {
                tempDir = GetNewTempDir();

                zipFullPath = Path.Combine(tempDir, "Download.zip");

                await DownloadAsync(r.Stream, zipFullPath,
                        i => Prog.Set(cb, CS_PdfConvertStep.Download, i)
                    , token);
            }

            //解压
            var extractDir = Path.Combine(tempDir, "tgt");
            ZipFile.ExtractToDirectory(zipFullPath, extractDir);
            DirectoryHelper.CopyFolder(extractDir, tgtDir);

            if (cb != null) Prog.Set(cb, CS_PdfConvertStep.Complete, 100);
        }

        /// <summary>
        /// Progress from the server is discarded, and nothing is downloaded. The method completes
        /// when the server call returns.
        /// </summary>
        public static async Task ImportMemoryLibAsync(Guid messageId, long memoryLibId, string srcFullPath,
            CancellationToken token = default)
        {
            var param = new ImportMemoryLibParam
            {
                MessageId = messageId,
                MemoryLibId = memoryLibId,
                InputFileName = Path.GetFileName(srcFullPath)
            };
            using var stream =
                File.Open(srcFullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            //获取结果
            await Proxy.ImportMemoryLibAsync(param, stream, _ => { }, token);
        }

        /// <summary>
        /// Nothing is uploaded: the server works on a file it already holds under fileLibId. The
        /// download and extract steps match TranslateFileAsync, but the name gets no engine prefix.
        /// </summary>
        public static async Task<string> TranslateFileByFileLibId(Guid messageId, long fileLibId, string tgtDir,
            EBilingualType bilingualType,
            RunMode runMode, TranslateMode translateMode,
            Action<StepInfo<CS_TranslateStep>> cb = null, CancellationToken token = default)
        {
            var exportFileParam = new ExportFileParam()
            {
                MessageId = messageId,
                FileLibId = fileLibId,
                BilingualType = bilingualType,
                RunMode = runMode,
                TranslateMode = translateMode
            };
            var r = await Proxy.TranslateFileByFileLibIdAsync(exportFileParam,
                    i => cb?.Invoke(i.To<CS_TranslateStep>()), token);

            string zipFullPath, tempDir, tgtFileName;
            //download
            using (r.Stream)
            {
                // Only the file name part of the server's name is kept.
                tgtFileName = Path.GetFileName(r.TgtFileName);
                // A fresh temp folder named after the target file is created for the download and
                // extraction.
                tempDir = GetTgtDir(r.TgtFileName);
                zipFullPath = Path.Combine(tempDir, "Download.zip");
                await DownloadAsync(r.Stream, zipFullPath,
                        i => { if (cb != null) Prog.Set(cb, CS_TranslateStep.Download, i); }
                    , token);
            }

            //extract
            ZipFile.ExtractToDirectory(zipFullPath, tempDir);
            await FileHelper.DeleteFileAsync(zipFullPath, null);
            // The result inside the archive is named "Tgt" plus the target's extension.
            var fromPath = Path.Combine(tempDir, "Tgt" + Path.GetExtension(tgtFileName));
            var tgtPath = Path.Combine(tgtDir, tgtFileName);
            // A free name is chosen because File.Copy below does not overwrite.
            tgtPath = tgtPath.GetNotExistFilePath();
            // tgtDir must already exist, because this path creates no parent folder before
            // copying.
            File.Copy(fromPath, tgtPath);

            if (cb != null) Prog.Set(cb, CS_TranslateStep.Complete, 100);
            return tgtPath;
        }

        // ReSharper disable once InconsistentNaming
        public static async Task<string> CreateChatUrl(string baseAddress, string account, string pwd)
        {
            // Uses its own WebAppClient with the given address and credentials, not _clientProxy,
            // so it needs neither ConnectAsync nor LoginAsync.
            var client = new WebAppClient(baseAddress, account, pwd);

            return await client.CreateChatUrlAsync();
        }

        /// <summary>
        /// Uploads the file as a stream and returns the server's analysis. The stream stays open
        /// until the call has returned.
        /// </summary>
        public static async Task<CorpusResult> CorpusAnalyzeAsync(string srcFullPath)
        {
            using var stream =
                File.Open(srcFullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            return await Proxy.CorpusAnalyzeAsync(stream);
        }

        /// <summary>
        /// Same as CorpusAnalyzeAsync, but calls the proxy's CorpusPairAnalyzeAsync.
        /// </summary>
        public static async Task<CorpusPairResult> CorpusPairAnalyzeAsync(string srcFullPath)
        {
            using var stream =
                File.Open(srcFullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            return await Proxy.CorpusPairAnalyzeAsync(stream);
        }

        /// <summary>
        /// Passes the parameters straight to the service.
        /// </summary>
        public static async Task AddCorpusPairsAsync(ImportCorpusPairs param)
        {
            await Proxy.AddCorpusPairsAsync(param);
        }

        /// <summary>
        /// Sends the text and languages in one parameter object and returns the translated text as
        /// a single string.
        /// </summary>
        public static async Task<string> TranslateTextsAsync(string srContent,LanguageType srcLang
            ,LanguageType tgtLang,bool isBilingual)
        {
            TranslateTextsParam parm = new ()
            {
                IsBilingual = isBilingual,
                SrcContent = srContent,
                SrcLanguageType = srcLang,
                TgtLanguageType = tgtLang
            };
            return await Proxy.TranslateTextsAsync(parm);
        }

        /// <summary>
        /// Builds the same parameters as TranslateTextsAsync but calls the proxy's
        /// TranslateTextsNoLoginAsync.
        /// </summary>
        public static async Task<string> TranslateTextsNoLoginAsync(string srContent, LanguageType srcLang
            , LanguageType tgtLang, bool isBilingual)
        {
            TranslateTextsParam parm = new()
            {
                IsBilingual = isBilingual,
                SrcContent = srContent,
                SrcLanguageType = srcLang,
                TgtLanguageType = tgtLang
            };
            return await Proxy.TranslateTextsNoLoginAsync(parm);
        }

        /// <summary>
        /// Passes the file id and email to the service; no file is read or written locally.
        /// </summary>
        public static async Task ShareTranslateFile(long fileId,string email)
        {
            await Proxy.ShareTranslateFile(fileId,email);
        }

        /// <summary>
        /// Uploads the text file with its file name and the optional languages; null languages are
        /// passed through as null.
        /// </summary>
        public static async Task ShareTranslate(string txtFilePath,string email,LanguageType? srcLang,LanguageType? tgtLang)
        {
            using var stream =
                File.Open(txtFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            await Proxy.ShareTranslateTexts(stream, email, Path.GetFileName(txtFilePath), srcLang, tgtLang);
        }
    }
}

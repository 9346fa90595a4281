// Stand-in for the Lib.Transfer library, which no registry serves: SimpleTransfer copies a stream
// to a file on the local disk and reports its progress.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace Lib.Transfer
{
    public class StreamPath
    {
        public StreamPath(Stream stream, long length)
        {
            Stream = stream;
            Length = length;
        }

        public Stream Stream { get; }
        public long Length { get; }
    }

    public class SourcePath
    {
        public SourcePath(StreamPath streamPath)
        {
            StreamPath = streamPath;
        }

        public StreamPath StreamPath { get; }
    }

    public class LocalDiskPath
    {
        public LocalDiskPath(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    /// <summary>
    /// createDirectory makes the file's folder when it is missing.
    /// </summary>
    public class TargetPath
    {
        public TargetPath(LocalDiskPath localDiskPath, bool createDirectory)
        {
            LocalDiskPath = localDiskPath;
            CreateDirectory = createDirectory;
        }

        public LocalDiskPath LocalDiskPath { get; }
        public bool CreateDirectory { get; }
    }

    public class TransferPath
    {
        public TransferPath(SourcePath source, TargetPath target)
        {
            Source = source;
            Target = target;
        }

        public SourcePath Source { get; }
        public TargetPath Target { get; }
    }

    public class TransferProgressEventArgs : EventArgs
    {
        public long CurrSize { get; set; }
        public long TotalSize { get; set; }
    }

    public class SimpleTransfer
    {
        private readonly TransferPath _path;
        private readonly ILogger _logger;

        public SimpleTransfer(TransferPath path, ILogger logger)
        {
            _path = path;
            _logger = logger;
        }

        public event EventHandler<TransferProgressEventArgs> Progress;

        public async Task TransferAsync(CancellationToken token)
        {
            var source = _path.Source.StreamPath;
            var target = _path.Target.LocalDiskPath.Path;
            if (_path.Target.CreateDirectory) Directory.CreateDirectory(Path.GetDirectoryName(target));
            await using var file = File.Create(target);
            var buffer = new byte[81920];
            long done = 0;
            int n;
            Progress?.Invoke(this, new TransferProgressEventArgs { CurrSize = 0, TotalSize = source.Length });
            while ((n = await source.Stream.ReadAsync(buffer, token)) > 0)
            {
                await file.WriteAsync(buffer.AsMemory(0, n), token);
                done += n;
                Progress?.Invoke(this, new TransferProgressEventArgs { CurrSize = done, TotalSize = source.Length });
            }
            _logger.LogInformation("Transferred {Size} bytes to {Target}.", done, target);
        }
    }
}

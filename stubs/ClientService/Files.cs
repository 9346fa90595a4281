// Stand-in for the translation and document service: the file jobs. Every upload is read as lines
// of UTF-8 text, a line standing for a page, and every result is derived from those lines and the
// call's parameters.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Core.ClientService.DataContract;
using Core.ClientService.Model;
using Core.Model;
using Core.Model.PdfConvert;
using File = Core.ClientService.Model.File;

namespace ClientService.StandIn
{
    public partial class ClientService
    {
        private readonly Dictionary<Guid, TranslateJob> _jobs = new();

        /// <summary>
        /// An uploaded file split into parts, with each part's translation once it is done.
        /// </summary>
        private class TranslateJob
        {
            public User User;
            public PreTranslateFileParam Param;
            public List<List<string>> Parts;
            public string[] Done;
            public File File;
        }

        private static async Task Report(Action<StepInfo> cb, CancellationToken token)
        {
            foreach (var progress in new[] { 0d, 50, 100 })
            {
                cb?.Invoke(new StepInfo { Step = 0, Progress = progress });
                await Task.Delay(10, token);
            }
        }

        private static MemoryStream Zip(params (string Name, string Text)[] files)
        {
            var stream = new MemoryStream();
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                foreach (var (name, text) in files)
                    using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
                        writer.Write(text);
            stream.Position = 0;
            return stream;
        }

        private static string Stem(string fileName) => Path.GetFileNameWithoutExtension(fileName);

        private static FileType TypeOf(string fileName) => Path.GetExtension(fileName).ToLowerInvariant() switch
        {
            ".doc" or ".docx" or ".odt" => FileType.Word,
            ".xls" or ".xlsx" => FileType.Excel,
            ".ppt" or ".pptx" => FileType.Ppt,
            ".pdf" => FileType.Pdf,
            ".txt" => FileType.Txt,
            var ext when FileValidate.ValidateFileForPdfConvert("a" + ext) => FileType.Image,
            _ => FileType.Other
        };

        /// <summary>
        /// SplitPages lines make a part, or the whole file is one; PreviousPages keeps only the first
        /// lines.
        /// </summary>
        public async Task<PreTranslateFileResult> PreTranslateFileAsync(PreTranslateFileParam param, Stream stream, Action<StepInfo> cb,
            CancellationToken token)
        {
            var user = Current().User;
            if (!FileValidate.ValidateFileForTranslate(param.FileName)) throw new FileTypeIsNotSupportedException();
            var lines = Lines(stream).Take(param.PreviousPages ?? int.MaxValue).ToList();
            var parts = lines.Chunk(param.SplitPages > 0 ? param.SplitPages.Value : Math.Max(1, lines.Count))
                .Select(c => c.ToList()).DefaultIfEmpty(new List<string>()).ToList();
            await Report(cb, token);
            // A PDF or image comes back as the file type asked for; anything else keeps its type.
            var extension = !FileValidate.ValidateFileForPdfConvert(param.FileName) ? Path.GetExtension(param.FileName).ToLowerInvariant()
                : param.TgtFileTypeForPdfOrImage == TgtFileTypeForPdfOrImage.Word ? ".docx" : ".pdf";
            var name = Stem(param.FileName) + extension;
            var file = new File
            {
                Id = NextId(), FileName = name, FileType = TypeOf(name), SrcLanguageType = param.SrcLanguageType,
                TgtLanguageType = param.TgtLanguageType, CreateTime = DateTimeOffset.Now
            };
            lock (_gate) _jobs[param.MessageId] = new TranslateJob { User = user, Param = param, Parts = parts, Done = new string[parts.Count], File = file };
            return new PreTranslateFileResult { SplitCount = parts.Count };
        }

        private TranslateJob Job(Guid messageId, User user)
        {
            lock (_gate)
                return _jobs.TryGetValue(messageId, out var job) && job.User == user ? job : throw new DataCenterRequestException();
        }

        /// <summary>
        /// Translates one part into a zip whose single entry is "Tgt" plus the target's extension.
        /// The file joins the file library once all its parts are done.
        /// </summary>
        public async Task<FileResult> TranslateFileAsync(TranslateFileParam param, Action<StepInfo> cb, CancellationToken token)
        {
            var user = Current().User;
            var job = Job(param.MessageId, user);
            if (param.Index < 0 || param.Index >= job.Parts.Count) throw new DocumentHandlingException();
            var part = job.Parts[param.Index];
            Spend(user, string.Concat(part));
            await Report(cb, token);
            var target = job.Param.TgtLanguageType;
            job.Done[param.Index] = string.Join("\n", Translate(part, target, job.Param.BilingualType == EBilingualType.Bilingual));
            if (job.Done.All(d => d != null))
            {
                var library = Data(user);
                lock (_gate)
                    if (!library.Files.Contains(job.File))
                    {
                        library.Files.Add(job.File);
                        library.FileItems.AddRange(job.Parts.SelectMany(p => p).Where(l => l.Length > 0).Select(l => new FileItem
                        {
                            Id = NextId(), FileLibId = job.File.Id, SrcContent = l, TgtContent = Translate(l, target, false)
                        }));
                    }
            }
            var extension = Path.GetExtension(job.File.FileName);
            var name = job.Parts.Count > 1 ? $"{Stem(job.File.FileName)}_{param.Index + 1}{extension}" : job.File.FileName;
            return new FileResult { TgtFileName = name, Stream = Zip(("Tgt" + extension, job.Done[param.Index])) };
        }

        /// <summary>
        /// Joins the translated parts in order into the whole file, sent as it is.
        /// </summary>
        public async Task<FileResult> MergeFileAsync(MergeFileParam param, Action<StepInfo> cb, CancellationToken token)
        {
            var job = Job(param.MessageId, Current().User);
            if (job.Done.Any(d => d == null)) throw new DataCenterRequestException();
            await Report(cb, token);
            return new FileResult { TgtFileName = job.File.FileName, Stream = new MemoryStream(Encoding.UTF8.GetBytes(string.Join("\n", job.Done))) };
        }

        /// <summary>
        /// Exports a file of the file library with its items' current translations.
        /// </summary>
        public async Task<FileResult> TranslateFileByFileLibIdAsync(ExportFileParam param, Action<StepInfo> cb, CancellationToken token)
        {
            var library = Data(Current().User);
            File file;
            List<FileItem> items;
            lock (_gate)
            {
                file = library.Files.FirstOrDefault(f => f.Id == param.FileLibId) ?? throw new DocumentHandlingException();
                items = library.FileItems.Where(i => i.FileLibId == file.Id).ToList();
            }
            await Report(cb, token);
            var bilingual = param.BilingualType == EBilingualType.Bilingual;
            var text = string.Join("\n", items.Select(i => bilingual ? i.SrcContent + "\n" + i.TgtContent : i.TgtContent));
            return new FileResult { TgtFileName = file.FileName, Stream = Zip(("Tgt" + Path.GetExtension(file.FileName), text)) };
        }

        /// <summary>
        /// The PDF and Word tools: checks the session and the file name, then returns the files made
        /// from the upload in a zip.
        /// </summary>
        private async Task<FileResult> Tool(string fileName, Func<string, bool> validate, Action<StepInfo> cb, CancellationToken token,
            Func<(string Name, string Text)[]> make, [CallerMemberName] string method = null)
        {
            Current(method);
            if (!validate(fileName)) throw new FileTypeIsNotSupportedException();
            var files = make();
            await Report(cb, token);
            return new FileResult { TgtFileName = Stem(fileName) + ".zip", Stream = Zip(files) };
        }

        private static string Text(IEnumerable<string> lines) => string.Join("\n", lines);

        private static void CheckPages(List<string> lines, IEnumerable<int> pages)
        {
            if (pages.Any(p => p < 1 || p > lines.Count)) throw new PagesIsNotEnoughException();
        }

        public Task<FileResult> PdfConvertAsync(PdfConvertParam param, Stream stream, Action<StepInfo> cb, CancellationToken token)
        {
            var extension = param.PdfConvertType switch
            {
                PdfConvertType.Word => ".docx",
                PdfConvertType.Excel => ".xlsx",
                PdfConvertType.Ppt => ".pptx",
                _ => ".txt"
            };
            return Tool(param.FileName, FileValidate.ValidateFileForPdfConvert, cb, token,
                () => new[] { (Stem(param.FileName) + extension, Text(Lines(stream))) });
        }

        public Task<FileResult> ToPdfAsync(ToPdfParam param, Stream stream, Action<StepInfo> cb, CancellationToken token)
        {
            return Tool(param.FileName, FileValidate.ValidateFileForToPdf, cb, token,
                () => new[] { (Stem(param.FileName) + ".pdf", Text(Lines(stream))) });
        }

        public Task<FileResult> PdfToImagePdfAsync(ToPdfParam param, Stream stream, Action<StepInfo> cb, CancellationToken token)
        {
            return Tool(param.FileName, FileValidate.ValidateFileForPdf, cb, token,
                () => new[] { (Stem(param.FileName) + "_image.pdf", Text(Lines(stream))) });
        }

        public Task<FileResult> ExtractPdfPagesAsync(ExtractPdfParam param, Stream stream, Action<StepInfo> cb, CancellationToken token)
        {
            return Tool(param.FileName, FileValidate.ValidateFileForPdf, cb, token, () =>
            {
                var lines = Lines(stream);
                CheckPages(lines, param.PageNumList);
                return new[] { (Stem(param.FileName) + "_extract.pdf", Text(param.PageNumList.Select(p => lines[p - 1]))) };
            });
        }

        public Task<FileResult> PdfRotateAsync(PdfRotateParam param, Stream stream, Action<StepInfo> cb, CancellationToken token)
        {
            return Tool(param.FileName, FileValidate.ValidateFileForPdf, cb, token, () =>
            {
                var lines = Lines(stream);
                CheckPages(lines, param.RotateList.Select(r => r.PageNum));
                var angles = param.RotateList.ToDictionary(r => r.PageNum, r => r.Angle);
                return new[] { (Stem(param.FileName) + ".pdf", Text(lines.Select((l, i) => angles.TryGetValue(i + 1, out var a) ? $"[rotated {a}] {l}" : l))) };
            });
        }

        /// <summary>
        /// A part ends after each listed page; the pages after the last one make the last part.
        /// </summary>
        private static (string, string)[] Split(string fileName, Stream stream, List<int> pageNumList)
        {
            var lines = Lines(stream);
            CheckPages(lines, pageNumList);
            var ends = pageNumList.Where(p => p < lines.Count).Append(lines.Count).Distinct().OrderBy(p => p).ToList();
            return ends.Select((end, k) => ($"{Stem(fileName)}_{k + 1}{Path.GetExtension(fileName)}",
                Text(lines.Skip(k == 0 ? 0 : ends[k - 1]).Take(end - (k == 0 ? 0 : ends[k - 1]))))).ToArray();
        }

        public Task<FileResult> SplitPdfAsync(SplitPdfParam param, Stream stream, Action<StepInfo> cb, CancellationToken token)
        {
            return Tool(param.FileName, FileValidate.ValidateFileForPdf, cb, token, () => Split(param.FileName, stream, param.PageNumList));
        }

        public Task<FileResult> SplitWordAsync(SplitWordParam param, Stream stream, Action<StepInfo> cb, CancellationToken token)
        {
            return Tool(param.FileName, FileValidate.ValidateFileForWord, cb, token, () => Split(param.FileName, stream, param.PageNumList));
        }

        /// <summary>
        /// The uploaded zip's entries, in the order of their numbered names, each checked.
        /// </summary>
        private static List<(string Name, List<string> Lines)> Entries(Stream stream, Func<string, bool> validate)
        {
            using var zip = new ZipArchive(stream);
            var entries = zip.Entries.OrderBy(e => int.TryParse(Stem(e.Name), out var n) ? n : int.MaxValue)
                .Select(e => (e.Name, Lines(e.Open()))).ToList();
            if (entries.Any(e => !validate(e.Name))) throw new FileTypeIsNotSupportedException();
            return entries;
        }

        private static (string, string)[] Merge(Stream stream, Func<string, bool> validate)
        {
            var entries = Entries(stream, validate);
            return new[] { ("Merged" + Path.GetExtension(entries.FirstOrDefault().Name), Text(entries.SelectMany(e => e.Lines))) };
        }

        public Task<FileResult> MergePdfAsync(MergePdfParam param, Stream stream, Action<StepInfo> cb, CancellationToken token)
        {
            return Tool(param.FileName, FileValidate.ValidateFileForZip, cb, token, () => Merge(stream, FileValidate.ValidateFileForPdf));
        }

        public Task<FileResult> MergeWordAsync(MergeWordParam param, Stream stream, Action<StepInfo> cb, CancellationToken token)
        {
            return Tool(param.FileName, FileValidate.ValidateFileForZip, cb, token, () => Merge(stream, FileValidate.ValidateFileForWord));
        }

        public async Task<int> GetWordPageCountAsync(WordPageParam param, Stream stream, Action<StepInfo> cb, CancellationToken token)
        {
            var count = 0;
            await Tool(param.FileName, FileValidate.ValidateFileForWord, cb, token, () =>
            {
                count = Lines(stream).Count;
                return Array.Empty<(string, string)>();
            });
            return count;
        }

        // A locked file starts with a line naming the hash of its open password.
        private static string Lock(string password) => "LOCKED:" + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password ?? "")));

        public Task<FileResult> EncryptPdfAsync(EncryptPdfParam param, Stream stream, Action<StepInfo> cb, CancellationToken token)
        {
            return Tool(param.FileName, FileValidate.ValidateFileForPdf, cb, token, () =>
            {
                if (string.IsNullOrEmpty(param.OpenPwd)) throw new PdfOperateException();
                return new[] { (Stem(param.FileName) + ".pdf", Text(Lines(stream).Prepend(Lock(param.OpenPwd)))) };
            });
        }

        public Task<FileResult> DecryptPdfAsync(DecryptPdfParam param, Stream stream, Action<StepInfo> cb, CancellationToken token)
        {
            return Tool(param.FileName, FileValidate.ValidateFileForPdf, cb, token, () =>
            {
                var lines = Lines(stream);
                if (lines.FirstOrDefault() != Lock(param.OpenPwd)) throw new PdfOperateException();
                return new[] { (Stem(param.FileName) + ".pdf", Text(lines.Skip(1))) };
            });
        }

        /// <summary>
        /// Compares the two documents of the uploaded zip line by line: "- " and "+ " mark the lines
        /// that differ, and a Sensitivity of 0 ignores case.
        /// </summary>
        public Task<FileResult> CompareAsync(CompareParam param, Stream stream, Action<StepInfo> cb, CancellationToken token)
        {
            return Tool(param.FileName, FileValidate.ValidateFileForZip, cb, token, () =>
            {
                var entries = Entries(stream, _ => true);
                if (entries.Count != 2) throw new DocumentHandlingException();
                var (a, b) = (entries[0].Lines, entries[1].Lines);
                var comparison = param.Sensitivity == 0 ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
                var result = Enumerable.Range(0, Math.Max(a.Count, b.Count)).SelectMany(i =>
                    i < a.Count && i < b.Count && string.Equals(a[i], b[i], comparison) ? new[] { "  " + a[i] }
                        : new[] { i < a.Count ? "- " + a[i] : null, i < b.Count ? "+ " + b[i] : null }.Where(l => l != null));
                return new[] { ("Compare." + (param.Type ?? "txt"), Text(result.Prepend($"{entries[0].Name} / {entries[1].Name}"))) };
            });
        }

        private static LanguageType Language(string code) => Enum.Parse<LanguageType>(code.Substring(0, 2), true);

        /// <summary>
        /// Reads a TMX file's units, or a sheet saved as tab-separated text whose first row names the
        /// two languages.
        /// </summary>
        public async Task ImportMemoryLibAsync(ImportMemoryLibParam param, Stream stream, Action<StepInfo> cb, CancellationToken token)
        {
            var user = Current().User;
            if (!FileValidate.ValidateFileForImportMemoryLib(param.InputFileName)) throw new DataCenterRequestException();
            List<(LanguageType, LanguageType, string, string)> pairs;
            if (Path.GetExtension(param.InputFileName).ToLowerInvariant() == ".tmx")
                pairs = XDocument.Load(stream).Descendants("tu").Select(tu => tu.Elements("tuv").ToList()).Select(tuv => (
                    Language((string)tuv[0].Attribute(XNamespace.Xml + "lang")), Language((string)tuv[1].Attribute(XNamespace.Xml + "lang")),
                    tuv[0].Element("seg").Value, tuv[1].Element("seg").Value)).ToList();
            else
            {
                var rows = Lines(stream).Select(l => l.Split('\t')).ToList();
                pairs = rows.Skip(1).Where(r => r.Length >= 2).Select(r => (Language(rows[0][0]), Language(rows[0][1]), r[0], r[1])).ToList();
            }
            await Report(cb, token);
            var library = Data(user);
            foreach (var (src, tgt, srcContent, tgtContent) in pairs)
                Put(library, param.MemoryLibId, src, tgt, srcContent, tgtContent);
        }

        private static LanguageType? Detect(IEnumerable<string> lines)
        {
            var text = string.Concat(lines);
            return text.Any(c => c >= '\u4e00' && c <= '\u9fff') ? LanguageType.ZH : text.Any(char.IsLetter) ? LanguageType.EN : null;
        }

        public Task<CorpusResult> CorpusAnalyzeAsync(Stream stream)
        {
            Current();
            var lines = Lines(stream).Where(l => l.Trim().Length > 0).ToList();
            if (lines.Count == 0) throw new CorpusAnalyzeException();
            return Task.FromResult(new CorpusResult { Source = lines, SourceLang = Detect(lines) });
        }

        /// <summary>
        /// Each line holds a source and its target, split by a tab.
        /// </summary>
        public Task<CorpusPairResult> CorpusPairAnalyzeAsync(Stream stream)
        {
            Current();
            var pairs = Lines(stream).Select(l => l.Split('\t')).Where(p => p.Length >= 2).ToList();
            if (pairs.Count == 0) throw new CorpusAnalyzeException();
            var source = pairs.Select(p => p[0]).ToList();
            var target = pairs.Select(p => p[1]).ToList();
            return Task.FromResult(new CorpusPairResult { Source = source, SourceLang = Detect(source), Target = target, TargetLang = Detect(target) });
        }

        public Task AddCorpusPairsAsync(ImportCorpusPairs param)
        {
            var library = Data(Current().User);
            foreach (var item in param.Items)
                Put(library, param.MemoryLibId, param.SrcLanguage, param.TgtLanguage, item.SrcContent, item.TgtContent);
            return Task.CompletedTask;
        }

        public Task ShareTranslateFile(long fileLibId, string email)
        {
            var library = Data(Current().User);
            lock (_gate)
            {
                var file = library.Files.FirstOrDefault(f => f.Id == fileLibId) ?? throw new DocumentHandlingException();
                Shares.Add($"{email}: file {file.FileName}");
            }
            return Task.CompletedTask;
        }

        public Task ShareTranslateTexts(Stream stream, string email, string fileName, LanguageType? srcLang, LanguageType? tgtLang)
        {
            Current();
            var text = Text(Lines(stream));
            lock (_gate) Shares.Add($"{email}: {fileName} {srcLang}->{tgtLang}: {text}");
            return Task.CompletedTask;
        }
    }
}

/*
 * Runs the client's file jobs end to end against the fixture service. It covers merge translation
 * with splitting, the PDF and Word tools, comparison, memory library imports, corpus analysis,
 * sharing, and the faults for login, file type and cancellation. Inputs are written into the test
 * folder with Write, and results are read back from Out with Read. The service's output, such as
 * [EN] prefixes, rotation marks or reordered lines, ties each result to its upload. Every job gets
 * a fresh message id, and most tests log in first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Core.ClientService.App;
using Core.ClientService.Client;
using Core.ClientService.DataContract;
using Core.Model;
using Core.Model.PdfConvert;
using NetRpc;
using Xunit;

namespace Core.Tests
{
    public class FileJobTests : ServiceTests
    {
        public FileJobTests(ServiceFixture fixture) : base(fixture)
        {
        }

        /// <summary>
        /// Sends a file through MergeTranslateFileAsync from Chinese to English into Out, with no
        /// bilingual output and Word as the target for PDF or image sources. A null splitPages
        /// gives a single part, as the single-part test shows.
        /// </summary>
        private Task<string> TranslateAsync(string path, int? splitPages, string engineType = null,
            Action<StepInfo<CS_MergeTranslateStep>> cb = null, CancellationToken token = default)
        {
            return ClientManager.MergeTranslateFileAsync(Guid.NewGuid(), false, path, Out, TgtFileTypeForPdfOrImage.Word,
                LanguageType.ZH, LanguageType.EN, EBilingualType.None, engineType, splitPages: splitPages, cb: cb, token: token);
        }

        [Fact]
        public async Task MergeTranslateFileTranslatesThePartsInOrderAndMergesThem()
        {
            await LoginAsync();
            var steps = new List<StepInfo<CS_MergeTranslateStep>>();
            var parts = new List<string>();
            // Three lines at two pages per part give two parts. Each part path is reported through
            // splitFileTranslated before the merge.
            var path = await ClientManager.MergeTranslateFileAsync(Guid.NewGuid(), false, Write("report.docx", "一\n二\n三\n"), Out,
                TgtFileTypeForPdfOrImage.Word, LanguageType.ZH, LanguageType.EN, EBilingualType.None, "NiuTrans", splitPages: 2,
                cb: steps.Add, splitFileTranslated: parts.Add);
            // The merged file and both parts carry the NT_ prefix, and the parts add _1 and _2
            // before the extension.
            Assert.Equal(Path.Combine(Out, "NT_report.docx"), path);
            Assert.Equal("[EN] 一\n[EN] 二\n[EN] 三", File.ReadAllText(path));
            Assert.Equal(new[] { "NT_report_1.docx", "NT_report_2.docx" }, parts.Select(Path.GetFileName));
            Assert.Equal(0, steps[0].Progress);
            Assert.Equal(100, steps[^1].Progress);
            Assert.Equal(CS_MergeTranslateStep.Complete, steps[^1].Step);
            // Progress never goes backwards across the callbacks, which run from 0 to 100.
            Assert.True(steps.Zip(steps.Skip(1)).All(p => p.First.Progress <= p.Second.Progress));
            // The split ends at 10, the parts at 90 and the merge at 100.
            Assert.Equal(new[] { 10d, 90, 100, 100 }, steps.GroupBy(s => s.Step).Select(g => g.Max(s => s.Progress)));
        }

        [Fact]
        public async Task TwoMergeTranslationsAtOnceBothFinish()
        {
            await LoginAsync();
            // Both jobs share the one ClientManager at the same time. WhenAll returns results in
            // argument order, so the a and b outputs must not be swapped.
            var paths = await Task.WhenAll(TranslateAsync(Write("a.txt", "a\n"), null), TranslateAsync(Write("b.txt", "b\n"), null));
            Assert.Equal(new[] { "[EN] a", "[EN] b" }, paths.Select(File.ReadAllText));
        }

        [Fact]
        public async Task ASinglePartIsNotMergedAndAPdfBecomesWord()
        {
            await LoginAsync();
            // With one part nothing is merged and the name keeps no prefix. A PDF translated with
            // Word as the target type ends as .docx.
            var path = await TranslateAsync(Write("scan.pdf", "页\n"), null);
            Assert.Equal(Path.Combine(Out, "scan.docx"), path);
            Assert.Equal("[EN] 页", File.ReadAllText(path));
            // Only the final file is left in Out; no part files remain.
            Assert.Single(Directory.GetFiles(Out));
        }

        [Fact]
        public async Task TranslateFileByFileLibIdExportsTheLibraryFile()
        {
            await LoginAsync();
            // One page per part still leaves exactly one entry in the file library, which Single
            // depends on.
            await TranslateAsync(Write("notes.txt", "甲\n乙\n"), 1);
            var file = (await ClientManager.Proxy.GetFileLibsAsync(null, null, 1, 10, null, null, null, null)).Items.Single();
            Directory.CreateDirectory(Out);
            // Bilingual output puts each source line above its translation, and the export keeps
            // the stored file's name.
            var path = await ClientManager.TranslateFileByFileLibId(Guid.NewGuid(), file.Id, Out, EBilingualType.Bilingual, RunMode.Default,
                TranslateMode.Default);
            Assert.Equal("甲\n[EN] 甲\n乙\n[EN] 乙", File.ReadAllText(path));
            Assert.Equal("notes.txt", Path.GetFileName(path));
        }

        [Fact]
        public async Task PdfToolsWriteResultsDerivedFromTheUpload()
        {
            await LoginAsync();
            var pdf = Write("book.pdf", "p1\np2\np3\n");
            var steps = new List<StepInfo<CS_PdfConvertStep>>();
            await ClientManager.PdfConvertAsync(Guid.NewGuid(), pdf, Out, LanguageType.EN, PdfConvertType.Excel, PdfConvertMode.Default,
                new PdfFixSettings(), 0, steps.Add);
            // The tools keep the upload's lines and name the output after the source: the new
            // extension, an _image or _extract suffix, or numbered parts.
            Assert.Equal("p1\np2\np3", Read("book.xlsx"));
            Assert.Equal(CS_PdfConvertStep.Complete, steps[^1].Step);
            await ClientManager.ToPdfAsync(Guid.NewGuid(), Write("memo.docx", "m\n"), Out);
            Assert.Equal("m", Read("memo.pdf"));
            await ClientManager.PdfToImagePdfAsync(Guid.NewGuid(), pdf, Out);
            Assert.Equal("p1\np2\np3", Read("book_image.pdf"));
            // Pages come out in the order given, so 3 then 1 gives p3 then p1.
            await ClientManager.ExtractPdfPagesAsync(Guid.NewGuid(), pdf, Out, new List<int> { 3, 1 });
            Assert.Equal("p3\np1", Read("book_extract.pdf"));
            // Rotation writes book.pdf into Out and marks only page 2 with its angle.
            await ClientManager.PdfRotateAsync(Guid.NewGuid(), pdf, Out, new List<PdfPageRotate> { new() { PageNum = 2, Angle = 90 } });
            Assert.Equal("p1\n[rotated 90] p2\np3", Read("book.pdf"));
            // Each number is the last page of a part: 1 gives p1 alone, then p2 and p3.
            await ClientManager.SplitPdfAsync(Guid.NewGuid(), pdf, Out, new List<int> { 1 });
            Assert.Equal(new[] { "p1", "p2\np3" }, new[] { Read("book_1.pdf"), Read("book_2.pdf") });
            // Merging keeps list order and always writes Merged.pdf.
            await ClientManager.MergePdfAsync(Guid.NewGuid(), new List<string> { Write("b.pdf", "b\n"), pdf }, Out);
            Assert.Equal("b\np1\np2\np3", Read("Merged.pdf"));
            // The encrypted copy goes to its own folder, because in Out it would share the name
            // book.pdf with the rotated file.
            await ClientManager.EncryptPdfAsync(Guid.NewGuid(), pdf, Path.Combine(Dir, "locked"), "open1", "edit1");
            var locked = Path.Combine(Dir, "locked", "book.pdf");
            // A wrong open password faults as a PDF operation error, and the right one restores
            // the original three lines.
            await Assert.ThrowsAsync<FaultException<PdfOperateException>>(() => ClientManager.DecryptPdfAsync(Guid.NewGuid(), locked, Out, "wrong", null));
            await ClientManager.DecryptPdfAsync(Guid.NewGuid(), locked, Path.Combine(Dir, "open"), "open1", null);
            Assert.Equal("p1\np2\np3", File.ReadAllText(Path.Combine(Dir, "open", "book.pdf")));
            // Page 4 of a three-page file faults as too few pages.
            await Assert.ThrowsAsync<FaultException<PagesIsNotEnoughException>>(() => ClientManager.ExtractPdfPagesAsync(Guid.NewGuid(), pdf, Out, new List<int> { 4 }));
        }

        [Fact]
        public async Task WordToolsAndCompareWriteResultsDerivedFromTheUpload()
        {
            await LoginAsync();
            var word = Write("a.docx", "w1\nw2\nw3\n");
            // The page count matches the three lines of the upload.
            Assert.Equal(3, await ClientManager.GetWordPageCountAsync(Guid.NewGuid(), word, Out));
            await ClientManager.SplitWordAsync(Guid.NewGuid(), word, Out, new List<int> { 2 });
            Assert.Equal(new[] { "w1\nw2", "w3" }, new[] { Read("a_1.docx"), Read("a_2.docx") });
            await ClientManager.MergeWordAsync(Guid.NewGuid(), new List<string> { word, Write("b.doc", "x\n") }, Out);
            Assert.Equal("w1\nw2\nw3\nx", Read("Merged.docx"));
            var pair = Path.Combine(Dir, "pair.zip");
            // Compare takes one zip that holds both documents as the entries 0.docx and 1.docx.
            using (var zip = ZipFile.Open(pair, ZipArchiveMode.Create))
            {
                zip.CreateEntryFromFile(word, "0.docx");
                zip.CreateEntryFromFile(Write("c.docx", "W1\nw9\n"), "1.docx");
            }
            await ClientManager.CompareAsync(Guid.NewGuid(), pair, Out, 0, "txt");
            // Shared lines are indented by two spaces, lines only in the first file carry -, and
            // lines only in the second carry +. W1 matches w1, so case is ignored and the first
            // file's text is printed.
            Assert.Equal("0.docx / 1.docx\n  w1\n- w2\n+ w9\n- w3", Read("Compare.txt"));
        }

        [Fact]
        public async Task MemoryLibraryImportsAndCorpusAnalysis()
        {
            await LoginAsync();
            // Domain 1 gets the single memory library that the imports and pairs below fill.
            await ClientManager.Proxy.AddMemoryLibAsync(1);
            var lib = (await ClientManager.Proxy.GetMemoryLibsAsync()).Single();
            // The TMX unit gives the pair Hello and 你好. The tab-separated sheet adds Bye and 再见
            // below its header row.
            await ClientManager.ImportMemoryLibAsync(Guid.NewGuid(), lib.Id, Write("m.tmx",
                "<tmx><body><tu><tuv xml:lang=\"en\"><seg>Hello</seg></tuv><tuv xml:lang=\"zh-CN\"><seg>你好</seg></tuv></tu></body></tmx>"));
            await ClientManager.ImportMemoryLibAsync(Guid.NewGuid(), lib.Id, Write("m.xlsx", "EN\tZH\nBye\t再见\n"));
            // The analyser reads Chinese left of the tab and English right of it. Its Source and
            // Target lists are zipped back into pairs for the import.
            var pairs = await ClientManager.CorpusPairAnalyzeAsync(Write("pairs.txt", "早上好\tGood morning\n"));
            Assert.Equal((LanguageType.ZH, LanguageType.EN), (pairs.SourceLang, pairs.TargetLang));
            await ClientManager.AddCorpusPairsAsync(new ImportCorpusPairs
            {
                MemoryLibId = lib.Id, SrcLanguage = LanguageType.ZH, TgtLanguage = LanguageType.EN,
                Items = pairs.Source.Zip(pairs.Target, (s, t) => new CorpusPairContent { SrcContent = s, TgtContent = t }).ToList()
            });
            var items = (await ClientManager.Proxy.GetMemoryItemsAsync(lib.Id, null, null, null, null, null, 1, 10, true)).Items;
            // In ascending order the items follow insertion: TMX, sheet, then the analysed pair.
            Assert.Equal(new[] { "Hello=你好", "Bye=再见", "早上好=Good morning" }, items.Select(i => i.SrcContent + "=" + i.TgtContent));
            var corpus = await ClientManager.CorpusAnalyzeAsync(Write("c.txt", "One\n\nTwo\n"));
            // The blank line is dropped and the language is detected as English. An empty file
            // faults.
            Assert.Equal(new[] { "One", "Two" }, corpus.Source);
            Assert.Equal(LanguageType.EN, corpus.SourceLang);
            await Assert.ThrowsAsync<FaultException<CorpusAnalyzeException>>(() => ClientManager.CorpusAnalyzeAsync(Write("e.txt", "")));
        }

        [Fact]
        public async Task SharesAreRecorded()
        {
            await LoginAsync();
            await TranslateAsync(Write("s.txt", "句\n"), null);
            var file = (await ClientManager.Proxy.GetFileLibsAsync(null, null, 1, 10, null, null, null, null)).Items.Single();
            // The service records each share as the recipient, a colon and a description.
            await ClientManager.ShareTranslateFile(file.Id, "a@example.com");
            await ClientManager.ShareTranslate(Write("t.txt", "text\n"), "b@example.com", LanguageType.EN, null);
            Assert.Contains("a@example.com: file s.txt", Fixture.Service.Shares);
            // A text share lists the file name, the source language, an empty target after the
            // arrow, and the text.
            Assert.Contains("b@example.com: t.txt EN->: text", Fixture.Service.Shares);
        }

        [Fact]
        public async Task FileJobsFaultOnTypeLoginAndCancel()
        {
            await ConnectAsync();
            var pdf = Write("x.pdf", "x\n");
            // Before login the job faults on the missing login, not on the file type.
            await Assert.ThrowsAsync<FaultException<UserNotLoginedException>>(() => ClientManager.PdfToImagePdfAsync(Guid.NewGuid(), pdf, Out));
            await LoginAsync();
            // A zip cannot be translated, and a PDF cannot be converted to PDF.
            await Assert.ThrowsAsync<FaultException<FileTypeIsNotSupportedException>>(() => TranslateAsync(Write("x.zip", "x"), null));
            await Assert.ThrowsAsync<FaultException<FileTypeIsNotSupportedException>>(() => ClientManager.ToPdfAsync(Guid.NewGuid(), pdf, Out));
            using var cancel = new CancellationTokenSource();
            // The callback cancels as soon as the TranslateFile step is reported, so the job must
            // end with OperationCanceledException or a subclass of it.
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => TranslateAsync(Write("y.txt", "y\n"), null,
                cb: s => { if (s.Step == CS_MergeTranslateStep.TranslateFile) cancel.Cancel(); }, token: cancel.Token));
            // Cancelling leaves no result in Out, whether or not the folder was created.
            Assert.False(Directory.Exists(Out) && Directory.GetFiles(Out).Length > 0);
        }
    }
}

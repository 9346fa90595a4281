/*
 * Checks account calls, memory libraries, file libraries and the chat link against the fixture
 * service. The library tests build their data through the same proxy, then read it back with
 * different filters, page sizes and sort flags. The expected lists therefore follow from insertion
 * order and the service's matching rules. The fixture's Sessions and Chat let the tests check
 * service state and the chat web app directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Core.ClientService.Client;
using Core.ClientService.DataContract;
using Core.ClientService.Model;
using Core.Model;
using NetRpc;
using Xunit;

namespace Core.Tests
{
    public class LibraryTests : ServiceTests
    {
        public LibraryTests(ServiceFixture fixture) : base(fixture)
        {
        }

        /// <summary>
        /// Reads ClientManager.Proxy on every use, so it always follows the current connection.
        /// </summary>
        private static IClientService Proxy => ClientManager.Proxy;

        [Fact]
        public async Task AccountCallsFollowThePasswordRulesAndTheSession()
        {
            var name = await LoginAsync();
            // Checking the credentials after login still reports Ok.
            Assert.Equal(LoginOkType.Ok, (await Proxy.LoginTestAsync(name, "secret1", LoginApp.CTC, DomainType.Default, "en")).Type);
            await Proxy.SetLanguageAsync("de");
            // The language change shows on this user's logged-in session in the service's table.
            Assert.Contains(Fixture.Service.Sessions.Values, s => s.User.Name == name && s.LoggedIn && s.Language == "de");
            await Assert.ThrowsAsync<FaultException<PasswordIsWrongException>>(() => Proxy.ChangePasswordAsync("wrong", "newpass1"));
            // A two-character password fails on length, and seven digits fail for lacking a
            // letter. Both are checked only after the old password matches.
            await Assert.ThrowsAsync<FaultException<PasswordLengthException>>(() => Proxy.ChangePasswordAsync("secret1", "a1"));
            await Assert.ThrowsAsync<FaultException<PasswordMustHasOneCharException>>(() => Proxy.ChangePasswordAsync("secret1", "1234567"));
            await Proxy.ChangePasswordAsync("secret1", "newpass1");
            // Once changed, the old password no longer logs in.
            await Assert.ThrowsAsync<FaultException<UserNameOrPasswordIsWrongException>>(() => ClientManager.LoginAsync(name, "secret1", LoginApp.CTC));
            await ClientManager.LoginAsync(name, "newpass1", LoginApp.CTC);
            await Proxy.LogoutAsync();
            // After logout, reading the balance faults on the missing session and translating
            // faults as not logged in.
            await Assert.ThrowsAsync<FaultException<SessionDoNotExistException>>(Proxy.GetRemainWordsAsync);
            await Assert.ThrowsAsync<FaultException<UserNotLoginedException>>(() => Proxy.TranslateTextsAsync(new TranslateTextsParam { SrcContent = "a" }));
        }

        /// <summary>
        /// Builds one library in domain 2, the second of the two domains, holding three items.
        /// Adding an identical pair again faults, but a new target updates the dog item in place,
        /// so the library keeps cat, dog and Cat food.
        /// </summary>
        private static async Task<long> AddItemsAsync()
        {
            Assert.Equal(new[] { "General", "Law" }, (await Proxy.GetDomainsAsync()).Select(d => d.Name));
            await Proxy.AddMemoryLibAsync(2);
            await Assert.ThrowsAsync<FaultException<MemoryLibAlreadyExistException>>(() => Proxy.AddMemoryLibAsync(2));
            var lib = (await Proxy.GetMemoryLibsAsync()).Single();
            Assert.Equal(2, lib.DomainId);
            await Proxy.AddOrUpdateMemoryItemAsync(lib.Id, LanguageType.EN, LanguageType.ZH, "cat", "猫");
            await Proxy.AddOrUpdateMemoryItemAsync(lib.Id, LanguageType.EN, LanguageType.ZH, "dog", "狗");
            await Proxy.AddOrUpdateMemoryItemAsync(lib.Id, LanguageType.EN, LanguageType.JA, "Cat food", "キャットフード");
            await Assert.ThrowsAsync<FaultException<MemoryItemAlreadyExistException>>(() =>
                Proxy.AddOrUpdateMemoryItemAsync(lib.Id, LanguageType.EN, LanguageType.ZH, "dog", "狗"));
            await Proxy.AddOrUpdateMemoryItemAsync(lib.Id, LanguageType.EN, LanguageType.ZH, "dog", "犬");
            return lib.Id;
        }

        [Fact]
        public async Task MemoryItemsAreFilteredPagedAndSorted()
        {
            await LoginAsync();
            var libId = await AddItemsAsync();
            // Fixes the library id and leaves the two unused filters null.
            Task<PageResult<MemoryItem>> Get(string search, LanguageType? tgt, DateTimeOffset? from, int page, int size, bool? asc) =>
                Proxy.GetMemoryItemsAsync(libId, search, null, tgt, from, null, page, size, asc);
            var all = await Get(null, null, null, 1, 10, true);
            // Ascending order follows insertion, and dog now reads 犬.
            Assert.Equal(new[] { "猫", "犬", "キャットフード" }, all.Items.Select(i => i.TgtContent));
            // Search matches part of the source and ignores case, so CAT finds cat and Cat food.
            Assert.Equal(new[] { "cat", "Cat food" }, (await Get("CAT", null, null, 1, 10, true)).Items.Select(i => i.SrcContent));
            Assert.Equal(new[] { "Cat food" }, (await Get(null, LanguageType.JA, null, 1, 10, null)).Items.Select(i => i.SrcContent));
            // From the second item's creation time two items remain, so the bound is inclusive.
            Assert.Equal(2, (await Get(null, null, all.Items[1].CreateTime, 1, 10, null)).Total);
            var page = await Get(null, null, null, 2, 2, false);
            // Page 2 of size 2 in descending order holds only the last item, cat, while Total
            // still counts all three.
            Assert.Equal((3, "cat"), (page.Total, page.Items.Single().SrcContent));
            await Proxy.UpdateMemoryItemAsync(all.Items[0].Id, "kitten", "小猫");
            await Proxy.DeleteMemoryItemsAsync(new List<long> { all.Items[1].Id });
            Assert.Equal(new[] { "kitten", "Cat food" }, (await Get(null, null, null, 1, 10, true)).Items.Select(i => i.SrcContent));
            // Deleting one item drops the library's count from 3 to 2, and deleting the library
            // empties the list.
            Assert.Equal(2, (await Proxy.GetMemoryLibsAsync()).Single().MemoryCount);
            await Proxy.DeleteMemoryLibAsync(libId);
            Assert.Empty(await Proxy.GetMemoryLibsAsync());
        }

        [Fact]
        public async Task FileLibrariesAreFilteredSortedAndFeedTheMemoryLibrary()
        {
            await LoginAsync();
            // Three translations fill the file library. Only b.txt has two lines, and that file's
            // items are edited below.
            foreach (var (name, text) in new[] { ("b.txt", "一\n二\n"), ("a.docx", "三\n"), ("c.txt", "四\n") })
                await ClientManager.MergeTranslateFileAsync(Guid.NewGuid(), false, Write(name, text), Out, TgtFileTypeForPdfOrImage.Word,
                    LanguageType.ZH, LanguageType.EN, EBilingualType.None);
            // The true flag sorts by file name ascending.
            var byName = await Proxy.GetFileLibsAsync(null, null, 1, 10, true, null, null, null);
            Assert.Equal(new[] { "a.docx", "b.txt", "c.txt" }, byName.Items.Select(f => f.FileName));
            var texts = await Proxy.GetFileLibsAsync(null, FileType.Txt, 1, 1, null, null, false, null);
            // The Txt filter leaves two files, and with the other flag false and one item per page
            // c.txt comes first.
            Assert.Equal((2, "c.txt"), (texts.Total, texts.Items.Single().FileName));
            // File name search ignores case.
            Assert.Equal("b.txt", (await Proxy.GetFileLibsAsync("B", null, 1, 10, null, null, null, null)).Items.Single().FileName);

            var b = byName.Items[1];
            var items = await Proxy.GetFileItemsAsync(b.Id);
            Assert.Equal(new[] { "[EN] 一", "[EN] 二" }, items.Select(i => i.TgtContent));
            await Proxy.UpdateFileItemsAsync(new List<UpdateFileItem> { new() { Id = items[0].Id, TgtContent = "one" } });
            Assert.Equal("one", (await Proxy.GetFileItemsAsync(b.Id))[0].TgtContent);
            await Proxy.AddMemoryLibAsync(1);
            // Adding an item from b's file raises b's memory count to 1. The last sort flag,
            // false, then puts b first.
            await Proxy.AddOrUpdateMemoryItemsAsync(1, b.Id, new List<MemoryItemForAdd>
            {
                new() { SrcLanguageType = LanguageType.ZH, TgtLanguageType = LanguageType.EN, SrcContent = "一", TgtContent = "one" }
            });
            var sorted = await Proxy.GetFileLibsAsync(null, null, 1, 10, null, null, null, false);
            Assert.Equal(("b.txt", 1), (sorted.Items[0].FileName, sorted.Items[0].MemoryCount));
            Assert.Equal(1, (await Proxy.GetMemoryLibsAsync()).Single().MemoryCount);
            // Deleting a file library also removes its items, so b's items come back empty.
            await Proxy.DeleteFileLibsAsync(new List<long> { b.Id });
            Assert.Equal(2, (await Proxy.GetFileLibsAsync(null, null, 1, 10, null, null, null, null)).Total);
            Assert.Empty(await Proxy.GetFileItemsAsync(b.Id));
        }

        [Fact]
        public async Task CreateChatUrlSignsInToTheChatWebApp()
        {
            // The URL signs plain in, and the page it opens greets that user. A wrong password
            // makes creating the URL throw HttpRequestException.
            var url = await ClientManager.CreateChatUrl(Fixture.Chat.BaseAddress, "plain", "secret1");
            using var http = new HttpClient();
            Assert.Contains("Chat of plain", await http.GetStringAsync(url));
            await Assert.ThrowsAsync<HttpRequestException>(() => ClientManager.CreateChatUrl(Fixture.Chat.BaseAddress, "plain", "wrong"));
        }
    }
}

// Stand-in for the translation and document service: each user's memory libraries and file
// library, kept in memory. Pages count from 1.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Core.ClientService.Model;
using Core.Model;
using File = Core.ClientService.Model.File;

namespace ClientService.StandIn
{
    public partial class ClientService
    {
        private readonly Dictionary<string, Library> _libraries = new();

        private class Library
        {
            public readonly List<MemoryLib> MemoryLibs = new();
            public readonly List<MemoryItem> MemoryItems = new();
            public readonly List<File> Files = new();
            public readonly List<FileItem> FileItems = new();
        }

        private Library Data(User user)
        {
            lock (_gate)
                return _libraries.TryGetValue(user.Name, out var library) ? library : _libraries[user.Name] = new Library();
        }

        private static PageResult<T> Page<T>(IEnumerable<T> all, int pageIndex, int pageSize)
        {
            var list = all.ToList();
            return new PageResult<T> { Total = list.Count, Items = list.Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList() };
        }

        /// <summary>
        /// Adds the pair to the library, or gives a source already there its new target. False when
        /// the same pair is there already.
        /// </summary>
        private bool Put(Library library, long memoryLibId, LanguageType srcLanguage, LanguageType tgtLanguage, string srcContent, string tgtContent)
        {
            lock (_gate)
            {
                if (library.MemoryLibs.All(l => l.Id != memoryLibId)) throw new DataCenterRequestException();
                var same = library.MemoryItems.FirstOrDefault(i => i.MemoryLibId == memoryLibId && i.SrcLanguageType == srcLanguage
                    && i.TgtLanguageType == tgtLanguage && i.SrcContent == srcContent);
                if (same != null && same.TgtContent == tgtContent) return false;
                if (same != null) same.TgtContent = tgtContent;
                else
                    library.MemoryItems.Add(new MemoryItem
                    {
                        Id = NextId(), MemoryLibId = memoryLibId, SrcLanguageType = srcLanguage, TgtLanguageType = tgtLanguage,
                        SrcContent = srcContent, TgtContent = tgtContent, CreateTime = DateTimeOffset.Now
                    });
                return true;
            }
        }

        public Task<List<Domain>> GetDomainsAsync()
        {
            Current();
            return Task.FromResult(_settings.Domains);
        }

        public Task AddMemoryLibAsync(int domainId)
        {
            var library = Data(Current().User);
            lock (_gate)
            {
                if (_settings.Domains.All(d => d.Id != domainId)) throw new DataCenterRequestException();
                if (library.MemoryLibs.Any(l => l.DomainId == domainId)) throw new MemoryLibAlreadyExistException();
                library.MemoryLibs.Add(new MemoryLib { Id = NextId(), DomainId = domainId, CreateTime = DateTimeOffset.Now });
            }
            return Task.CompletedTask;
        }

        public Task<List<MemoryLib>> GetMemoryLibsAsync()
        {
            var library = Data(Current().User);
            lock (_gate)
            {
                foreach (var lib in library.MemoryLibs)
                    lib.MemoryCount = library.MemoryItems.Count(i => i.MemoryLibId == lib.Id);
                return Task.FromResult(library.MemoryLibs.ToList());
            }
        }

        public Task DeleteMemoryLibAsync(long memoryLibId)
        {
            var library = Data(Current().User);
            lock (_gate)
            {
                library.MemoryLibs.RemoveAll(l => l.Id == memoryLibId);
                library.MemoryItems.RemoveAll(i => i.MemoryLibId == memoryLibId);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// The search text is looked for in source and target, ignoring case; dates are inclusive.
        /// </summary>
        public Task<PageResult<MemoryItem>> GetMemoryItemsAsync(long memoryLibId, string searchText, LanguageType? srcLanguageType,
            LanguageType? tgtLanguageType, DateTimeOffset? dateFrom, DateTimeOffset? dateTo, int pageIndex, int pageSize, bool? isCreateTimeAsc)
        {
            var library = Data(Current().User);
            lock (_gate)
            {
                var items = library.MemoryItems.Where(i => i.MemoryLibId == memoryLibId
                    && (string.IsNullOrEmpty(searchText) || i.SrcContent.Contains(searchText, StringComparison.OrdinalIgnoreCase)
                        || i.TgtContent.Contains(searchText, StringComparison.OrdinalIgnoreCase))
                    && (srcLanguageType == null || i.SrcLanguageType == srcLanguageType)
                    && (tgtLanguageType == null || i.TgtLanguageType == tgtLanguageType)
                    && (dateFrom == null || i.CreateTime >= dateFrom) && (dateTo == null || i.CreateTime <= dateTo));
                if (isCreateTimeAsc != null)
                    items = isCreateTimeAsc.Value ? items.OrderBy(i => i.CreateTime) : items.OrderByDescending(i => i.CreateTime);
                return Task.FromResult(Page(items, pageIndex, pageSize));
            }
        }

        public Task UpdateMemoryItemAsync(long memoryItemId, string srcContent, string tgtContent)
        {
            var library = Data(Current().User);
            lock (_gate)
            {
                var item = library.MemoryItems.FirstOrDefault(i => i.Id == memoryItemId) ?? throw new DataCenterRequestException();
                item.SrcContent = srcContent;
                item.TgtContent = tgtContent;
            }
            return Task.CompletedTask;
        }

        public Task AddOrUpdateMemoryItemAsync(long memoryLibId, LanguageType srcLanguageType, LanguageType tgtLanguageType, string srcContent,
            string tgtContent)
        {
            if (!Put(Data(Current().User), memoryLibId, srcLanguageType, tgtLanguageType, srcContent, tgtContent))
                throw new MemoryItemAlreadyExistException();
            return Task.CompletedTask;
        }

        public Task DeleteMemoryItemsAsync(List<long> memoryItemIds)
        {
            var library = Data(Current().User);
            lock (_gate) library.MemoryItems.RemoveAll(i => memoryItemIds.Contains(i.Id));
            return Task.CompletedTask;
        }

        /// <summary>
        /// The sorts that are given apply in the order of the parameters, the first leading.
        /// </summary>
        public Task<PageResult<File>> GetFileLibsAsync(string searchText, FileType? fileType, int pageIndex, int pageSize, bool? isFileNameAsc,
            bool? isSrcLanguageAsc, bool? isCreateTimeAsc, bool? isMemoryCountAsc)
        {
            var library = Data(Current().User);
            lock (_gate)
            {
                var files = library.Files.Where(f => (string.IsNullOrEmpty(searchText) || f.FileName.Contains(searchText, StringComparison.OrdinalIgnoreCase))
                    && (fileType == null || f.FileType == fileType));
                var sorts = new (bool? Asc, Func<File, object> Key)[]
                {
                    (isFileNameAsc, f => f.FileName), (isSrcLanguageAsc, f => f.SrcLanguageType), (isCreateTimeAsc, f => f.CreateTime),
                    (isMemoryCountAsc, f => f.MemoryCount)
                };
                // Sorting is stable, so sorting by the last key first leaves the first key leading.
                foreach (var (asc, key) in sorts.Where(s => s.Asc != null).Reverse())
                    files = asc.Value ? files.OrderBy(key) : files.OrderByDescending(key);
                return Task.FromResult(Page(files, pageIndex, pageSize));
            }
        }

        public Task<List<FileItem>> GetFileItemsAsync(long fileLibId)
        {
            var library = Data(Current().User);
            lock (_gate) return Task.FromResult(library.FileItems.Where(i => i.FileLibId == fileLibId).ToList());
        }

        /// <summary>
        /// Puts the items into the domain's memory library and counts the new ones on the file.
        /// </summary>
        public Task AddOrUpdateMemoryItemsAsync(int domainId, long fileLibId, List<MemoryItemForAdd> items)
        {
            var library = Data(Current().User);
            lock (_gate)
            {
                var lib = library.MemoryLibs.FirstOrDefault(l => l.DomainId == domainId) ?? throw new DataCenterRequestException();
                var file = library.Files.FirstOrDefault(f => f.Id == fileLibId) ?? throw new DataCenterRequestException();
                file.MemoryCount += items.Count(i => Put(library, lib.Id, i.SrcLanguageType, i.TgtLanguageType, i.SrcContent, i.TgtContent));
            }
            return Task.CompletedTask;
        }

        public Task DeleteFileLibsAsync(List<long> fileLibIds)
        {
            var library = Data(Current().User);
            lock (_gate)
            {
                library.Files.RemoveAll(f => fileLibIds.Contains(f.Id));
                library.FileItems.RemoveAll(i => fileLibIds.Contains(i.FileLibId));
            }
            return Task.CompletedTask;
        }

        public Task UpdateFileItemsAsync(List<UpdateFileItem> items)
        {
            var library = Data(Current().User);
            lock (_gate)
                foreach (var update in items)
                    (library.FileItems.FirstOrDefault(i => i.Id == update.Id) ?? throw new DataCenterRequestException()).TgtContent = update.TgtContent;
            return Task.CompletedTask;
        }
    }
}

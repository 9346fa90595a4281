using System;
using System.Collections.Generic;
using Core.Model;

namespace Core.ClientService.Model
{
    [Serializable]
    public class Domain
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// A domain's memory library; a domain has one at most.
    /// </summary>
    [Serializable]
    public class MemoryLib
    {
        public long Id { get; set; }
        public int DomainId { get; set; }
        public DateTimeOffset CreateTime { get; set; }
        public int MemoryCount { get; set; }
    }

    [Serializable]
    public class MemoryItem
    {
        public long Id { get; set; }
        public long MemoryLibId { get; set; }
        public LanguageType SrcLanguageType { get; set; }
        public LanguageType TgtLanguageType { get; set; }
        public string SrcContent { get; set; }
        public string TgtContent { get; set; }
        public DateTimeOffset CreateTime { get; set; }
    }

    [Serializable]
    public class MemoryItemForAdd
    {
        public LanguageType SrcLanguageType { get; set; }
        public LanguageType TgtLanguageType { get; set; }
        public string SrcContent { get; set; }
        public string TgtContent { get; set; }
    }

    /// <summary>
    /// One page of Items, with Total counting every match.
    /// </summary>
    [Serializable]
    public class PageResult<T>
    {
        public List<T> Items { get; set; }
        public int Total { get; set; }
    }

    /// <summary>
    /// A translated file kept in the file library.
    /// </summary>
    [Serializable]
    public class File
    {
        public long Id { get; set; }
        public string FileName { get; set; }
        public FileType FileType { get; set; }
        public LanguageType SrcLanguageType { get; set; }
        public LanguageType TgtLanguageType { get; set; }
        public DateTimeOffset CreateTime { get; set; }
        public int MemoryCount { get; set; }
    }

    /// <summary>
    /// One sentence of a file in the file library, with its translation.
    /// </summary>
    [Serializable]
    public class FileItem
    {
        public long Id { get; set; }
        public long FileLibId { get; set; }
        public string SrcContent { get; set; }
        public string TgtContent { get; set; }
    }

    [Serializable]
    public class UpdateFileItem
    {
        public long Id { get; set; }
        public string TgtContent { get; set; }
    }

    [Serializable]
    public class UserWord
    {
        public long RemainWords { get; set; }
    }
}

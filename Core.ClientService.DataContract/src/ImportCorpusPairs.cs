/*
 * Carries a batch of source and target sentence pairs to import into the memory library given by
 * MemoryLibId, with one language pair applying to every entry in Items.
 */
using System.Collections.Generic;
using Core.Model;

namespace Core.ClientService.DataContract
{
    [System.Serializable]
    public class ImportCorpusPairs
    {
        public long MemoryLibId { get; set; }
        public LanguageType SrcLanguage { get; set; }
        public LanguageType TgtLanguage { get; set; }
        public List<CorpusPairContent> Items { get; set; }
    }

    [System.Serializable]
    public class CorpusPairContent
    {
        public string SrcContent { get; set; }
        public string TgtContent { get; set; }
    }
}

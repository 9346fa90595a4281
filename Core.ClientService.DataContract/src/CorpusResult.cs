/*
 * Serializable corpus results: source strings with an optional language, plus a subclass that adds
 * target strings with their own optional language.
 */
using System.Collections.Generic;
using Core.Model;

namespace Core.ClientService.DataContract
{
    [System.Serializable]
    public class CorpusResult
    {
        public List<string> Source { get; set; }
        public LanguageType? SourceLang { get; set; }
    }

    [System.Serializable]
    public class CorpusPairResult : CorpusResult
    {
        public List<string> Target { get; set; }
        public LanguageType? TargetLang { get; set; }
    }
}

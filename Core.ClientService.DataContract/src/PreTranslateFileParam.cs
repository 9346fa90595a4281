/*
 * Describes a file translation request and the split count returned for it. Properties under the
 * task comment are the caller's options, and those under the pm comment are marked to be
 * supplemented in pm. ToString flattens every property except TranslateEngineType into one line.
 */
using System;
using Core.Model;

namespace Core.ClientService.DataContract
{
    [System.Serializable]
    public class PreTranslateFileParam : MessageParam
    {
        // 任务参数
        public string FileName { get; set; }
        public TgtFileTypeForPdfOrImage TgtFileTypeForPdfOrImage { get; set; }
        public EBilingualType BilingualType { get; set; }
        public RunMode RunMode { get; set; }
        public bool IsDetectSrcLanguage { get; set; }
        /// <summary>
        /// Nullable; null means no value was given and prints as empty in ToString.
        /// </summary>
        public int? PreviousPages { get; set; }

        // pm 中补充
        public TranslateMode TranslateMode { get; set; }
        public string TranslateEngineType { get; set; }
        public LanguageType SrcLanguageType { get; set; }
        public LanguageType TgtLanguageType { get; set; }
        public int? SplitPages { get; set; }

        public override string ToString()
        {
            // Null page counts format as empty text, so PreviousPages null and SplitPages 3 give
            // "PreviousPages:, SplitPages:3".
            return string.Format("{0}:{1}, {2}=>{3},", "MessageId", MessageId, SrcLanguageType, TgtLanguageType)
                   + string.Format(" {0}, {1}:{2}, ", FileName, "TgtFileTypeForPdfOrImage", TgtFileTypeForPdfOrImage)
                    + string.Format("{0}:{1}, {2}:{3}, {4}:{5}, ", "BilingualType", BilingualType, "RunMode", RunMode, "IsDetectSrcLanguage", IsDetectSrcLanguage)
                    + string.Format("{0}:{1}, {2}:{3}, {4}:{5}", "PreviousPages", PreviousPages, "SplitPages", SplitPages, "TranslateMode", TranslateMode);
        }
    }

    [System.Serializable]
    public class PreTranslateFileResult
    {
        public int SplitCount { get; set; }
    }
}

/*
 * Defines serializable parameter and result objects for file jobs: merging PDF or Word files,
 * splitting Word documents by page, Word page requests, PDF encryption and decryption, and
 * plain-text translation. Most types derive from MessageParam, so each request carries a
 * MessageId. Their ToString overrides print only that id and leave file names, page lists and
 * passwords out of the text. TranslateTextsParam and FileResult stand alone and carry no
 * MessageId.
 */
using System;
using System.Collections.Generic;
using Core.Model;

namespace Core.ClientService.DataContract
{
    [System.Serializable]
    public class MergePdfParam : MessageParam
    {
        public string FileName { get; set; }

        public override string ToString()
        {
            // Only the inherited id is formatted, as in "MessageId:<guid>"; FileName never appears
            // in the text.
            return string.Format("{0}:{1}", "MessageId", MessageId);
        }
    }

    [System.Serializable]
    public class MergeWordParam : MessageParam
    {
        public string FileName { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}", "MessageId", MessageId);
        }
    }

    [System.Serializable]
    public class SplitWordParam : MessageParam
    {
        public string FileName { get; set; }
        /// <summary>
        /// Page numbers for the split; nothing in this class checks their order, duplicates or
        /// range.
        /// </summary>
        public List<int> PageNumList { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}", "MessageId", MessageId);
        }
    }

    [System.Serializable]
    public class WordPageParam : MessageParam
    {
        public string FileName { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}", "MessageId", MessageId);
        }
    }

    // encrypt pdf key
    [System.Serializable]
    public class EncryptPdfParam : MessageParam
    {
        public string FileName { get; set; }
        /// <summary>
        /// Both passwords are plain string properties, and the ToString below does not print them.
        /// </summary>
        public string OpenPwd { get; set; }
        public string ModifyPwd { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}", "MessageId", MessageId);
        }
    }

    // decrypt pdf key
    [System.Serializable]
    public class DecryptPdfParam : MessageParam
    {
        public string FileName { get; set; }
        public string OpenPwd { get; set; }
        public string ModifyPwd { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}", "MessageId", MessageId);
        }
    }

    // 增加的文本翻译接口参数 用于PreTranslateText和TranslateText
    [System.Serializable]
    public class TranslateTextsParam
    {
        /// <summary>
        /// Nullable, so a text translation request can be built with no user attached.
        /// </summary>
        public Guid? UserId { get; set; }
        public bool IsBilingual { get; set; }
        public string SrcContent { get; set; }

        public LanguageType SrcLanguageType { get; set; }
        public LanguageType TgtLanguageType { get; set; }
    }

    [System.Serializable]
    public class FileResult
    {
        public string TgtFileName { get; set; }
        /// <summary>
        /// The field: target puts NonSerialized on the auto-property's backing field, so binary
        /// serialization skips the stream. A deserialized FileResult therefore has Stream null and
        /// keeps only TgtFileName.
        /// </summary>
        [field: NonSerialized]
        public System.IO.Stream Stream { get; set; }
    }

    /// <summary>
    /// Merge File
    /// </summary>
    [System.Serializable]
    public class MergeFileParam : MessageParam
    {
        public override string ToString()
        {
            return string.Format("{0}:{1}", "MessageId", MessageId);
        }
    }
}

/*
 * Holds the parameter objects for the service's PDF conversion, PDF page, compare, memory-library
 * import and file-export calls. Each derives from MessageParam and is marked [Serializable]. They
 * hold only auto-properties with no checks, so a null file name, a null list or a page number
 * outside the document passes through unchanged, and only the receiver of the call can reject it.
 */
using System.Collections.Generic;
using Core.ClientService.DataContract;
using Core.Model.PdfConvert;

namespace Core.Model
{
    [System.Serializable]
    public class PdfConvertParam : MessageParam
    {
        public string FileName { get; set; }
        public PdfConvertType PdfConvertType { get; set; }
        public PdfConvertMode PdfConvertMode { get; set; }
        public PdfFixSettings PdfFixSettings { get; set; }
        public int BlockSize { get; set; }
        public LanguageType Language { get; set; }
    }

    [System.Serializable]
    public class ToPdfParam : MessageParam
    {
        public string FileName { get; set; }
    }

    /// <summary>
    /// Page numbers count from 1.
    /// </summary>
    [System.Serializable]
    public class ExtractPdfParam : MessageParam
    {
        public string FileName { get; set; }
        /// <summary>
        /// The list is taken as given: repeated or unordered numbers are neither removed nor sorted
        /// here.
        /// </summary>
        public List<int> PageNumList { get; set; }
    }

    [System.Serializable]
    public class PdfRotateParam : MessageParam
    {
        public string FileName { get; set; }
        public List<PdfPageRotate> RotateList { get; set; }
    }

    /// <summary>
    /// A new part starts after each listed page number, counted from 1.
    /// </summary>
    [System.Serializable]
    public class SplitPdfParam : MessageParam
    {
        public string FileName { get; set; }
        /// <summary>
        /// For example, with a 5-page file and the list [2], the parts are pages 1 to 2 and pages 3
        /// to 5.
        /// </summary>
        public List<int> PageNumList { get; set; }
    }

    [System.Serializable]
    public class CompareParam : MessageParam
    {
        public string FileName { get; set; }
        public int Sensitivity { get; set; }
        public string Type { get; set; }
    }

    [System.Serializable]
    public class ImportMemoryLibParam : MessageParam
    {
        public long MemoryLibId { get; set; }
        public string InputFileName { get; set; }
    }

    [System.Serializable]
    public class ExportFileParam : MessageParam
    {
        public long FileLibId { get; set; }
        public EBilingualType BilingualType { get; set; }
        public RunMode RunMode { get; set; }
        public TranslateMode TranslateMode { get; set; }
    }
}

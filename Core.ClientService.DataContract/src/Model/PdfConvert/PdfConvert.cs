namespace Core.Model.PdfConvert
{
    /// <summary>
    /// The file type a PDF or image is converted to.
    /// </summary>
    public enum PdfConvertType
    {
        Word,
        Excel,
        Ppt,
        Txt
    }

    public enum PdfConvertMode
    {
        Default,
        Ocr
    }

    [System.Serializable]
    public class PdfFixSettings
    {
    }

    /// <summary>
    /// Turns one page, counted from 1, by Angle degrees clockwise.
    /// </summary>
    [System.Serializable]
    public class PdfPageRotate
    {
        public int PageNum { get; set; }
        public int Angle { get; set; }
    }
}

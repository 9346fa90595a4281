/*
 * Checks an uploaded file's name against a fixed extension list for each feature: translation, PDF
 * conversion, conversion to PDF, PDF only, zip only, Word only and memory-library import. Each
 * method takes Path.GetExtension, lowercases it and returns false unless it equals one listed
 * extension. Only the name is examined, never the file content.
 */
using System.IO;

namespace Core.ClientService.DataContract
{
    public static class FileValidate
    {
        /// <summary>
        /// 自定义翻译验证文件格式为pdf,doc,ppt,excel,txt,jpg,png
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool ValidateFileForTranslate(string fileName)
        {
            // GetExtension keeps the leading dot, gives an empty string when there is no extension
            // and null for null input; ?. passes null through, and both fail every comparison, so
            // the result is false. Example: "Report.PDF" gives ".pdf" and returns true.
            var extName = Path.GetExtension(fileName)?.ToLower();
            // Translation accepts office documents, odt, txt, html and the image formats; .zip and
            // .tmx are not in this list.
            if (extName != ".pdf" &&
                extName != ".doc" && extName != ".docx" &&
                extName != ".xls" && extName != ".xlsx" &&
                extName != ".ppt" && extName != ".pptx" &&
                extName != ".odt" && extName != ".txt" &&
                extName != ".jpg" && extName != ".jpeg" && extName != ".png" &&
                extName != ".gif" && extName != ".bmp" && extName != ".tif" && extName != ".jfif" && extName != ".tiff" &&
                extName != ".jp2" && extName != ".html"
            )
                return false;
            return true;
        }

        /// <summary>
        /// pdf转换验证文件格式为pdf,jpg,png
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool ValidateFileForPdfConvert(string fileName)
        {
            var extName = Path.GetExtension(fileName)?.ToLower();
            // Only PDF and image extensions pass here; office formats such as .docx return false.
            if (extName != ".pdf" &&
                extName != ".jpg" && extName != ".jpeg" && extName != ".png" && extName != ".gif" &&
                extName != ".bmp" && extName != ".tif" && extName != ".jfif" && extName != ".tiff" &&
                extName != ".jp2"
            )
                return false;
            return true;
        }

        /// <summary>
        /// 转pdf验证文件格式为doc,ppt,excel,jpg
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool ValidateFileForToPdf(string fileName)
        {
            var extName = Path.GetExtension(fileName)?.ToLower();
            // Among images only .jpg is accepted, so ".jpeg" or ".png" return false, unlike
            // ValidateFileForPdfConvert.
            if (extName != ".doc" && extName != ".docx" &&
                extName != ".ppt" && extName != ".pptx" &&
                extName != ".xls" && extName != ".xlsx" &&
                extName != ".jpg"
            )
                return false;
            return true;
        }

        /// <summary>
        /// 验证上传的文件是否为pdf格式
        /// </summary>
        public static bool ValidateFileForPdf(string fileName)
        {
            var extName = Path.GetExtension(fileName)?.ToLower();
            if (extName != ".pdf")
                return false;
            return true;
        }

        /// <summary>
        /// 验证上传的文件是否为zip格式
        /// </summary>
        public static bool ValidateFileForZip(string fileName)
        {
            var extName = Path.GetExtension(fileName)?.ToLower();
            if (extName != ".zip")
                return false;
            return true;
        }

        /// <summary>
        /// 验证上传的文件是否为word格式
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool ValidateFileForWord(string fileName)
        {
            var extName = Path.GetExtension(fileName)?.ToLower();
            // Only the last extension counts: "a.docx.bak" yields ".bak" and fails, while "a.DOC"
            // yields ".doc" and passes.
            if (extName != ".docx" && extName != ".doc")
                return false;
            return true;
        }

        /// <summary>
        /// 验证导入记忆库时上传的文件是否为tmx,excel格式
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool ValidateFileForImportMemoryLib(string fileName)
        {
            var extName = Path.GetExtension(fileName)?.ToLower();
            // TMX files and Excel workbooks pass; for example ".csv" or ".txt" are rejected.
            if (extName != ".tmx" && extName != ".xls" && extName != ".xlsx")
                return false;
            return true;
        }
    }
}

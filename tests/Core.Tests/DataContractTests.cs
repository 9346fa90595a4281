/*
 * Checks the static file-type filters in FileValidate and the text form of PreTranslateFileParam.
 * Each theory row names a FileValidate method, and reflection binds it to a Func<string, bool>, so
 * every filter named there must be public and static and take a single string.
 */
using System;
using Core.ClientService.DataContract;
using Core.Model;
using Xunit;

namespace Core.Tests
{
    public class DataContractTests
    {
        [Theory]
        [InlineData("ValidateFileForTranslate", "a.html", "a.zip")]
        [InlineData("ValidateFileForPdfConvert", "a.jp2", "a.docx")]
        [InlineData("ValidateFileForToPdf", "a.pptx", "a.png")]
        [InlineData("ValidateFileForPdf", "a.pdf", "a.pdf.txt")]
        [InlineData("ValidateFileForZip", "a.zip", "a.rar")]
        [InlineData("ValidateFileForWord", "a.doc", "a.odt")]
        [InlineData("ValidateFileForImportMemoryLib", "a.tmx", "a.csv")]
        public void FileValidateAcceptsOnlyItsExtensionsInAnyCase(string check, string accepted, string refused)
        {
            var validate = (Func<string, bool>)Delegate.CreateDelegate(typeof(Func<string, bool>), typeof(FileValidate).GetMethod(check));
            Assert.True(validate(accepted));
            // A full Windows path with an upper-case extension must also pass, so only the
            // extension is compared and case is ignored.
            Assert.True(validate(@"C:\Dir\" + accepted.ToUpperInvariant()));
            Assert.False(validate(refused));
            Assert.False(validate("noextension"));
            Assert.False(validate(null));
        }

        [Fact]
        public void PreTranslateFileParamLogsNullPageCountsAsEmpty()
        {
            var param = new PreTranslateFileParam
            {
                MessageId = Guid.Empty,
                FileName = "a.docx",
                SrcLanguageType = LanguageType.ZH,
                TgtLanguageType = LanguageType.EN
            };
            // Enums left unset print their default names, and null PreviousPages and SplitPages
            // print as nothing after the colon.
            Assert.Equal("MessageId:00000000-0000-0000-0000-000000000000, ZH=>EN, a.docx, TgtFileTypeForPdfOrImage:Word, "
                + "BilingualType:None, RunMode:Default, IsDetectSrcLanguage:False, PreviousPages:, SplitPages:, TranslateMode:Default",
                param.ToString());
        }
    }
}

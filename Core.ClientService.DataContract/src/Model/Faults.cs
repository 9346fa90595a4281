/*
 * Declares the service's faults as empty exception types. None adds a message, field or
 * constructor, so a catcher can tell them apart only by their type. [Serializable] lets the
 * runtime serializers that honour the attribute write and read them.
 */
using System;

namespace Core.Model
{
    // The faults the service raises; the contract declares which method raises which.
    [Serializable] public class WordsIsNotEnoughException : Exception { }
    /// <summary>
    /// Each derives straight from Exception, with no shared base between them, so one handler for
    /// every service fault must catch Exception itself or list each type.
    /// </summary>
    [Serializable] public class DueDateIsExpiredException : Exception { }
    [Serializable] public class FileHasNoWordsException : Exception { }
    [Serializable] public class DocumentHandlingException : Exception { }
    [Serializable] public class SourceLanguageIsWrongException : Exception { }
    [Serializable] public class PdfIsEncryptedException : Exception { }
    [Serializable] public class DataCenterRequestException : Exception { }
    [Serializable] public class PdfOperateException : Exception { }
    [Serializable] public class EngineTypeNotSupportTranslateException : Exception { }
    [Serializable] public class PagesIsNotEnoughException : Exception { }
    [Serializable] public class NotEditablePdfException : Exception { }
    [Serializable] public class NotSupportOcrException : Exception { }
    [Serializable] public class UserNameIsNullException : Exception { }
    [Serializable] public class PasswordIsNullException : Exception { }
    [Serializable] public class UserNameDoNotExistException : Exception { }
    [Serializable] public class UserNameOrPasswordIsWrongException : Exception { }
    [Serializable] public class UserNameLockedException : Exception { }
    [Serializable] public class WrongDomainTypeException : Exception { }
    [Serializable] public class DongleValidateAndMachineCodeOverLimitException : Exception { }
    [Serializable] public class MachineCodeOverLimitException : Exception { }
    [Serializable] public class WrongAppTypeException : Exception { }
    [Serializable] public class SessionDoNotExistException : Exception { }
    [Serializable] public class UserNotLoginedException : Exception { }
    [Serializable] public class UserLoginedOnOtherPlaceException : Exception { }
    [Serializable] public class PasswordMustHasOneCharException : Exception { }
    [Serializable] public class PasswordLengthException : Exception { }
    [Serializable] public class PasswordIsWrongException : Exception { }
    [Serializable] public class FileTypeIsNotSupportedException : Exception { }
    [Serializable] public class PdfInvalidException : Exception { }
    [Serializable] public class DongleValidateException : Exception { }
    [Serializable] public class MemoryLibAlreadyExistException : Exception { }
    [Serializable] public class MemoryItemAlreadyExistException : Exception { }
    [Serializable] public class CorpusAnalyzeException : Exception { }
}

/*
 * Declares the contract that NetRpc uses to expose the client-facing service. It covers login,
 * file translation, PDF and Word processing, memory and file library upkeep, corpus analysis and
 * text translation. The interface-level attributes set the "Client" route and define a "Session"
 * API key. They also give each known exception type a fixed pair of numbers. Each method's
 * FaultException attributes list the exceptions it may raise. Long-running file operations share
 * one shape: a parameter object, often an upload Stream, an Action<StepInfo> callback for progress
 * steps, and a CancellationToken. Most methods after login declare UserNotLoginedException and
 * UserLoginedOnOtherPlaceException, so callers must handle a missing or displaced login.
 */
using Core.ClientService.Model;
using Core.Model;
using NetRpc;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Core.ClientService.DataContract
{
    // The "Session" key defined here is named "sid", and methods opt into it with
    // SecurityApiKey("Session"); only PreTranslateFileAsync, TranslateFileAsync and MergeFileAsync
    // do so below. The FaultExceptionDefine table pairs 30 exception types with 202 and a distinct
    // second number from 1 to 30. A new exception type needs the next free number, 31 upward,
    // because a repeated number would make two types share one code. TaskCanceledException,
    // MemoryLibAlreadyExistException, MemoryItemAlreadyExistException and CorpusAnalyzeException
    // appear on methods below but have no entry in this table.
    [HttpRoute("Client", true)]
    [SecurityApiKeyDefine("Session", "sid", "")]
    [FaultExceptionDefine(typeof(WordsIsNotEnoughException), 202, 1)]
    [FaultExceptionDefine(typeof(DueDateIsExpiredException), 202, 2)]
    [FaultExceptionDefine(typeof(FileHasNoWordsException), 202, 3)]
    [FaultExceptionDefine(typeof(DocumentHandlingException), 202, 4)]
    [FaultExceptionDefine(typeof(SourceLanguageIsWrongException), 202, 5)]
    [FaultExceptionDefine(typeof(PdfIsEncryptedException), 202, 6)]
    [FaultExceptionDefine(typeof(DataCenterRequestException), 202, 7)]
    [FaultExceptionDefine(typeof(PdfOperateException), 202, 8)]
    [FaultExceptionDefine(typeof(EngineTypeNotSupportTranslateException), 202, 9)]
    [FaultExceptionDefine(typeof(PagesIsNotEnoughException), 202, 10)]
    [FaultExceptionDefine(typeof(NotEditablePdfException), 202, 11)]
    [FaultExceptionDefine(typeof(NotSupportOcrException), 202, 12)]
    [FaultExceptionDefine(typeof(UserNameIsNullException), 202, 13)]
    [FaultExceptionDefine(typeof(PasswordIsNullException), 202, 14)]
    [FaultExceptionDefine(typeof(UserNameDoNotExistException), 202, 15)]
    [FaultExceptionDefine(typeof(UserNameOrPasswordIsWrongException), 202, 16)]
    [FaultExceptionDefine(typeof(UserNameLockedException), 202, 17)]
    [FaultExceptionDefine(typeof(WrongDomainTypeException), 202, 18)]
    [FaultExceptionDefine(typeof(DongleValidateAndMachineCodeOverLimitException), 202, 19)]
    [FaultExceptionDefine(typeof(MachineCodeOverLimitException), 202, 20)]
    [FaultExceptionDefine(typeof(WrongAppTypeException), 202, 21)]
    [FaultExceptionDefine(typeof(SessionDoNotExistException), 202, 22)]
    [FaultExceptionDefine(typeof(UserNotLoginedException), 202, 23)]
    [FaultExceptionDefine(typeof(UserLoginedOnOtherPlaceException), 202, 24)]
    [FaultExceptionDefine(typeof(PasswordMustHasOneCharException), 202, 25)]
    [FaultExceptionDefine(typeof(PasswordLengthException), 202, 26)]
    [FaultExceptionDefine(typeof(PasswordIsWrongException), 202, 27)]
    [FaultExceptionDefine(typeof(FileTypeIsNotSupportedException), 202, 28)]
    [FaultExceptionDefine(typeof(PdfInvalidException), 202, 29)]
    [FaultExceptionDefine(typeof(DongleValidateException), 202, 30)]
    public interface IClientService
    {
        #region Login

        // GrpcIgnore and RabbitMQIgnore keep this method off those two transports, so only the
        // remaining channels expose it. It takes the same credentials, app, domain type and
        // language as LoginAsync but no dongle bytes or MachineCode. For the same reason its
        // declared exceptions omit the dongle, machine-code and session cases.
        [GrpcIgnore]
        [RabbitMQIgnore]
        [FaultException(typeof(WordsIsNotEnoughException))]
        [FaultException(typeof(PasswordIsNullException))]
        [FaultException(typeof(UserNameDoNotExistException))]
        [FaultException(typeof(UserNameOrPasswordIsWrongException))]
        [FaultException(typeof(UserNameLockedException))]
        [FaultException(typeof(WrongDomainTypeException))]
        [FaultException(typeof(WrongAppTypeException))]
        Task<ClientLoginResult> LoginTestAsync(string userName, string password, LoginApp app, DomainType domainType, string twoLetterISOLanguageName);

        // The full login. Beyond name and password it takes the encrypted dongle bytes and a
        // MachineCode, and that is why it adds DongleValidateException,
        // MachineCodeOverLimitException and their combined form to the list. It carries no
        // SecurityApiKey, since it is where a ClientLoginResult is first obtained. The two-letter
        // ISO language name has the same form that SetLanguageAsync accepts later.
        [FaultException(typeof(WordsIsNotEnoughException))]
        [FaultException(typeof(PasswordIsNullException))]
        [FaultException(typeof(UserNameDoNotExistException))]
        [FaultException(typeof(UserNameOrPasswordIsWrongException))]
        [FaultException(typeof(UserNameLockedException))]
        [FaultException(typeof(WrongDomainTypeException))]
        [FaultException(typeof(DongleValidateAndMachineCodeOverLimitException))]
        [FaultException(typeof(DongleValidateException))]
        [FaultException(typeof(MachineCodeOverLimitException))]
        [FaultException(typeof(WrongAppTypeException))]
        [FaultException(typeof(SessionDoNotExistException))]
        Task<ClientLoginResult> LoginAsync(string userName, string password, LoginApp app, DomainType domainType, byte[] dongleEncrypted, MachineCode machineCode, string twoLetterISOLanguageName);

        // Needs only a user name, with no password or session, and declares just
        // UserNameDoNotExistException. It returns a Task despite lacking the Async suffix used by
        // most other members.
        [FaultException(typeof(UserNameDoNotExistException))]
        Task<UserTypeResult> GetUserType(string userName);

        #endregion

        #region TranslateFile

        // Receives the file as an upload Stream alongside PreTranslateFileParam and reports
        // progress through cb. It is one of three members marked with the "Session" key.
        // FileTypeIsNotSupportedException is the only content check it declares; the word,
        // language and PDF checks appear on TranslateFileAsync instead.
        [FaultException(typeof(FileTypeIsNotSupportedException))]
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(DataCenterRequestException))]
        [SecurityApiKey("Session")]
        Task<PreTranslateFileResult> PreTranslateFileAsync(PreTranslateFileParam param, Stream stream, Action<StepInfo> cb, CancellationToken token);

        // Takes no Stream, so everything beyond the session arrives in TranslateFileParam. It
        // declares the widest set among the translation methods: word balance, due date, OCR,
        // source language, PDF encryption and engine support. TaskCanceledException is listed as
        // well, so a cancellation through token can surface as a declared exception.
        [FaultException(typeof(WordsIsNotEnoughException))]
        [FaultException(typeof(DueDateIsExpiredException))]
        [FaultException(typeof(NotSupportOcrException))]
        [FaultException(typeof(TaskCanceledException))]
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(SourceLanguageIsWrongException))]
        [FaultException(typeof(DocumentHandlingException))]
        [FaultException(typeof(FileHasNoWordsException))]
        [FaultException(typeof(PdfIsEncryptedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(DataCenterRequestException))]
        [FaultException(typeof(PdfOperateException))]
        [FaultException(typeof(EngineTypeNotSupportTranslateException))]
        [SecurityApiKey("Session")]
        Task<FileResult> TranslateFileAsync(TranslateFileParam param, Action<StepInfo> cb, CancellationToken token);

        // Like TranslateFileAsync, it has no upload Stream and carries the "Session" key. Its
        // declared exceptions cover only the login and data-center cases, with no document or
        // word-balance checks.
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(DataCenterRequestException))]
        [SecurityApiKey("Session")]
        Task<FileResult> MergeFileAsync(MergeFileParam param, Action<StepInfo> cb, CancellationToken token);

        // Uploads a Stream into a memory library described by ImportMemoryLibParam and returns no
        // value, so success is signalled only by the task completing. Unlike the three
        // translate-side members above it has no SecurityApiKey attribute.
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task ImportMemoryLibAsync(ImportMemoryLibParam param, Stream stream, Action<StepInfo> cb, CancellationToken token);

        // Works from ExportFileParam instead of an upload and returns a FileResult through the
        // same progress and cancellation pattern. Its declared exceptions add
        // DocumentHandlingException to the login and data-center cases.
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(DocumentHandlingException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task<FileResult> TranslateFileByFileLibIdAsync(ExportFileParam param, Action<StepInfo> cb, CancellationToken token);

        #endregion

        #region Process PdfFile

        /// <summary>
        /// Convert Pdf
        /// </summary>
        [FaultException(typeof(FileTypeIsNotSupportedException))]
        [FaultException(typeof(NotSupportOcrException))]
        [FaultException(typeof(NotEditablePdfException))]
        [FaultException(typeof(DocumentHandlingException))]
        [FaultException(typeof(DueDateIsExpiredException))]
        [FaultException(typeof(PagesIsNotEnoughException))]
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(PdfInvalidException))]
        [FaultException(typeof(PdfOperateException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task<FileResult> PdfConvertAsync(PdfConvertParam param, Stream stream, Action<StepInfo> cb, CancellationToken token);

        // Every method in this region, from PdfConvertAsync through CompareAsync, takes a
        // parameter object, an upload Stream, a StepInfo callback and a token. Each declares the
        // same eleven exceptions, and SplitWordAsync adds TaskCanceledException. All return
        // FileResult except GetWordPageCountAsync, which returns the page count as an int. None of
        // them carries the "Session" key attribute.
        [FaultException(typeof(FileTypeIsNotSupportedException))]
        [FaultException(typeof(NotSupportOcrException))]
        [FaultException(typeof(NotEditablePdfException))]
        [FaultException(typeof(DocumentHandlingException))]
        [FaultException(typeof(DueDateIsExpiredException))]
        [FaultException(typeof(PagesIsNotEnoughException))]
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(PdfInvalidException))]
        [FaultException(typeof(PdfOperateException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task<FileResult> ToPdfAsync(ToPdfParam param, Stream stream, Action<StepInfo> cb, CancellationToken token);

        // Shares ToPdfParam with ToPdfAsync, so a change to that parameter type affects both
        // methods at once.
        [FaultException(typeof(FileTypeIsNotSupportedException))]
        [FaultException(typeof(NotSupportOcrException))]
        [FaultException(typeof(NotEditablePdfException))]
        [FaultException(typeof(DocumentHandlingException))]
        [FaultException(typeof(DueDateIsExpiredException))]
        [FaultException(typeof(PagesIsNotEnoughException))]
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(PdfInvalidException))]
        [FaultException(typeof(PdfOperateException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task<FileResult> PdfToImagePdfAsync(ToPdfParam param, Stream stream, Action<StepInfo> cb, CancellationToken token);

        /// <summary>
        /// Extract Pdf Pages
        /// </summary>
        [FaultException(typeof(FileTypeIsNotSupportedException))]
        [FaultException(typeof(NotSupportOcrException))]
        [FaultException(typeof(NotEditablePdfException))]
        [FaultException(typeof(DocumentHandlingException))]
        [FaultException(typeof(DueDateIsExpiredException))]
        [FaultException(typeof(PagesIsNotEnoughException))]
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(PdfInvalidException))]
        [FaultException(typeof(PdfOperateException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task<FileResult> ExtractPdfPagesAsync(ExtractPdfParam param, Stream stream, Action<StepInfo> cb, CancellationToken token);

        /// <summary>
        /// Pdf Rotate
        /// </summary>
        [FaultException(typeof(FileTypeIsNotSupportedException))]
        [FaultException(typeof(NotSupportOcrException))]
        [FaultException(typeof(NotEditablePdfException))]
        [FaultException(typeof(DocumentHandlingException))]
        [FaultException(typeof(DueDateIsExpiredException))]
        [FaultException(typeof(PagesIsNotEnoughException))]
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(PdfInvalidException))]
        [FaultException(typeof(PdfOperateException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task<FileResult> PdfRotateAsync(PdfRotateParam param, Stream stream, Action<StepInfo> cb, CancellationToken token);

        /// <summary>
        /// Split Pdf File
        /// </summary>
        [FaultException(typeof(FileTypeIsNotSupportedException))]
        [FaultException(typeof(NotSupportOcrException))]
        [FaultException(typeof(NotEditablePdfException))]
        [FaultException(typeof(DocumentHandlingException))]
        [FaultException(typeof(DueDateIsExpiredException))]
        [FaultException(typeof(PagesIsNotEnoughException))]
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(PdfInvalidException))]
        [FaultException(typeof(PdfOperateException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task<FileResult> SplitPdfAsync(SplitPdfParam param, Stream stream, Action<StepInfo> cb, CancellationToken token);

        /// <summary>
        /// Merge Pdf Files
        /// </summary>
        [FaultException(typeof(FileTypeIsNotSupportedException))]
        [FaultException(typeof(NotSupportOcrException))]
        [FaultException(typeof(NotEditablePdfException))]
        [FaultException(typeof(DocumentHandlingException))]
        [FaultException(typeof(DueDateIsExpiredException))]
        [FaultException(typeof(PagesIsNotEnoughException))]
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(PdfInvalidException))]
        [FaultException(typeof(PdfOperateException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task<FileResult> MergePdfAsync(MergePdfParam param, Stream stream, Action<StepInfo> cb, CancellationToken token);

        /// <summary>
        /// Merge Word Files
        /// </summary>
        [FaultException(typeof(FileTypeIsNotSupportedException))]
        [FaultException(typeof(NotSupportOcrException))]
        [FaultException(typeof(NotEditablePdfException))]
        [FaultException(typeof(DocumentHandlingException))]
        [FaultException(typeof(DueDateIsExpiredException))]
        [FaultException(typeof(PagesIsNotEnoughException))]
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(PdfInvalidException))]
        [FaultException(typeof(PdfOperateException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task<FileResult> MergeWordAsync(MergeWordParam param, Stream stream, Action<StepInfo> cb, CancellationToken token);

        /// <summary>
        /// Split Word File
        /// </summary>
        [FaultException(typeof(TaskCanceledException))]
        [FaultException(typeof(FileTypeIsNotSupportedException))]
        [FaultException(typeof(NotSupportOcrException))]
        [FaultException(typeof(NotEditablePdfException))]
        [FaultException(typeof(DocumentHandlingException))]
        [FaultException(typeof(DueDateIsExpiredException))]
        [FaultException(typeof(PagesIsNotEnoughException))]
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(PdfInvalidException))]
        [FaultException(typeof(PdfOperateException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task<FileResult> SplitWordAsync(SplitWordParam param, Stream stream, Action<StepInfo> cb, CancellationToken token);

        /// <summary>
        /// Get Word Page Count
        /// </summary>
        [FaultException(typeof(FileTypeIsNotSupportedException))]
        [FaultException(typeof(NotSupportOcrException))]
        [FaultException(typeof(NotEditablePdfException))]
        [FaultException(typeof(DocumentHandlingException))]
        [FaultException(typeof(DueDateIsExpiredException))]
        [FaultException(typeof(PagesIsNotEnoughException))]
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(PdfInvalidException))]
        [FaultException(typeof(PdfOperateException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task<int> GetWordPageCountAsync(WordPageParam param, Stream stream, Action<StepInfo> cb, CancellationToken token);

        /// <summary>
        /// Add Password
        /// </summary>
        [FaultException(typeof(FileTypeIsNotSupportedException))]
        [FaultException(typeof(NotSupportOcrException))]
        [FaultException(typeof(NotEditablePdfException))]
        [FaultException(typeof(DocumentHandlingException))]
        [FaultException(typeof(DueDateIsExpiredException))]
        [FaultException(typeof(PagesIsNotEnoughException))]
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(PdfInvalidException))]
        [FaultException(typeof(PdfOperateException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task<FileResult> EncryptPdfAsync(EncryptPdfParam param, Stream stream, Action<StepInfo> cb, CancellationToken token);

        /// <summary>
        /// Delete Password
        /// </summary>
        [FaultException(typeof(FileTypeIsNotSupportedException))]
        [FaultException(typeof(NotSupportOcrException))]
        [FaultException(typeof(NotEditablePdfException))]
        [FaultException(typeof(DocumentHandlingException))]
        [FaultException(typeof(DueDateIsExpiredException))]
        [FaultException(typeof(PagesIsNotEnoughException))]
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(PdfInvalidException))]
        [FaultException(typeof(PdfOperateException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task<FileResult> DecryptPdfAsync(DecryptPdfParam param, Stream stream, Action<StepInfo> cb, CancellationToken token);

        /// <summary>
        /// compare
        /// </summary>
        [FaultException(typeof(FileTypeIsNotSupportedException))]
        [FaultException(typeof(NotSupportOcrException))]
        [FaultException(typeof(NotEditablePdfException))]
        [FaultException(typeof(DocumentHandlingException))]
        [FaultException(typeof(DueDateIsExpiredException))]
        [FaultException(typeof(PagesIsNotEnoughException))]
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(PdfInvalidException))]
        [FaultException(typeof(PdfOperateException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task<FileResult> CompareAsync(CompareParam param, Stream stream, Action<StepInfo> cb, CancellationToken token);


        #endregion


        // Accepts the same two-letter ISO language name form that both login methods take. It can
        // fail with SessionDoNotExistException as well as the two login exceptions.
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(SessionDoNotExistException))]
        Task SetLanguageAsync(string twoLetterISOLanguageName);

        // TracerIgnore excludes this call from tracing, since it has no parameters and no declared
        // exceptions. It returns only a Task.
        [TracerIgnore]
        Task HeartbeatAsync();

        // The declared exceptions cover the separate password checks: null, length, the
        // one-character rule and a wrong old password, on top of the login and session cases. Only
        // the old and new password strings are passed.
        [FaultException(typeof(UserNameDoNotExistException))]
        [FaultException(typeof(PasswordIsNullException))]
        [FaultException(typeof(PasswordLengthException))]
        [FaultException(typeof(PasswordMustHasOneCharException))]
        [FaultException(typeof(PasswordIsWrongException))]
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(SessionDoNotExistException))]
        Task ChangePasswordAsync(string oldPassword, string newPassword);

        // domainId is an int here, while memory and file library ids elsewhere in this contract
        // are long. MemoryLibAlreadyExistException is declared for a library that already exists.
        [FaultException(typeof(MemoryLibAlreadyExistException))]
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(SessionDoNotExistException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task AddMemoryLibAsync(int domainId);

        // Returns the whole list of Domain objects with no paging or filter arguments.
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(SessionDoNotExistException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task<List<Domain>> GetDomainsAsync();

        // Returns every MemoryLib as a plain list, unlike GetMemoryItemsAsync, which pages its
        // results.
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(SessionDoNotExistException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task<List<MemoryLib>> GetMemoryLibsAsync();

        // memoryLibId and the two paging integers are plain values, while both language types,
        // both dates and the sort flag are nullable, so callers may pass null for any of them. The
        // result is a PageResult of MemoryItem shaped by pageIndex and pageSize.
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(SessionDoNotExistException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task<PageResult<MemoryItem>> GetMemoryItemsAsync(long memoryLibId, string searchText, LanguageType? srcLanguageType, LanguageType? tgtLanguageType, DateTimeOffset? dateFrom,
            DateTimeOffset? dateTo, int pageIndex, int pageSize, bool? isCreateTimeAsc);

        // Addresses a single item by its own long id and replaces both source and target text. It
        // takes no language types, unlike AddOrUpdateMemoryItemAsync.
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(SessionDoNotExistException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task UpdateMemoryItemAsync(long memoryItemId, string srcContent, string tgtContent);

        // Keyed by library id plus a source and target LanguageType pair, and declares
        // MemoryItemAlreadyExistException for the duplicate case. The batch variant
        // AddOrUpdateMemoryItemsAsync does not declare it.
        [FaultException(typeof(MemoryItemAlreadyExistException))]
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(SessionDoNotExistException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task AddOrUpdateMemoryItemAsync(long memoryLibId, LanguageType srcLanguageType, LanguageType tgtLanguageType, string srcContent, string tgtContent);

        // Removes one library by id, while DeleteMemoryItemsAsync takes a list of item ids.
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(SessionDoNotExistException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task DeleteMemoryLibAsync(long memoryLibId);

        // Takes a List of item ids so several memory items go in one call.
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(SessionDoNotExistException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task DeleteMemoryItemsAsync(List<long> memoryItemIds);

        // The return type names Core.ClientService.Model.File in full because System.IO is also
        // imported, and a bare File would be ambiguous between the two namespaces. Each of the
        // five nullable bool arguments sets one sort column.
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(SessionDoNotExistException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task<PageResult<Core.ClientService.Model.File>> GetFileLibsAsync(string searchText, FileType? fileType, int pageIndex, int pageSize, bool? isFileNameAsc,
            bool? isSrcLanguageAsc, bool? isCreateTimeAsc, bool? isMemoryCountAsc);

        // Returns all items of one file library as a List, with no paging, unlike
        // GetFileLibsAsync.
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(SessionDoNotExistException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task<List<FileItem>> GetFileItemsAsync(long fileLibId);

        // Batch form of adding memory items: it takes an int domainId and a long fileLibId plus a
        // list of MemoryItemForAdd. It declares no already-exists exception.
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(SessionDoNotExistException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task AddOrUpdateMemoryItemsAsync(int domainId, long fileLibId, List<MemoryItemForAdd> items);

        // Deletes several file libraries in one call by their long ids.
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(SessionDoNotExistException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task DeleteFileLibsAsync(List<long> fileLibIds);

        // Applies a list of UpdateFileItem changes in one call. The items themselves carry
        // whatever identifies each target.
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(SessionDoNotExistException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task UpdateFileItemsAsync(List<UpdateFileItem> items);

        // Has no parameters and no declared exceptions, so the contract lists nothing for it to
        // report.
        Task LogoutAsync();

        // Returns a UserWord value and declares only the login and session exceptions.
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(SessionDoNotExistException))]
        Task<UserWord> GetRemainWordsAsync();

        // Takes only a Stream, with no progress callback or token, so the caller cannot cancel it
        // through this signature. CorpusAnalyzeException and DocumentHandlingException are
        // declared for content problems.
        [FaultException(typeof(CorpusAnalyzeException))]
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(DocumentHandlingException))]
        Task<CorpusResult> CorpusAnalyzeAsync(Stream stream);

        // Same shape and declared exceptions as CorpusAnalyzeAsync, but returns a
        // CorpusPairResult.
        [FaultException(typeof(CorpusAnalyzeException))]
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(DocumentHandlingException))]
        Task<CorpusPairResult> CorpusPairAnalyzeAsync(Stream stream);

        // Sends the pairs in an ImportCorpusPairs object instead of a Stream. It declares only the
        // login and data-center exceptions.
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task AddCorpusPairsAsync(ImportCorpusPairs param);

        // Returns the translation as a single string. It declares the word-balance, due-date and
        // source-language checks that file translation also uses.
        [FaultException(typeof(WordsIsNotEnoughException))]
        [FaultException(typeof(DueDateIsExpiredException))]
        [FaultException(typeof(UserNotLoginedException))]
        [FaultException(typeof(SourceLanguageIsWrongException))]
        [FaultException(typeof(UserLoginedOnOtherPlaceException))]
        [FaultException(typeof(DataCenterRequestException))]
        Task<string> TranslateTextsAsync(TranslateTextsParam data);

        // Takes the same TranslateTextsParam as TranslateTextsAsync but declares only
        // DataCenterRequestException. It lists none of the login, word or date exceptions.
        [FaultException(typeof(DataCenterRequestException))]
        Task<string> TranslateTextsNoLoginAsync(TranslateTextsParam data);

        // Takes a file library id and an email string. It has no Async suffix and no declared
        // exceptions.
        Task ShareTranslateFile(long fileLibId, string email);

        // Sends the content as a Stream together with an email, a file name and a nullable source
        // and target LanguageType. It declares no exceptions.
        Task ShareTranslateTexts(Stream stream, string email, string fileName, LanguageType? srcLang, LanguageType? tgtLang);
    }
}

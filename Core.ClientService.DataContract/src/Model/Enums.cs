using System;

namespace Core.Model
{
    /// <summary>
    /// The client application that logs in.
    /// </summary>
    public enum LoginApp
    {
        CTC,
        EsonConverter,
        SandGlass
    }

    public enum DomainType
    {
        Default
    }

    /// <summary>
    /// The kind of organisation a login belongs to; None for a login outside any enterprise.
    /// </summary>
    public enum OrgType
    {
        None,
        Enterprise
    }

    /// <summary>
    /// What a successful login tells the user, such as having joined or left an enterprise.
    /// </summary>
    public enum LoginOkType
    {
        Ok,
        JoinedEnterprise,
        LeftEnterprise
    }

    public enum LanguageType
    {
        ZH,
        EN,
        JA,
        KO,
        FR,
        DE,
        RU,
        ES
    }

    /// <summary>
    /// The licence factors a user must present at login: a dongle, a machine code, or both.
    /// </summary>
    [Flags]
    public enum UserEncryptionType
    {
        None = 0,
        DongleStudio3 = 1,
        UseKeyInfoSecure = 2
    }

    /// <summary>
    /// The file type a translated PDF or image comes back as.
    /// </summary>
    public enum TgtFileTypeForPdfOrImage
    {
        Word,
        Pdf
    }

    public enum EBilingualType
    {
        None,
        Bilingual
    }

    public enum RunMode
    {
        Default
    }

    public enum TranslateMode
    {
        Default
    }

    public enum FileType
    {
        Word,
        Excel,
        Ppt,
        Pdf,
        Txt,
        Image,
        Other
    }
}

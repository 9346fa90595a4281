/*
 * Contract for an object holding a language source URI and its base path.
 */
using System;

namespace Client.Base.ILang {

    public interface ILangUnit {
        Uri Source { get; set; }
        string UILangApplicationPath { get; set; }
    }
}

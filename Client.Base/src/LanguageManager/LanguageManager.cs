/*
 * Switches the language by pointing a shared holder at a new XAML dictionary.
 */
using Client.Base.ILang;
using Microsoft.VisualBasic;
using System;
using System.Linq;
using System.Windows;

namespace Client.Base.LanguageManager
{
    public class LanguageManager : DependencyObject
    {
        private static LanguageManager _LanguageManager;
        public static ILangUnit Lang { get; set; }

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public static LanguageManager LanguageM
        {
            get
            {
                if (_LanguageManager == null)
                {
                    _LanguageManager = new LanguageManager();
                }
                return _LanguageManager;
            }
        }

        /// <summary>
        /// Builds the source as UILangApplicationPath + uri + ".xaml", so base path "/Lang/" with
        /// uri "en" gives "/Lang/en.xaml". Without a LangUnit it relies on Lang set by an earlier
        /// call.
        /// </summary>
        public static void SetLanguage(string uri, ILangUnit LangUnit = null)
        {
            if (LangUnit != null)
            {
                // Single needs exactly one merged dictionary whose source contains "language.xaml"
                // in any letter case, and throws otherwise.
                var _currentUILanguage = Application.Current.Resources.MergedDictionaries.Single(X => X.Source.OriginalString.ToLower().Contains("Language.xaml".ToLower()))["LanguageManager"] as LanguageManager;
                var LanguageManager = LanguageM;
                Lang = LangUnit;
            }
            Lang.Source = new Uri(Lang.UILangApplicationPath + uri + @".xaml", UriKind.RelativeOrAbsolute);
        }

        /// <summary>
        /// Exposes the static Lang; assigned values are ignored.
        /// </summary>
        public ILangUnit Language
        {
            get
            {
                return Lang;
            }
            set
            {
            }
        }
    }
}

/*
 * Stores translated strings as one list per language and returns the list that matches a language
 * code, given either as text or as a LANGUAGE value. Both lookups return the stored list itself,
 * so edits to the result change this object. An unmatched code gets a fresh empty list that is not
 * kept.
 */
using System.Collections.Generic;

namespace Consts

{
    public class TextData
    {
        /// <summary>
        /// Every list starts empty, so a language that is never filled yields an empty list rather
        /// than null.
        /// </summary>
        public List<string> ko = new List<string>();
        public List<string> en = new List<string>();
        public List<string> ja = new List<string>();
        public List<string> zh_CN = new List<string>();
        public List<string> zh_TW = new List<string>();
        public List<string> de = new List<string>();
        public List<string> it = new List<string>();
        public List<string> es = new List<string>();
        public List<string> fr = new List<string>();
        public List<string> id = new List<string>();
        public List<string> pt = new List<string>();
        public List<string> vi = new List<string>();
        public List<string> tr = new List<string>();
        public List<string> th = new List<string>();
        public List<string> ru = new List<string>();
        public List<string> hi = new List<string>();
        public TextData()
        {

        }

        /// <summary>
        /// Each test uses CompareTo == 0 as an exact match; the codes are distinct, so at most one
        /// branch assigns even though none uses else. A null language throws NullReferenceException
        /// at the first CompareTo.
        /// </summary>
        public List<string> GetLanguage(string language)
        {
            // This is the fallback for unknown codes; for example, "EN" in capitals matches
            // nothing.
            List<string> GSE_TextData_SubClass = new List<string>();
            if (language.CompareTo("ko") == 0)
            {
                GSE_TextData_SubClass = ko;
            }
            if (language.CompareTo("en") == 0)
            {
                GSE_TextData_SubClass = en;
            }
            if (language.CompareTo("ja") == 0)
            {
                GSE_TextData_SubClass = ja;
            }
            if (language.CompareTo("zh_CN") == 0)
            {
                GSE_TextData_SubClass = zh_CN;
            }
            if (language.CompareTo("zh_TW") == 0)
            {
                GSE_TextData_SubClass = zh_TW;
            }
            if (language.CompareTo("de") == 0)
            {
                GSE_TextData_SubClass = de;
            }
            if (language.CompareTo("it") == 0)
            {
                GSE_TextData_SubClass = it;
            }
            if (language.CompareTo("es") == 0)
            {
                GSE_TextData_SubClass = es;
            }
            if (language.CompareTo("fr") == 0)
            {
                GSE_TextData_SubClass = fr;
            }
            // The text code "in" selects the id list; passing "id" matches no branch and returns
            // the empty fallback.
            if (language.CompareTo("in") == 0)
            {
                GSE_TextData_SubClass = id;
            }
            if (language.CompareTo("pt") == 0)
            {
                GSE_TextData_SubClass = pt;
            }
            if (language.CompareTo("vi") == 0)
            {
                GSE_TextData_SubClass = vi;
            }
            if (language.CompareTo("tr") == 0)
            {
                GSE_TextData_SubClass = tr;
            }
            if (language.CompareTo("th") == 0)
            {
                GSE_TextData_SubClass = th;
            }
            if (language.CompareTo("ru") == 0)
            {
                GSE_TextData_SubClass = ru;
            }
            if (language.CompareTo("hi") == 0)
            {
                GSE_TextData_SubClass = hi;
            }
            return GSE_TextData_SubClass;
        }

        /// <summary>
        /// Mirrors the text overload for enum values; an enum value with no branch returns the
        /// empty fallback.
        /// </summary>
        public List<string> GetLanguage(LANGUAGE languageCode)
        {
            List<string> GSE_TextData_SubClass = new List<string>();
            // Enum values compare with ==, so unlike the text overload there is no null or
            // letter-case concern.
            if (languageCode == LANGUAGE.KO)
            {
                GSE_TextData_SubClass = ko;
            }
            if (languageCode == LANGUAGE.EN)
            {
                GSE_TextData_SubClass = en;
            }
            if (languageCode == LANGUAGE.JA)
            {
                GSE_TextData_SubClass = ja;
            }
            // LANGUAGE.ZH_CH selects the zh_CN list.
            if (languageCode == LANGUAGE.ZH_CH)
            {
                GSE_TextData_SubClass = zh_CN;
            }
            if (languageCode == LANGUAGE.ZH_TW)
            {
                GSE_TextData_SubClass = zh_TW;
            }
            if (languageCode == LANGUAGE.DE)
            {
                GSE_TextData_SubClass = de;
            }
            if (languageCode == LANGUAGE.IT)
            {
                GSE_TextData_SubClass = it;
            }
            if (languageCode == LANGUAGE.ES)
            {
                GSE_TextData_SubClass = es;
            }
            if (languageCode == LANGUAGE.FR)
            {
                GSE_TextData_SubClass = fr;
            }
            // LANGUAGE.IN selects the id list, matching the "in" text code above.
            if (languageCode == LANGUAGE.IN)
            {
                GSE_TextData_SubClass = id;
            }
            if (languageCode == LANGUAGE.PT)
            {
                GSE_TextData_SubClass = pt;
            }
            if (languageCode == LANGUAGE.VI)
            {
                GSE_TextData_SubClass = vi;
            }
            if (languageCode == LANGUAGE.TR)
            {
                GSE_TextData_SubClass = tr;
            }
            if (languageCode == LANGUAGE.TH)
            {
                GSE_TextData_SubClass = th;
            }
            if (languageCode == LANGUAGE.RU)
            {
                GSE_TextData_SubClass = ru;
            }
            if (languageCode == LANGUAGE.HI)
            {
                GSE_TextData_SubClass = hi;
            }
            return GSE_TextData_SubClass;
        }
    }
}

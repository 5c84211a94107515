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
            List<string> textList = new List<string>();
            if (language.CompareTo("ko") == 0)
            {
                textList = ko;
            }
            if (language.CompareTo("en") == 0)
            {
                textList = en;
            }
            if (language.CompareTo("ja") == 0)
            {
                textList = ja;
            }
            if (language.CompareTo("zh_CN") == 0)
            {
                textList = zh_CN;
            }
            if (language.CompareTo("zh_TW") == 0)
            {
                textList = zh_TW;
            }
            if (language.CompareTo("de") == 0)
            {
                textList = de;
            }
            if (language.CompareTo("it") == 0)
            {
                textList = it;
            }
            if (language.CompareTo("es") == 0)
            {
                textList = es;
            }
            if (language.CompareTo("fr") == 0)
            {
                textList = fr;
            }
            // The text code "in" selects the id list; passing "id" matches no branch and returns
            // the empty fallback.
            if (language.CompareTo("in") == 0)
            {
                textList = id;
            }
            if (language.CompareTo("pt") == 0)
            {
                textList = pt;
            }
            if (language.CompareTo("vi") == 0)
            {
                textList = vi;
            }
            if (language.CompareTo("tr") == 0)
            {
                textList = tr;
            }
            if (language.CompareTo("th") == 0)
            {
                textList = th;
            }
            if (language.CompareTo("ru") == 0)
            {
                textList = ru;
            }
            if (language.CompareTo("hi") == 0)
            {
                textList = hi;
            }
            return textList;
        }

        /// <summary>
        /// Mirrors the text overload for enum values; an enum value with no branch returns the
        /// empty fallback.
        /// </summary>
        public List<string> GetLanguage(LANGUAGE languageCode)
        {
            List<string> textList = new List<string>();
            // Enum values compare with ==, so unlike the text overload there is no null or
            // letter-case concern.
            if (languageCode == LANGUAGE.KO)
            {
                textList = ko;
            }
            if (languageCode == LANGUAGE.EN)
            {
                textList = en;
            }
            if (languageCode == LANGUAGE.JA)
            {
                textList = ja;
            }
            // LANGUAGE.ZH_CH selects the zh_CN list.
            if (languageCode == LANGUAGE.ZH_CH)
            {
                textList = zh_CN;
            }
            if (languageCode == LANGUAGE.ZH_TW)
            {
                textList = zh_TW;
            }
            if (languageCode == LANGUAGE.DE)
            {
                textList = de;
            }
            if (languageCode == LANGUAGE.IT)
            {
                textList = it;
            }
            if (languageCode == LANGUAGE.ES)
            {
                textList = es;
            }
            if (languageCode == LANGUAGE.FR)
            {
                textList = fr;
            }
            // LANGUAGE.IN selects the id list, matching the "in" text code above.
            if (languageCode == LANGUAGE.IN)
            {
                textList = id;
            }
            if (languageCode == LANGUAGE.PT)
            {
                textList = pt;
            }
            if (languageCode == LANGUAGE.VI)
            {
                textList = vi;
            }
            if (languageCode == LANGUAGE.TR)
            {
                textList = tr;
            }
            if (languageCode == LANGUAGE.TH)
            {
                textList = th;
            }
            if (languageCode == LANGUAGE.RU)
            {
                textList = ru;
            }
            if (languageCode == LANGUAGE.HI)
            {
                textList = hi;
            }
            return textList;
        }
    }
}

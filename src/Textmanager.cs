/*
 * Keeps the text list for one language and returns strings by their TextList position. When
 * GetText is called before any language is loaded, it loads MainManager's current language first.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TextManager : MonoSingleton<TextManager>
{
    List<string> _textList;
    public void ReadTextData(string language)
    {
        _textList = MonoSingleton<FileManager>.Instance.ReadText(language);
    }
    public void ReadTextData(Consts.LANGUAGE languageCode)
    {
        _textList = MonoSingleton<FileManager>.Instance.ReadText(languageCode);
    }

    public string GetText(TextList textList)
    {
        if(this._textList == null) {
            ReadTextData(MainManager.Instance.language);
        }
        return _textList[(int)textList];
    }
}

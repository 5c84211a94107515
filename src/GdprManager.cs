/*
 * Decides whether the data-protection consent applies. The country is the device's nation or,
 * when the device gave none, the answer of the IP-country service at Consts.MetaInfo.gdprIpCheckUrl
 * ({"countryCode":"DE"}); while that request runs isGdprIpChecking stays true. Inside the EU/EEA
 * and the UK the option button shows, and the consent popup is due until an agreement is saved in
 * the persistent data folder.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GdprManager : MonoBehaviour
{
    static GdprManager _instance = null;

    const string privacyUrl = "https://www.example.com/privacy.html";
    const string agreeFile = "/gdprAgree";

    // EU and EEA members and the UK.
    static readonly List<string> gdprCountryList = new List<string>()
    {
        "AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE", "IT",
        "LV", "LT", "LU", "MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE",
        "IS", "LI", "NO", "GB"
    };

    public bool isNoCountryCode = false;
    public bool isGdprIpChecking = false;
    public bool isGDPROptionBtnOn = false;
    public bool isGdprPopOn = false;

    [System.Serializable]
    class IpCountry
    {
        public string countryCode = string.Empty;
    }

    public static GdprManager Instance
    {
        get
        {
            if (_instance == null)
            {
                var instance = new GameObject();
                DontDestroyOnLoad(instance);
                instance.name = "GdprManager";
                _instance = instance.AddComponent<GdprManager>();
            }

            return _instance;
        }
    }

    public void checkGdprOn()
    {
        string country = MainManager.Instance.nation;
        if (string.IsNullOrEmpty(country))
        {
            isNoCountryCode = true;
            isGdprIpChecking = true;
            StartCoroutine(checkIpCountry());
        }
        else
        {
            isNoCountryCode = false;
            setCountry(country);
        }
    }

    IEnumerator checkIpCountry()
    {
        WWW www = new WWW(Consts.MetaInfo.gdprIpCheckUrl);
        yield return www;
        if (www.error == null)
        {
            setCountry(JsonUtility.FromJson<IpCountry>(www.text).countryCode);
        }
        www.Dispose();
        isGdprIpChecking = false;
    }

    void setCountry(string country)
    {
        isGDPROptionBtnOn = gdprCountryList.Contains(country.ToUpper());
        isGdprPopOn = isGDPROptionBtnOn && !readAgree();
    }

    bool readAgree()
    {
        string path = Application.persistentDataPath + agreeFile;
        return File.Exists(path) && bool.Parse(File.ReadAllText(path));
    }

    void writeAgree(bool isAgree)
    {
        File.WriteAllText(Application.persistentDataPath + agreeFile, isAgree.ToString());
    }

    public void setAgree()
    {
        writeAgree(true);
        isGdprPopOn = false;
    }

    public void setDisAgree()
    {
        writeAgree(false);
    }

    public void goDetailView()
    {
        Application.OpenURL(privacyUrl);
    }
}

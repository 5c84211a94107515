/*
 * Saves game data as JSON files under the app's persistent data folder and reads bundled JSON from
 * Resources. User and hardware settings each go to and come from one fixed file. ReadFile returns
 * an empty string on any failure, so callers fall back to fresh defaults. Recorded car paths are
 * scaled by 10 and cut to whole numbers before saving, and divided by 10 when loaded. Each saved
 * recording goes to the first unused numbered file for its index. Localized text comes from one
 * bundled asset, picked by language.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class FileManager : MonoSingleton<FileManager>
{
    //유저 정보
    public Consts.UserInfo ReadUserInfo(ref bool isFirst)
    {

        // A missing or unreadable file comes back as an empty string, which is how a first launch
        // is detected.
        string text = MonoSingleton<FileManager>.Instance.ReadFile("/Json/userInfo.json");
        Consts.UserInfo userInfo;
        if (string.IsNullOrEmpty(text) == false)
        {
            userInfo = JsonUtility.FromJson<Consts.UserInfo>(text);
            isFirst = false;
        }
        else
        {
            // A new player starts with 1000 gold, and isFirst tells the caller that no saved
            // record existed.
            userInfo = new Consts.UserInfo();
            userInfo.gold = 1000;
            isFirst = true;

        }
        return userInfo;
    }

    public void WriteUserInfo(Consts.UserInfo userInfo)
    {
        // The save counter is bumped before serializing, so the written file already holds the new
        // count.
        userInfo.saveCount++;
        string jsonstring = JsonUtility.ToJson(userInfo);
        MonoSingleton<FileManager>.Instance.WriteFile(jsonstring, "/Json/userInfo.json");
    }

    // 하드웨어정보
    public Consts.HardWareInfo ReadHardInfo()
    {
        string text = MonoSingleton<FileManager>.Instance.ReadFile("/Json/hardwareInfo.json");
        Consts.HardWareInfo hardInfo;
        if (string.IsNullOrEmpty(text) == false)
        {
            hardInfo = JsonUtility.FromJson<Consts.HardWareInfo>(text);
        }
        else
        {
            hardInfo = new Consts.HardWareInfo();
        }
        return hardInfo;
    }
    public void WriteHardInfo(Consts.HardWareInfo hardInfo)
    {
        string jsonstring = JsonUtility.ToJson(hardInfo);
        MonoSingleton<FileManager>.Instance.WriteFile(jsonstring, "/Json/hardwareInfo.json");
    }

    //자동차
    public Consts.RecordCar ReadRecordCar(int index)
    {
        int number;
        // The debug flag pins the recording number; otherwise Random.Range with int bounds picks
        // 0, 1 or 2, since the upper bound is exclusive.
        if(Consts.MetaInfo.debugRecord)
        {
            number = Consts.MetaInfo.multiGhostIndex;
        }
        else
        {
            number = UnityEngine.Random.Range(0,3);
        }
        // Recordings are read from the bundled Resources folder, named "{index}_{number}" with no
        // extension, not from the persistent-data files WriteRecordCar creates.
        string text = Resources.Load<TextAsset>("Json/recordData/"+ index + "_" + number).text;
        Consts.RecordCar recordCar;
        if (string.IsNullOrEmpty(text) == false)
        {
            recordCar = JsonUtility.FromJson<Consts.RecordCar>(text);
        }
        else
        {
            recordCar = new Consts.RecordCar();
        }
        // This reverses the scaling done when saving. For example, a stored x of 123 is loaded as
        // 12.3.
        for (int i = 0; i < recordCar.listPosition.Count; i++)
        {
            recordCar.listPosition[i] = recordCar.listPosition[i] / 10f;
        }
        for (int i = 0; i < recordCar.listEulerAngles.Count; i++)
        {
            recordCar.listEulerAngles[i] = recordCar.listEulerAngles[i] / 10f;
        }
        return recordCar;
    }

    public void WriteRecordCar(Consts.RecordCar recordCar, int index)
    {
        // length is set from the position count before the lists are rewritten, so it always
        // matches the saved list size.
        recordCar.length = recordCar.listPosition.Count;
        // Each component is multiplied by 10 and cast to int, which truncates toward zero and
        // keeps one decimal digit. For example, 12.37 becomes 123 and -1.25 becomes -12. The
        // caller's lists are changed in place.
        for (int i = 0; i < recordCar.listPosition.Count ; i++)
        {
            recordCar.listPosition[i] = new Vector3((int) (recordCar.listPosition[i].x * 10f),
                                                    (int) (recordCar.listPosition[i].y * 10f),
                                                    (int) (recordCar.listPosition[i].z * 10f));
        }
        for (int i = 0; i < recordCar.listEulerAngles.Count ; i++)
        {
            recordCar.listEulerAngles[i] = new Vector3(  (int) (recordCar.listEulerAngles[i].x * 10f),
                                                            (int) (recordCar.listEulerAngles[i].y * 10f),
                                                            (int) (recordCar.listEulerAngles[i].z * 10f));
        }
        string jsonstring = JsonUtility.ToJson(recordCar);
        int number = 0;
        string path;
        // Probes "{index}_0.json", "{index}_1.json", and so on until ReadFile gives an empty
        // result. Earlier recordings are never overwritten, and an existing but empty file counts
        // as free.
        while (true)
        {
            path = "/Json/recordData/" + index + "_" + number + ".json";
            string text = MonoSingleton<FileManager>.Instance.ReadFile(path);
            if (string.IsNullOrEmpty(text) == true)
            {
                break;
            }
            number++;
        }

        MonoSingleton<FileManager>.Instance.WriteFile(jsonstring, path);
    }

    public void WriteFile(string text, string path)
    {
        // StreamWriter creates or overwrites the file but needs its folder to exist; ReadFile
        // creates the Json folder when a read fails.
        StreamWriter sw = new StreamWriter(Application.persistentDataPath + path);
        sw.Write(text);
        sw.Flush();
        sw.Close();
    }

    public string ReadFile(string path)
    {
        string txtPath = Application.persistentDataPath;

        string content = string.Empty;

        // Any read error, such as a missing file or folder, is caught and leaves content empty.
        try
        {
            using (StreamReader sr = File.OpenText(txtPath + path))
            {
                content = sr.ReadToEnd();
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("The file could not be read:");
            Console.WriteLine(e.Message);
            Debug.Log(e.Message);
            // Creating the Json folder here lets later writes into "/Json/..." succeed on a fresh
            // install; CreateDirectory does nothing if the folder already exists.
            System.IO.Directory.CreateDirectory(txtPath + "/Json");
        }
        return content;
    }

    public string ReadUUID()
    {
        return MonoSingleton<FileManager>.Instance.ReadFile("/Json/uuid");
    }

    public void WriteUUID(string uuid)
    {
        MonoSingleton<FileManager>.Instance.WriteFile(uuid, "/Json/uuid");
    }

    public List<string> ReadText(Consts.LANGUAGE languageCode)
    {
        // Both overloads parse the whole bundled text table on every call and return only the list
        // for the requested language.
        string text = Resources.Load<TextAsset>("Json/textData").text;
        return JsonUtility.FromJson<Consts.TextData>(text).GetLanguage(languageCode);
    }

    public List<string> ReadText(string language)
    {
        string text = Resources.Load<TextAsset>("Json/textData").text;
        return JsonUtility.FromJson<Consts.TextData>(text).GetLanguage(language);
    }

}

// Stand-in for NGUI 3's Localization and UILocalize (Tasharen Entertainment, absent here): the Resources/Localization.csv table.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    static Dictionary<string, string[]> sTable;
    static string[] sLanguages;
    static string sLanguage;

    public static string language
    {
        get
        {
            Load();
            return sLanguage;
        }
        set
        {
            Load();
            if (value == sLanguage || (sLanguages != null && System.Array.IndexOf(sLanguages, value) < 0)) return;
            sLanguage = value;
            PlayerPrefs.SetString("Language", value);
            // Only enabled UILocalize components are refreshed in this stub; NGUI broadcasts
            // OnLocalize to every interested script instead.
            foreach (UILocalize loc in Object.FindObjectsOfType(typeof(UILocalize)))
                if (loc.enabled) loc.Apply();
        }
    }

    public static bool Exists(string key)
    {
        Load();
        return key != null && sTable != null && sTable.ContainsKey(key);
    }

    public static string Get(string key)
    {
        Load();
        string[] row;
        if (key == null || sTable == null || !sTable.TryGetValue(key, out row)) return key;
        int column = System.Array.IndexOf(sLanguages, sLanguage) + 1;
        return column > 0 && column < row.Length && row[column] != "" ? row[column] : key;
    }

    static void Load()
    {
        if (sTable != null) return;
        var asset = Resources.Load("Localization") as TextAsset;
        if (asset == null || asset.text == null) return;
        List<string[]> rows = ReadCsv(asset.text);
        if (rows.Count == 0 || rows[0].Length < 2) return;
        sLanguages = new string[rows[0].Length - 1];
        System.Array.Copy(rows[0], 1, sLanguages, 0, sLanguages.Length);
        sTable = new Dictionary<string, string[]>();
        for (int i = 1; i < rows.Count; i++)
            if (rows[i][0] != "") sTable.TryAdd(rows[i][0], rows[i]);
        sLanguage = PlayerPrefs.GetString("Language", sLanguages[0]);
        if (System.Array.IndexOf(sLanguages, sLanguage) < 0) sLanguage = sLanguages[0];
    }

    static List<string[]> ReadCsv(string text)
    {
        var rows = new List<string[]>();
        var row = new List<string>();
        var cell = new StringBuilder();
        bool quoted = false;
        text = text.TrimStart('\uFEFF');
        for (int i = 0; i <= text.Length; i++)
        {
            char c = i < text.Length ? text[i] : '\n';
            if (i == text.Length) quoted = false;
            if (quoted)
            {
                if (c != '"') cell.Append(c);
                else if (i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; }
                else quoted = false;
            }
            else if (c == '"') quoted = true;
            else if (c == ',' || c == '\n' || c == '\r')
            {
                row.Add(cell.ToString().Replace("\\n", "\n"));
                cell.Clear();
                if (c == ',') continue;
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                if (row.Count > 1 || row[0] != "") rows.Add(row.ToArray());
                row.Clear();
            }
            else cell.Append(c);
        }
        return rows;
    }
}

public class UILocalize : MonoBehaviour
{
    public string key;

    void OnEnable() { Apply(); }
    void Start() { Apply(); }

    internal void Apply()
    {
        UILabel label = GetComponent<UILabel>();
        if (label != null && !string.IsNullOrEmpty(key)) label.text = Localization.Get(key);
    }
}

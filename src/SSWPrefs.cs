using UnityEngine;

/// <summary>
/// 随身玩专用 数据存储
/// </summary>
public class SSWPrefs {
    public static string sswAppid = "10000";
    private static bool hasInited = false;
    /// <summary>
    /// Must run before any other call; until then every setter does nothing and every getter
    /// returns 0 or "".
    /// </summary>
    public static void Init(string sswAppid)
    {
        SSWPrefs.sswAppid = sswAppid;
        hasInited = true;
    }
    static bool checkInit()
    {
        if (!hasInited) {
            Debug.LogError("请先初始化随身玩id,在使用SSWPrefs之前先调用SSWPrefs.Init(\"sswappid\")");
            return false;
        }
        return true;
    }
    /// <summary>
    /// 设置int值
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="value">Value.</param>
    public static void SetInt(string key, int value)
    {
        if (!checkInit())
        {
            return;
        }
        // Keys are prefixed with the app id and "_", so different ids keep separate values.
        PlayerPrefs.SetInt(sswAppid + "_" + key, value);
    }
    /// <summary>
    /// 设置float 值
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="value">Value.</param>
    public static void SetFloat(string key, float value)
    {
        if (!checkInit())
        {
            return;
        }
        PlayerPrefs.SetFloat(sswAppid + "_" + key, value);
    }
    /// <summary>
    /// 设置string值
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="value">Value.</param>
    public static void SetString(string key, string value)
    {
        if (!checkInit())
        {
            return;
        }
        PlayerPrefs.SetString(sswAppid + "_" + key, value);
    }
    /// <summary>
    /// 获取int 值
    /// </summary>
    /// <returns>The int.</returns>
    /// <param name="key">Key.</param>
    /// <param name="defaultValue">Default value.</param>
    public static int GetInt(string key, int defaultValue)
    {
        if (!checkInit())
        {
            // Before Init this returns 0, not defaultValue.
            return 0;
        }
        return PlayerPrefs.GetInt(sswAppid + "_" + key, defaultValue);
    }
    /// <summary>
    /// 获取int 值，默认值0
    /// </summary>
    /// <returns>The int.</returns>
    /// <param name="key">Key.</param>
    public static int GetInt(string key)
    {
        if (!checkInit())
        {
            return 0;
        }
        return PlayerPrefs.GetInt(sswAppid + "_" + key);
    }
    /// <summary>
    /// 获取float值
    /// </summary>
    /// <returns>The float.</returns>
    /// <param name="key">Key.</param>
    /// <param name="defaultValue">Default value.</param>
    public static float GetFloat(string key, float defaultValue)
    {
        if (!checkInit())
        {
            return 0;
        }
        return PlayerPrefs.GetFloat(sswAppid + "_" + key, defaultValue);
    }
    /// <summary>
    /// 获取float值，默认0.0
    /// </summary>
    /// <returns>The float.</returns>
    /// <param name="key">Key.</param>
    public static float GetFloat(string key)
    {
        if (!checkInit())
        {
            return 0;
        }
        return PlayerPrefs.GetFloat(sswAppid + "_" + key);
    }
    /// <summary>
    /// 获取string值
    /// </summary>
    /// <returns>The string.</returns>
    /// <param name="key">Key.</param>
    /// <param name="defaultValue">Default value.</param>
    public static string GetString(string key, string defaultValue)
    {
        if (!checkInit())
        {
            return "" ;
        }
        return PlayerPrefs.GetString(sswAppid + "_" + key, defaultValue);
    }
    /// <summary>
    /// 获取string值，默认""
    /// </summary>
    /// <returns>The string.</returns>
    /// <param name="key">Key.</param>
    public static string getString(string key)
    {
        if (!checkInit())
        {
            return "";
        }
        return PlayerPrefs.GetString(sswAppid + "_" + key);
    }
    /// <summary>
    /// 删除key值
    /// </summary>
    /// <param name="key">Key.</param>
    public static void DeleteKey(string key)
    {
        if (!checkInit())
        {
            return;
        }
        PlayerPrefs.DeleteKey(sswAppid + "_" + key);
    }
    /// <summary>
    /// 删除所有数据
    /// </summary>
    public static void DeleteAll()
    {
        if (!checkInit())
        {
            return;
        }
        // Clears all PlayerPrefs, not only keys with this app id prefix.
        PlayerPrefs.DeleteAll();
    }
    /// <summary>
    /// 保存PlayerPrefs中的值到本地
    /// </summary>
    public static void Save()
    {
        if (!checkInit())
        {
            return;
        }
        PlayerPrefs.Save();
    }
}

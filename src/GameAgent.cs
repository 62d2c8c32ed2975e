using System.Collections.Generic;
using Umeng;

/// <summary>
/// 事件对象参数
/// </summary>
public class GameAgentData
{
    public string Key;
    public string Value;
}

/// <summary>
/// 游戏数据统计代理
/// </summary>
public sealed class GameAgent
{
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="logEnabled">打开日志?</param>
    public static void Init(bool logEnabled)
    {
        // Start comes before setting the log flag, so logging applies once analytics is running.
        Analytics.Start();
        Analytics.SetLogEnabled(logEnabled);
    }

    /// <summary>
    /// 标记登录
    /// </summary>
    /// <param name="userId">用户Id</param>
    /// <param name="platform">平台</param>
    public static void SignIn(string userId, string platform)
    {
        GA.ProfileSignIn(userId, platform);
    }

    /// <summary>
    /// 标记登出
    /// </summary>
    public static void SignOff()
    {
        GA.ProfileSignOff();
    }
    
    /// <summary>
    /// 发送事件
    /// </summary>
    /// <param name="eventName">事件号</param>
    /// <param name="kvps">参数列表</param>
    public static void Event(string eventName, params GameAgentData[] kvps)
    {
        // No parameters sends a bare event; a null array is treated the same as an empty one.
        if (kvps == null || kvps.Length == 0)
        {
            Analytics.Event(eventName);
        }
        else
        {
            Dictionary<string, string> map = new Dictionary<string, string>();
            foreach (GameAgentData kvp in kvps)
            {
                // A repeated key keeps the last value.
                map[kvp.Key] = kvp.Value;
            }
            Analytics.Event(eventName, map);
        }
    }

    /// <summary>
    /// 发送事件
    /// </summary>
    /// <param name="eventName">事件号</param>
    /// <param name="value">值</param>
    /// <param name="kvps">参数列表</param>
    public static void Event(string eventName, int value, params GameAgentData[] kvps)
    {
        Dictionary<string, string> map = new Dictionary<string, string>();
        // Unlike the other overload this has no null check, so an explicit null array throws.
        foreach (GameAgentData kvp in kvps)
        {
            map[kvp.Key] = kvp.Value;
        }
        Analytics.Event(eventName, map, value);
    }
    
    /// <summary>
    /// 跟踪事件
    /// </summary>
    /// <param name="eventName">key</param>
    /// <param name="kvps">参数</param>
    public static void Track(string eventName, params GameAgentData[] kvps)
    {
        Event(eventName, kvps);
    }
}

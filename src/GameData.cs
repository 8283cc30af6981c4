/*
 * Keeps the game's shared state in static fields, so the values outlive scene loads, and other
 * scripts read and write them directly. AddGold, MinusGold and SetMaxScore write gold or the best
 * score to PlayerPrefs and save after each change. State is set to 1 while play runs, 2 while
 * paused or waiting on a panel and 3 after game over. GetData builds one comma-separated report
 * from the counters, then zeroes most of them so the next report starts fresh.
 */
using System;
using UnityEngine;

/// <summary>
/// 游戏全局数据
/// </summary>
public class GameData : MonoBehaviour
{
    /// <summary>
    /// 背景声音是否播放
    /// </summary>
    public static bool IsBgSoundPlay = true; 

    /// <summary>
    /// 用户资源
    /// </summary>
    public static int gold = 100;

    /// <summary>
    /// 最大分数
    /// </summary>
    public static int maxScore = 0;

    /// <summary>
    /// 当前动物索引
    /// </summary>
    public static int AnimalIndex;

    public static int score = 0;

    /// <summary>
    /// 商店应用链接
    /// </summary>
    public static string url = "https://play.google.com/store/apps/details?id=com.example.games.animalpuzzle";

    public static bool IsAD = false;
    public static bool IsIntenet =true;
    public static string OldData = string.Empty;

    /// <summary>
    /// 增加用户资源
    /// </summary>
    /// <param name="g"></param>
    /// <returns></returns>
    public static int AddGold(int g)
    {
        GameData.gold += g;
        PlayerPrefs.SetInt("Gold", GameData.gold);
        PlayerPrefs.Save();
        return GameData.gold;
    }

    /// <summary>
    /// Returns true when gold is below g and nothing is taken; returns false after a successful
    /// deduction. Callers treat true as the cue to open the buy screen. For example, with 20 gold
    /// and g of 30, gold stays 20 and the result is true. PlayerPrefs is saved in both cases.
    /// </summary>
    public static bool MinusGold(int g)
    {
        bool temp = true;
        if (GameData.gold >= g)
        {
            GameData.gold -= g;
            temp = false;
        }
        PlayerPrefs.SetInt("Gold", GameData.gold);
        PlayerPrefs.Save();
        return temp;
    }

    /// <summary>
    /// 设置最大记录
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public static int SetMaxScore(int s)
    {
        // Keeps the larger value: with maxScore 50, s of 40 leaves 50 and returns 50, while s of
        // 70 stores and returns 70.
        if (s > GameData.maxScore)
        {
            GameData.maxScore = s;
        }
        PlayerPrefs.SetInt("MaxScore", GameData.maxScore);
        PlayerPrefs.Save();
        return GameData.maxScore;
    }

    public static string APPID = "7";
    public static string UID = string.Empty;
    public static int DJCZ = 0;
    public static int DJSL = 0;
    public static int DJSX = 0;
    public static int DJQH = 0;
    public static int DJFH = 0;
    public static int FF1 = 0;
    public static int FF2 = 0;
    public static int FF3 = 0;
    public static int T = 0;
    public static int M = 0;
    public static int O = 0;
    public static string L = Application.systemLanguage.ToString();
    public static string E = string.Empty;
    public static string P = "安卓";
    public static string B = string.Empty;
    public static string Q = "2";
  
    public static string GetData()
    {
        // B must hold a string DateTime.Parse accepts, or this throws; GameScreen.Start fills it.
        // T becomes the whole seconds elapsed since that moment.
        T = (int)(System.DateTime.Now - DateTime.Parse(B)).TotalSeconds;

        // E collects scores joined by "~": from empty it becomes "120", and a second call with
        // score 90 makes it "120~90".
        if (E == string.Empty)
        {
            E = score.ToString();
        }
        else
        {
            E = E + "~" + score;
        }
        string gstring = "DJ锤子:" + DJCZ + ",DJ沙漏:" + DJSL + ",DJ刷新:" + DJSX + ",DJ强制交换:" + DJQH + ",DJ复活:" + DJFH + ",FF1:" + FF1 + ",FF2:" + FF2 + ",FF3:" + FF3 + ",S:" + maxScore + ",T:" + T + ",M:" + M + ",O:" + O + ",L:" + L + ",E:"+E+",P:"+P+",AID:"+APPID+",B:"+B+",Q:"+Q;

        // After the string is built, these counters and E go back to zero or empty. T, maxScore,
        // L, P, B, Q and APPID keep their values, so each report holds only the counts gathered
        // since the previous call.
        DJCZ = FF3 = FF2 = FF1 = DJFH = DJQH = DJSX = DJSL = O = M = 0;
        E = string.Empty;
       
        return gstring;

    }

    /// <summary>
    /// 游戏状态
    /// </summary>
    public static int State = 1;
}

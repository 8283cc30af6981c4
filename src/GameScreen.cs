/*
 * Runs the in-game HUD: a countdown from 240 that speeds up as it drains, the gold label, and the
 * save-me, buy and game-over panels. Start loads gold and the best score from PlayerPrefs, or
 * seeds them on first run, and sets GameData.State to 1. Update counts down only while State is 1,
 * so any panel that changes State freezes the timer. When time runs out, the save-me panel offers
 * a full refill for 30 gold; declining shows an ad and the game-over panel and reports the best
 * score.
 */
using UnityEngine;
using UnityEngine.UI;

//游戏中底部的按钮声明
public class GameScreen : MonoBehaviour
{
    //暂停按钮
    public Button m_Pause;

    //锤子按钮
    public Button m_Hammer;

    //沙漏按钮
    public Button m_Hourglass;

    //刷新按钮
    public Button m_Refresh;

    //交换按钮
    public Button m_Change;

    /// <summary>
    /// Seconds left. 240 is also the cap in AddTime and the divisor for the bar length.
    /// </summary>
    public float allTime = 240;

    //时间背景
    public Image m_TimeBg;

    //时间写下
    public Image m_TimeDown;

    //时间计时
    public Image m_Time;

    public Image m_Mask;

    public UnityEngine.UI.Image m_mx1;

    public UnityEngine.UI.Image m_mx2;

    public Text m_LuBi;

    public Text m_Score;

    public GameObject m_SaveMeScreen;

    public GameObject m_OverScreen;

    public GameObject m_BuyScreen;

    public GameObject m_ExitScreen;

    public GameObject m_ADAndIAP;

    public bool isOver = false;

    private float timeScale = 1f;
    private float flashTime = 10;
    private bool isFlash;

    void Start()
    {
        setTimeX();
        m_Mask.enabled = false;

        // B is static, so it is set once per app run. It is stored in the "u" pattern with the
        // trailing Z removed, and GameData.GetData parses it back later.
        if (GameData.B == string.Empty)
        {
            GameData.B = System.DateTime.Now.ToString("u").Replace("Z", string.Empty);
        }

        // A missing "Gold" key means first run: the default gold is stored and the best score
        // starts at 0.
        if (!PlayerPrefs.HasKey("Gold"))
        {
            GameData.maxScore = 0;
            PlayerPrefs.SetInt("Gold", GameData.gold);
            PlayerPrefs.SetInt("MaxScore", 0);
        }
        else
        {
            GameData.gold = PlayerPrefs.GetInt("Gold");
            GameData.maxScore = PlayerPrefs.GetInt("MaxScore");
        }

        // This only redraws the gold label; no gold is deducted.
        MinusGold();
        GameData.State = 1;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameData.State != 1)
        {
            return;
        }

        //判断时间快结束时，时间开始闪烁
        if (!isFlash && allTime <= flashTime)
        {
            isFlash = true;
            StartFlash();
        }
        else if (allTime > flashTime)
        {
            isFlash = false;
        }

        //总时间分成了3段，逐渐增加计时速度
        int dv = (int)(allTime / 60);
        if (dv == 2) timeScale = 1.2f;
        if (dv == 1) timeScale = 1.3f;
        if (dv == 0) timeScale = 1.4f;
        if (dv >= 3) timeScale = 1f;

        allTime -= Time.deltaTime * timeScale;
        if (allTime > 0)
        {
            //改变时间进度条长度
            SetTimeY();
        }
        else
        {
            if (allTime <= 0 && GameData.State == 1)
            {
                // State 2 stops the countdown until SaveMeYes sets it back to 1.
                GameData.State = 2;
                Debug.Log(allTime);
                Debug.Log(System.DateTime.Now);
                m_Mask.enabled = true;
                m_SaveMeScreen.SetActive(true);
            }
        }
    }

    //重置时间长度
    public void ReSetTime()
    {
        allTime = 240;
    }

    //增加时间长度
    public void AddTime(float time = 60)
    {

        // A time of exactly 60, the default, costs 6 gold and is counted in DJSL; any other amount
        // is added free. The total is capped, so 200 + 60 gives 240.
        if (time == 60)
        {
            if(GameData.MinusGold(6))
            {
                ShowBuyScreen();
                return;
            }
            GameData.DJSL++;
        }
        allTime += time;
        if (allTime > 240)
        {
            allTime = 240;
        }
    }

    //设置时间条位置
    private void setTimeX()
    {
        float x1 = m_mx1.transform.position.x;
        float x2 = m_mx2.transform.position.x;
        // Midpoint of the two marker positions: x1 of 2 and x2 of -1 give 0.5.
        float x = x1 - (x1 - x2) / 2;
        Vector3 vec1 = new Vector3(x, m_Time.transform.position.y, m_Time.transform.position.z);
        Vector3 vec2 = new Vector3(x, m_TimeBg.transform.position.y, m_TimeBg.transform.position.z);
        Vector3 vec3 = new Vector3(x, m_TimeDown.transform.position.y, m_TimeDown.transform.position.z);
        m_Time.transform.position = vec1;
        m_TimeBg.transform.position = vec2;
        m_TimeDown.transform.position = vec3;
    }

    //改变时间条的大小
    private void SetTimeY()
    {
        // Bar height is proportional to time left: 120 s gives half height.
        Vector3 target = new Vector3(1, allTime / 240, 1);
        m_Time.transform.localScale = target;
    }

    public void MinusGold()
    {
        m_LuBi.text = "X"+GameData.gold;
    }

    public void SaveMeYes()
    {
        // True means the player has fewer than 30 gold. The save-me panel stays open under the buy
        // screen, and State stays at the 2 that ShowBuyScreen sets.
        if (GameData.MinusGold(30))
        {
            ShowBuyScreen();
            return; 
        }
        GameData.State = 1;
        m_Mask.enabled = false;
        m_SaveMeScreen.SetActive(false);
        ReSetTime();
        MinusGold();
    }

    public void SaveMeNo()
    {
        // Ends the run. State 3 stops Update, and the buy-screen methods then leave State
        // unchanged.
        ADAndIAP ai = m_ADAndIAP.GetComponent<ADAndIAP>();
        ai.ShowAD(); 
        m_Score.enabled = false;
        m_SaveMeScreen.SetActive(false);
        m_OverScreen.SetActive(true);
        OverScreen temp = m_OverScreen.GetComponent<OverScreen>();
        temp.init();
        GameData.State = 3;

        // The best score is reported, not this run's score; UpDataScore receives whether the
        // report succeeded.
        Social.ReportScore(GameData.maxScore, "animalsquarescore", UpDataScore);
        // This run's score is appended to E with "~" in the same way GetData does it, and O is
        // incremented. GameData.GetData reports both and then resets them.
        if (GameData.E == string.Empty)
        {
            GameData.E = GameData.score.ToString();
        }
        else
        {
            GameData.E = GameData.E + "~" + GameData.score.ToString();
        }
        GameData.O++;
    }

    public void ShowBuyScreen()
    {
        m_Mask.enabled = true;
        m_BuyScreen.SetActive(true);
        // Keeping State at 3 stops a purchase made after game over from restarting the countdown.
        if (GameData.State != 3)
        {
            GameData.State = 2;
        }
    }

    public void HideBuyScreen()
    {
        m_Mask.enabled = false;
        m_BuyScreen.SetActive(false);
        if (GameData.State != 3)
        {
            GameData.State = 1;
        }
        MinusGold();
    }

    /// <summary>
    /// StartFlash and EndFlash re-schedule each other (1 s red, 0.5 s white); the loop ends when
    /// isFlash is false or the game is not running, and then isFlash is cleared so Update starts it
    /// again once the game runs.
    /// </summary>
    private void StartFlash()
    {

        if (isFlash && GameData.State == 1)
        {
            m_TimeDown.color = Color.red;
            Invoke("EndFlash", 1);
        }
        else
        {
            isFlash = false;
        }
    }
    private void EndFlash()
    {
        m_TimeDown.color = Color.white;
        Invoke("StartFlash", 0.5f);
    }

    /// <summary>
    /// Callback for Social.ReportScore; it only logs the outcome.
    /// </summary>
    private void UpDataScore(bool success)
    {
        if (success)
        {
            Debug.Log((Social.localUser.userName + "<<<" + GameData.score));
        }
        else 
        {
            Debug.Log("GameCenter上传失败");
        }
        
    }
}

/*
 * Button handlers for the pause menu. Pausing shows the pause panel and mask, freezes time with
 * Time.timeScale 0 and sets GameData.State to 2, which halts GameScreen's countdown; resuming
 * undoes all three. Restart and home put timeScale back to 1 before loading a scene, because that
 * setting carries over between scenes.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameButtonEvent : ButtonEvent
{
    public Image m_Mask;

    public GameObject m_PauseScreen;

    // Use this for initialization
    void Awake()
    {
        m_Mask.enabled = false;
    }

    // 重新开始游戏
    public void ResetGame()
    {
        Debug.Log("重新开始游戏");
        m_PauseScreen.SetActive(false);
        m_Mask.enabled = false;
        Time.timeScale = 1;
        // State is not reset here. GameScreen.Start sets it to 1 again in the reloaded scene.
        Application.LoadLevel("Game");
    }

    // 恢复游戏
    public void ResumeGame()
    {
        Debug.Log("恢复游戏");
        m_PauseScreen.SetActive(false);
        m_Mask.enabled = false;
        Time.timeScale = 1;

        GameData.State = 1;
    }

    // 暂停游戏
    public void PauseGame()
    {
        Debug.Log("暂停游戏");

        m_PauseScreen.SetActive(true);
        m_Mask.enabled = true;
        Time.timeScale = 0;
        GameData.State = 2;
    }

    //回到首页
    public void BackHome()
    {
        Time.timeScale = 1;
		Application.LoadLevel("BeginScene");
    }
}

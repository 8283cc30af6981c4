using UnityEngine;
using UnityEngine.UI;

//游戏结束界面
public class OverScreen : MonoBehaviour
{
    //本局分数
    public Text m_Score;

    //最高分数
    public Text m_MaxScore;

    // GameScreen.SaveMeNo calls this when the game ends.
    public void init()
    {
        m_Score.text = GameData.score.ToString();
        m_MaxScore.text = GameData.maxScore.ToString();
    }
}

/*
 * Animates a tutorial hand sprite. Start hides the object through ShowHand and loads two frames
 * from Resources. Update then alternates the frames for two press cycles, or holds the pressed
 * frame while isDown is true. HandClick, HandMove and HandClickMove show the hand, set isDown,
 * move it with iTween, and invoke ShowHand later to toggle it hidden.
 */
using UnityEngine;

// 手臂动画
public class Hand : MonoBehaviour
{

    private SpriteRenderer m_sprite;
    private Sprite[] sprites;
    private int m_frame = 0;


    /// <summary>
    /// Set true by each tutorial method. While it is true, Update shows only the pressed frame and
    /// skips the timed alternation.
    /// </summary>
    private bool isDown = false;
    private int count = 0;
    private float jgTime = 0.25f;

    private bool isClick = true;

    // Use this for initialization
    void Start()
    {
        ShowHand();
        m_sprite = this.gameObject.GetComponent<SpriteRenderer>();
        sprites = new Sprite[2];
        for (int i = 1; i <= 2; i++)
        {
            string name = "Hand/left" + i;
            Texture2D temp = Resources.Load(name) as Texture2D;
            sprites[i - 1] = Sprite.Create(temp, new Rect(0, 0, temp.width, temp.height), new Vector2(0.5f, 0.5f));
        }
        m_sprite.sprite = sprites[m_frame];
    }

    // Update is called once per frame
    void Update()
    {
        if (isDown)//让暂停时能持续播放按下动画
        {
            m_sprite.sprite = sprites[1];
            return;
        }

        // The first switch comes after 0.25 s and later ones every 0.5 s: frame 1 at 0.25 s, frame
        // 0 at 0.75 s (count 1), frame 1 at 1.25 s, then frame 0 at 1.75 s, when count reaches 2
        // and the animation stops.
        if (isClick)
        {
            jgTime -= Time.deltaTime;
            if (jgTime <= 0)
            {
                m_frame++;
                if (m_frame > 1)
                {
                    m_frame = 0;
                    count++;
                    if (count > 1)
                    {
                        isClick = false;
                        count = 0;
                    }

                }
                jgTime = 0.5f;
                m_sprite.sprite = sprites[m_frame];
            }
        }

    }

    //新手引导中滑动
    public void HandClickMove(Vector3 vec1, Vector3 vec2, float delay = 0)
    {
        ShowHand();
        // The hand steps between vec1 and vec2 twice, with the call timings offset by delay.
        // ShowHand is invoked at 2 + delay to toggle it hidden.
        iTween.moveTo(this.gameObject, 0, delay, vec1);
        isDown = true;
        iTween.moveTo(this.gameObject, 1, 0 + delay, vec2);
        iTween.moveTo(this.gameObject, 0, 1 + delay, vec1);
        iTween.moveTo(this.gameObject, 1, 1 + delay, vec2);
        Invoke("ShowHand", 2 + delay);
    }

    //新手引导中滑动
    public void HandMove(Vector3 vec1, Vector3 vec2, float delay = 0)
    {
        ShowHand();
        isDown = true;
        // Four steps alternate vec1 and vec2 at offsets 0 to 3 plus delay, and the invoke at 4 +
        // delay comes after the last of them.
        iTween.moveTo(this.gameObject, 0, 0 + delay, vec1);
        iTween.moveTo(this.gameObject, 0, 1 + delay, vec2);
        iTween.moveTo(this.gameObject, 0, 2 + delay, vec1);
        iTween.moveTo(this.gameObject, 0, 3 + delay, vec2);
        Invoke("ShowHand", 4 + delay);

    }

    //新手引导时播放点击
    public void HandClick(Vector3 vec1)
    {
        ShowHand();
        iTween.moveTo(this.gameObject, 0, 0, vec1);
        isDown = true;
        Invoke("ShowHand", 2);
    }

    //手是否显示
    private void ShowHand()
    {
        // Toggles rather than sets: an active, enabled hand is hidden and any other is shown. The
        // first call in each tutorial method therefore shows the hand, and the delayed invoke
        // hides it again.
        this.gameObject.SetActive(!this.isActiveAndEnabled);
    }

    //设置手对象的按下动画
    private void SetIsDown()
    {
        isDown = !isDown;
    }

    //设置手对象的按下动画
    private void SetIsClick()
    {
        isClick = !isClick;
    }
}

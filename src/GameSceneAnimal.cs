/*
 * Chooses one of six animal scenes at random on start. It spawns that scene's prefab under the
 * name "scene", publishes the choice in GameData.AnimalIndex, and loads the scene's animation
 * frames onto this object's SpriteRenderer at a per-scene position. PlayAnimal starts one pass
 * through the frames, and Update steps one frame every 0.5 s until the pass wraps back to the
 * first frame and stops.
 */
using UnityEngine;

public class GameSceneAnimal : MonoBehaviour
{
    //播放资源管理器
    private SpriteRenderer m_sprite;

    //存储动画剪辑
    private Sprite[] m_clips;

    private float oldTimer;
    private int m_frame = 0;
    private int allCount = 3;
    private float timer = 0.5f;

    private GameObject scene;

    private bool isPlay = false;

    /// <summary>
    /// Both arrays are indexed by scene number minus one, so each needs six entries that match the
    /// scene prefabs and frame textures in Resources.
    /// </summary>
    private int[] allCountArray = new int[] { 3, 2, 2, 2, 2, 3 };
    private Vector2[] pointArray = new Vector2[] { new Vector2(2.27f, 3.64f), new Vector2(2.05f, 2.91f), new Vector2(1.67f, 3.27f), new Vector2(1.1f, 3.65f), new Vector2(-1.23f, 3.24f), new Vector2(1.62f, 3.5f) };

    // Use this for initialization
    void Start()
    {
        oldTimer = timer;
        // Random.value can return exactly 1, which gives 7 here, hence the clamp to 6.
        int index = 1 + (int)(Random.value * 6);
        if (index > 6)
        {
            index = 6;
        }
        GameData.AnimalIndex = index;
        allCount = allCountArray[index - 1];
        scene = (GameObject)Resources.Load("scene" + index);
        Vector3 vc = new Vector3(0, 3.75f, 5);
        GameObject go = (GameObject)Instantiate(scene, vc, Quaternion.identity);
        go.name = "scene";
        // Sorting order -1 draws the spawned background behind sprites left at the default order
        // 0.
        go.GetComponent<SpriteRenderer>().sortingOrder = -1;

        m_clips = new Sprite[allCount];
        for (int i = 1; i <= allCount; i++)
        {
            // Scene number and frame number are concatenated: scene 3, frame 2 loads "scene32".
            string name = "scene" + index + i;
            Texture2D temp = Resources.Load(name) as Texture2D;
            m_clips[i - 1] = Sprite.Create(temp, new Rect(0, 0, temp.width, temp.height), new Vector2(0.5f, 0.5f));
        }

        m_sprite = this.gameObject.GetComponent<SpriteRenderer>();
        Vector2 vec = pointArray[index - 1];
        Vector3 vc2 = new Vector3(vec.x, vec.y, 4);
        m_sprite.transform.position = vc2;//设置播放器位置
        m_sprite.sprite = m_clips[m_frame];
    }

    // Update is called once per frame
    void Update()
    {
        if (isPlay)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                timer = oldTimer;
                m_frame++;//获取当前播放的图片剪辑
                // With three frames, a pass shows frame 1 when PlayAnimal is called, frame 2 after
                // 0.5 s and frame 0 after 1 s, at which point playback stops.
                if (m_frame >= allCount)
                {
                    m_frame = 0;
                    isPlay = false;

                }
                m_sprite.sprite = m_clips[m_frame];
            }
        }
    }

    public void PlayAnimal()
    {
        // Only an idle animation (frame 0) can start, so calls made during a pass are ignored.
        if (m_frame == 0)
        {
            isPlay = true;
            m_frame++;
            m_sprite.sprite = m_clips[m_frame];
        }
    }
}

/*
 * Fits a portrait layout to screens whose width-to-height ratio differs from 0.5625. Start sizes
 * the orthographic camera for the screen, then rescales and nudges two background objects. Update
 * then calls AdapterScene, which finds the object named "scene" (spawned by GameSceneAnimal) and
 * stretches it once, using the camera size Start computed.
 */
using UnityEngine;

// 竖屏游戏适配
public class GameFIT : MonoBehaviour {

    /// <summary>
    /// 0.5625 is 9/16. At that ratio AdapterPhone's formula gives 3.195 × 16 / 9 = 5.68, which
    /// equals cameraSizeDfl, so both constants describe the same reference screen.
    /// </summary>
    private const float fx = 0.5625f;
    private const float cameraSizeDfl = 5.68f;

    public Camera mCamera;
    public GameObject bg_1;
    public GameObject bg_2;

    public GameObject bg_3;
    private float cameraSize;
    private float bg_SY;
    private bool isChange = true;

    void Start()
    {
        if ((float)Screen.width / (float)Screen.height != fx)
        {
            AdapterPhone();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if ((float)Screen.width / (float)Screen.height != fx)
        {
            AdapterScene();
        }
    }

    // 对phone竖屏宽度进行适配（由于背景与场景背景图像尺寸略有不同）
    private void AdapterPhone()
    {
        // Camera height grows as the screen gets taller relative to its width: 1080×2160 gives
        // 3.195 × 2160 / 1080 = 6.39.
        cameraSize = 3.195f * Screen.height / Screen.width;
        mCamera.orthographicSize = cameraSize;
        // Backgrounds scale down by the inverse of that growth: bg_1's y scale of 1 with camera
        // 6.39 gives 5.68 / 6.39 ≈ 0.889. bg_2 receives the same value, derived from bg_1.
        bg_SY = cameraSizeDfl * bg_1.transform.localScale.y / cameraSize;
        bg_1.transform.localScale = new Vector3(bg_SY, bg_SY, 1);
        bg_2.transform.localScale = new Vector3(bg_SY, bg_SY, 1);
        // Screens taller than the reference move both backgrounds up (by 0.15 and 0.26); other
        // screens move them down by the same amounts.
        if (cameraSize > cameraSizeDfl)// 只有一个图片时的对应
        {
            bg_1.transform.position = new Vector3(bg_1.transform.position.x, bg_1.transform.position.y + 0.15f, bg_1.transform.position.z);
            bg_2.transform.position = new Vector3(bg_2.transform.position.x, bg_2.transform.position.y + 0.26f, bg_2.transform.position.z);
        }
        else
        {
            bg_1.transform.position = new Vector3(bg_1.transform.position.x, bg_1.transform.position.y - 0.15f, bg_1.transform.position.z);
            bg_2.transform.position = new Vector3(bg_2.transform.position.x, bg_2.transform.position.y - 0.26f, bg_2.transform.position.z);
        }
    }

    //每场景的适配文件
    public void AdapterScene()
    {
        // Update calls this every frame while the ratio differs, and isChange limits the work to
        // the first call. GameObject.Find needs the "scene" object to exist by then.
        if (isChange)
        {
            bg_3 = GameObject.Find("scene");
            // Here the scale goes the opposite way from AdapterPhone: a y scale of 1 with camera
            // 6.39 gives 6.39 / 5.68 ≈ 1.125. Then 0.25 is added on taller screens and 0.3 on
            // others, and z is reset to 1.
            bg_SY = (cameraSize * bg_3.transform.localScale.y) / cameraSizeDfl;
            if (cameraSize > cameraSizeDfl)
            {
                bg_3.transform.localScale = new Vector3(bg_3.transform.localScale.x, bg_SY + 0.25f, 1);
                bg_3.transform.position = new Vector3(bg_3.transform.position.x, bg_3.transform.position.y + 0.5f, 1);
            }
            else
            {
                bg_3.transform.localScale = new Vector3(bg_3.transform.localScale.x, bg_SY + 0.3f, 1);
                bg_3.transform.position = new Vector3(bg_3.transform.position.x, bg_3.transform.position.y + 0.5f, 1);
            }
            isChange = false;
        }
    }
}

/*
 * Runs a scripted match-three sequence on an 8 by 8 grid of Animal tiles. OnCreateGame builds a
 * fixed layout for the current level. Update turns a press and drag into a swap of neighbouring
 * tiles. AutoGetClear finds runs of three or more, fires special tiles, scores, and refills
 * columns through DelAnimal; each pass that clears something schedules another with Invoke, and
 * the pass that finds nothing reopens input and uses levelCount to pick the next layout.
 * MoveAnimal lets through only the swaps the current step allows, and AutoGetClearEnd reverses
 * swaps that clear nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Learn : MonoBehaviour
{
    /// <summary>
    /// Width-to-height threshold; HandFIT and HandDesFIT compare Screen.width / Screen.height
    /// against it to choose the y used for the hand's start point.
    /// </summary>
    const float fx = 0.5625f;
    public Text m_ScoreText;

    /// <summary>
    /// Grid size in cells, used by the animals array, the layout reads and every scan; cell names
    /// such as "43" stay unique two-character strings only while both sizes are at most 10.
    /// </summary>
    int maxW = 8;
    int maxH = 8;
    /// <summary>
    /// World position of cell (0,0): cell (ax, ay) sits at (ax * animalWidth + mw, ay * animalWidth
    /// + mh), so (4,3) lands at (0.63, -1.67).
    /// </summary>
    float mw = -2.17f;
    float mh = -3.77f;
    /// <summary>
    /// Busy flag; while true Update ignores input. It is set when a swap, swap-back, refresh or
    /// hammer starts, and cleared by OnCreateGame, by the clearing pass that finds nothing, or by
    /// IsMove after a swap-back.
    /// </summary>
    bool isMove = true;
    public GameObject m_Animal_Object;
    GameSceneAnimal m_Animal;
    public GameObject m_GameScreen;
    GameScreen gameScreen;
    /// <summary>
    /// Durations in seconds: the next cascade pass is scheduled moveTime + boomTime + delTime = 1.1
    /// s after the previous one, and falling tiles wait boomTime before their tween starts.
    /// </summary>
    float moveTime = .5f;
    float delTime = 0.3f;
    float boomTime = .3f;
    /// <summary>
    /// Cell pitch in world units, used both to place tiles and, in GetClickPoint, to map a pointer
    /// position back to a cell.
    /// </summary>
    float animalWidth = .7f;
    public Image m_CZMask;
    public Image m_JHMask;
    /// <summary>
    /// Board indexed [ax, ay]; every swap, refill and refresh keeps each tile's ax, ay and name
    /// equal to the slot that holds it.
    /// </summary>
    Animal[,] animals = null;
    GameObject animalPrefab = null;
    /// <summary>
    /// Cascade multiplier: reset to 1 when a swap or hammer starts and raised by one at the end of
    /// each AutoGetClear pass, so the second pass of a cascade scores double.
    /// </summary>
    int contCount = 1;
    /// <summary>
    /// Cell under the press, or (-1,-1) when none; compared with upClick on every frame while the
    /// button is held.
    /// </summary>
    Vector2 downClick = new Vector2(-1, -1);
    /// <summary>
    /// Tiles picked in Update; MoveAnimal writes these fields, not its parameters, back into
    /// animals, so they must hold the same pair it is called with.
    /// </summary>
    Animal animal1 = null, animal2 = null;
    Vector2 upClick = new Vector2(-1, -1);
    bool isClick = false;

    /// <summary>
    /// Result of the latest AutoGetClear pass; AutoGetClearEnd reads it to decide whether a swap
    /// must be undone.
    /// </summary>
    bool isHasDel = false;

    /// <summary>
    /// Pair from the latest swap, read by AutoGetClear for the id-5 state-2 effect and by
    /// AutoGetClearEnd for the swap-back.
    /// </summary>
    Animal moveAn1 = null;
    Animal moveAn2 = null;
    int score = 0;

    /// <summary>
    /// Hammer mode, set by CZAnimal; the next press on cell (4,3) clears that tile.
    /// </summary>
    bool czDel = false;
    Animal CZDelAnimal = null;
    /// <summary>
    /// Swap mode, set by IsChangeAnimal; it lets MoveAnimal move tiles whose isMove is false and
    /// ends after one swap.
    /// </summary>
    bool IsChange = false;
    /// <summary>
    /// Hinder bookkeeping: HinderCount rises when AddHinder or AddHinder1 places one and falls in
    /// DelAnimal when a state 3 or 7 tile is cleared; the other counters only rise.
    /// </summary>
    int MaxHinderCount;
    int HinderCount = 0;
    int IceCount = 0;
    int IceXY;
    int IceIndex;
    int DGCount = 0;
    int SDCount = 0;
    int LLCount = 0;
    /// <summary>
    /// Set at the start of each AutoGetClear pass; the first refill in that pass that gets a
    /// nonzero code from AddHinder1 clears it, so at most one such tile is made per pass.
    /// </summary>
    bool IsHinder;

    Hand hand;
    public GameObject m_HandObejct;

    /// <summary>
    /// Y given to the hand's start point by HandDesFIT; stays -5.3 until HandFIT first changes it.
    /// </summary>
    float desHand = -5.3f;

    public Image m_TimeMask;
    public Image m_Mask;
    public Button m_Hourglass;

    /// <summary>
    /// Step counter. Each clearing pass and a few gated actions raise it; the value seen by the
    /// pass that finds nothing chooses the next level, and MoveAnimal reads it to block or allow
    /// particular swaps.
    /// </summary>
    int levelCount;
    int level = 1;

    /// <summary>
    /// Layouts are indexed [ax, ay], so each inner row is one column from bottom to top, and a
    /// value n loads prefab "Animal/Animal"+n; with maxW 8 only the first eight rows are read. In
    /// level1, cells (3,3) and (4,3) hold 1 while (5,3) and (5,4) hold 2 and 1, so swapping (5,3)
    /// with (5,4) lines up three 1s in row 3.
    /// </summary>
    int[,] level1 = new int[,] {
        { 8, 8, 8, 8, 8, 8, 8, 8 },
        { 8, 8, 8, 8, 8, 8, 8, 8 },
        { 8, 8, 8, 8, 8, 8, 8, 8 },
        { 8, 8, 8, 1, 8, 8, 8, 8 },
        { 8, 8, 8, 1, 8, 8, 8, 8 },
        { 8, 8, 8, 2, 1, 8, 8, 8 },
        { 8, 8, 8, 8, 8, 8, 8, 8 },
        { 8, 8, 8, 8, 8, 8, 8, 8 },
        { 8, 8, 8, 8, 8, 8, 8, 8 } };
    int[,] level2 = new int[,] {
        { 8, 8, 8, 8, 8, 8, 8, 8 },
        { 8, 8, 8, 8, 8, 8, 8, 8 },
        { 8, 8, 8, 8, 8, 8, 8, 8 },
        { 8, 8, 8, 3, 8, 8, 8, 8 },
        { 8, 8, 8, 8, 3, 8, 8, 8 },
        { 8, 8, 8, 3, 8, 8, 8, 8 },
        { 8, 8, 8, 8, 8, 8, 8, 8 },
        { 8, 8, 8, 8, 8, 8, 8, 8 },
        { 8, 8, 8, 8, 8, 8, 8, 8 } };
    int[,] level3 = new int[,] {
        { 8, 8, 8, 8, 8, 8, 8, 8 },
        { 8, 8, 8, 8, 8, 8, 8, 8 },
        { 8, 8, 8, 8, 8, 8, 8, 8 },
        { 8, 8, 8, 3, 8, 8, 8, 8 },
        { 8, 8, 8, 5, 3, 8, 8, 8 },
        { 8, 8, 8, 4, 8, 8, 8, 8 },
        { 8, 8, 8, 3, 8, 8, 8, 8 },
        { 8, 8, 8, 8, 8, 8, 8, 8 },
        { 8, 8, 8, 8, 8, 8, 8, 8 } };
    int[,] level4 = new int[,] {
        { 8, 8, 8, 8, 8, 8, 8, 8 },
        { 8, 8, 8, 8, 8, 8, 8, 8 },
        { 8, 8, 8, 2, 8, 8, 8, 8 },
        { 8, 8, 8, 4, 8, 8, 8, 8 },
        { 8, 8, 8, 3, 4, 8, 8, 8 },
        { 8, 8, 8, 6, 8, 8, 8, 8 },
        { 8, 8, 8, 4, 8, 8, 8, 8 },
        { 8, 8, 8, 8, 8, 8, 8, 8 },
        { 8, 8, 8, 8, 8, 8, 8, 8 } };
    int[,] level5 = new int[,] {
        { 8, 8, 8, 5, 8, 8, 8, 8 },
        { 8, 8, 8, 3, 6, 8, 8, 8 },
        { 8, 8, 8, 1, 3, 8, 8, 8 },
        { 8, 8, 8, 3, 4, 8, 8, 8 },
        { 8, 8, 8, 3, 8, 8, 8, 8 },
        { 8, 8, 8, 6, 8, 8, 8, 8 },
        { 8, 8, 8, 3, 8, 8, 8, 8 },
        { 8, 8, 8, 3, 8, 8, 8, 8 },
        { 8, 8, 8, 1, 8, 8, 8, 8 } };

    /// <summary>
    /// A ratio of at least fx gives -5.0; the second branch is reached only when the ratio is below
    /// fx and gives -5.92.
    /// </summary>
    void HandFIT()
    {
        if ((float)Screen.width / (float)Screen.height >= fx)
        {
            desHand = -5.0f;
        }
        else if ((float)Screen.width / (float)Screen.height <= fx)
        {
            desHand = -5.92f;
        }
    }
    /// <summary>
    /// Returns the position of the scene object named propName with its y replaced by desHand.
    /// HandFIT runs only when the ratio differs from fx, so at exactly fx desHand keeps its current
    /// value. GameObject.Find returns null when no object has that name, and the next line then
    /// throws.
    /// </summary>
    Vector3 HandDesFIT(String propName)
    {
        Vector3 desPosition;
        GameObject obj = GameObject.Find(propName);
        desPosition = obj.transform.position;
        if ((float)Screen.width / (float)Screen.height != fx)
        {

            HandFIT();
        }

        desPosition.y = desHand;
        return desPosition;
    }

    /// <summary>
    /// Hides the masks and the hourglass, caches the components the rest of the script calls (Hand,
    /// GameSceneAnimal, GameScreen, and the AudioSource on this object), then builds the first
    /// layout; OnCreateGame needs hand to be set already.
    /// </summary>
    void Start()
    {
        m_TimeMask.enabled = false;
        m_Hourglass.enabled = false;
        hand = m_HandObejct.GetComponent<Hand>();
        m_CZMask.enabled = false;

        m_JHMask.enabled = false;

        m_Animal = m_Animal_Object.GetComponent<GameSceneAnimal>();
        gameScreen = m_GameScreen.GetComponent<GameScreen>();
        delSound = this.GetComponent<AudioSource>();

        OnCreateGame();
    }

    void Update()
    {
        // Input is read only while GameData.State is 1 and no swap or cascade is running.
        if (GameData.State != 1)
        {
            return;
        }
        if (isMove)
        {
            return;
        }

        // A press records its cell once; isClick stays true while the button is held, so later
        // frames can compare the pointer's current cell with it.
        if (Input.GetMouseButtonDown(0) && !isClick)
        {
            isClick = true;
            downClick = GetClickPoint();
            // In hammer mode a press inside the board acts at once instead of starting a drag.
            if (czDel && !(downClick.x < 0 || downClick.y < 0 || downClick.x >= maxW || downClick.y >= maxH))
            {

                int ax = (int)downClick.x;
                int ay = (int)downClick.y;
                // Only cell (4,3) accepts the hammer; a press elsewhere returns here.
                if (!(ax == 4 && ay == 3))
                {
                    return;
                }
                Animal an = animals[ax, ay];
                CZDelAnimal = an;
                if (an.id == 8)
                {

                    an.SetSD();
                }
                // AutoGetClear must run while czDel is still true, because that flag routes it to
                // the hammer path; czDel is cleared only afterwards.
                contCount = 1;
                AutoGetClear();

                isClick = false;
                czDel = false;
                m_CZMask.enabled = false;
                isMove = true;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            isClick = false;
        }
        // While the button is held, the pointer's cell is compared with the pressed cell; once
        // both are inside the board and differ, the pressed tile is swapped with its neighbour in
        // that direction.
        if (isClick)
        {
            upClick = GetClickPoint();
            if (upClick.x < 0 || upClick.y < 0 || upClick.x >= maxW || upClick.y >= maxH || downClick.x < 0 || downClick.y < 0 || downClick.x >= maxW || downClick.y >= maxH)
            {
                return;
            }
            if (downClick == upClick)
            {
                return;
            }
            contCount = 1;
            // Only direction counts, not distance: pressing (2,2) and dragging to (2,5) still
            // swaps with (2,3). A drag that leaves both the row and the column matches neither
            // branch, so no swap happens.
            if (downClick.x == upClick.x)
            {
                if (downClick.y > upClick.y)
                {
                    int ax = (int)downClick.x;
                    int ay = (int)downClick.y;
                    int ay2 = (int)downClick.y - 1;
                    animal1 = animals[ax, ay];
                    animal2 = animals[ax, ay2];
                    MoveAnimal(animal1, animal2);
                }
                else
                {
                    int ax = (int)downClick.x;
                    int ay = (int)downClick.y;
                    int ay2 = (int)downClick.y + 1;
                    animal1 = animals[ax, ay];
                    animal2 = animals[ax, ay2];
                    MoveAnimal(animal1, animal2);
                }
            }
            else if (downClick.y == upClick.y)
            {
                if (downClick.x > upClick.x)
                {
                    int ax = (int)downClick.x;
                    int ay = (int)downClick.y;
                    int ax2 = (int)downClick.x - 1;
                    animal1 = animals[ax, ay];
                    animal2 = animals[ax2, ay];
                    MoveAnimal(animal1, animal2);
                }
                else
                {
                    int ax = (int)downClick.x;
                    int ay = (int)downClick.y;
                    int ax2 = (int)downClick.x + 1;
                    animal1 = animals[ax, ay];
                    animal2 = animals[ax2, ay];
                    MoveAnimal(animal1, animal2);
                }
            }

            // Reset after any in-board drag to a new cell, so one press gives at most one swap
            // attempt.
            isClick = false;
            downClick = new Vector2(-1, -1);
            upClick = new Vector2(-1, -1);
        }
    }
    /// <summary>
    /// Replaces the whole board with the layout for level, then starts that level's hand animation
    /// and full-screen mask. On later calls the existing tiles are destroyed first and the same
    /// array is refilled.
    /// </summary>
    void OnCreateGame()
    {
        if (animals == null)
        {

            animals = new Animal[maxW, maxH];
        }
        else
        {
            for (int i = 0; i <= animals.GetUpperBound(0); i++)
            {
                for (int j = 0; j <= animals.GetUpperBound(1); j++)
                {
                    Destroy(animals[i, j].gameObject);
                }
            }
        }
        Vector3 v3 = new Vector3(0, 0, 10);
        // Cells are filled row by row: i = 11 gives ax = 3, ay = 1. A level outside 1 to 5 leaves
        // every cell as prefab 8.
        for (int i = 0; i < (maxW * maxH); i++)
        {
            int ax = i % (maxW);
            int ay = i / (maxW);
            int a = 8;

            switch (level)
            {
                case 1:
                    a = level1[ax, ay];
                    break;
                case 2:
                    a = level2[ax, ay];
                    break;
                case 3:
                    a = level3[ax, ay];
                    break;
                case 4:
                    a = level4[ax, ay];
                    break;
                case 5:
                    a = level5[ax, ay];
                    break;
            }

            animalPrefab = Resources.Load("Animal/Animal" + a) as GameObject;
            v3.x = ax * animalWidth + mw;
            v3.y = ay * animalWidth + mh;
            // The tile is created at y = 3 and then placed straight on its cell, with no tween.
            Vector3 v31 = new Vector3(v3.x, 3, 10);

            GameObject animalGo = Instantiate(animalPrefab, v31, Quaternion.identity) as GameObject;
            Animal animalObj = animalGo.GetComponent("Animal") as Animal;
            animalObj.ax = ax;
            animalObj.ay = ay;
            animalGo.transform.position = v3;
            // The name is the two coordinates written together, for example "43" for (4,3);
            // MoveAnimal and ArrayListSort pick out particular cells by these names.
            animalGo.name = "" + ax + ay;
            animals[ax, ay] = animalObj;
        }
        // Input opens as soon as the board is built; the mask enabled below is hidden again by
        // SetMask two or three seconds later.
        isMove = false;
        if (level == 1)
        {
            m_Mask.enabled = true;
            Vector3 vStart = new Vector3(1.33f, -1.4f, 10);
            Vector3 vEnd = new Vector3(1.33f, -2f, 10);
            hand.HandClickMove(vStart, vEnd);

            Invoke("SetMask", 2.0f);
        }
        else if (level == 2)
        {
            m_Mask.enabled = true;
            Vector3 vStart = HandDesFIT("Btn_Hammer");
            Vector3 vEnd = new Vector3(0.53f, -2f, 10);
            hand.HandMove(vStart, vEnd);
            Invoke("SetMask", 2.0f);
        }
        else if (level == 3)
        {
            m_Mask.enabled = true;
            Vector3 vStart = HandDesFIT("Btn_Change");
            Vector3 v = new Vector3(0.55f, -2f, 10);
            Vector3 vEnd = new Vector3(0.55f, -1.25f, 10);

            // Level 3 first snaps the hand to the swap button with a zero-length tween, then plays
            // a click-and-drag over the board.
            iTween.moveTo(hand.gameObject, 0, 0, vStart);
            hand.HandClickMove(v, vEnd, 2);
            Invoke("SetMask", 3.0f);

        }
        else if (level == 4)
        {
            m_Mask.enabled = true;
            Vector3 vStart = HandDesFIT("Btn_Refresh");
            Vector3 vEnd = HandDesFIT("Btn_Refresh");
            hand.HandClickMove(vStart, vEnd);
            Invoke("SetMask", 2.0f);
        }
        else if (level == 5)
        {
            m_Mask.enabled = true;
            Vector3 vStart = new Vector3(-0.85f, -1f, 10);
            Vector3 vEnd = new Vector3(-0.85f, -2f, 10);
            hand.HandClickMove(vStart, vEnd);
            Invoke("SetMask", 2.0f);
        }

    }

    /// <summary>
    /// Maps the pointer to the nearest cell centre using the first camera. For world x = -0.07,
    /// (-0.07 + 2.17) / 0.7 = 3, plus 0.5, floored, gives 3. Points off the board give values below
    /// 0 or at least maxW/maxH, which Update rejects.
    /// </summary>
    Vector2 GetClickPoint()
    {
        Vector3 tmpV3 = Input.mousePosition;
        tmpV3 = Camera.allCameras[0].ScreenToWorldPoint(tmpV3);
        int ax = (int)Mathf.Floor((tmpV3.x - mw) / animalWidth + 0.5f);
        int ay = (int)Mathf.Floor((tmpV3.y - mh) / animalWidth + 0.5f);
        return new Vector2(ax, ay);
    }
    /// <summary>
    /// Swaps two tiles' slots, names and positions, then runs AutoGetClear when the tween ends.
    /// levelCount gates it: at 5 every swap is refused, at 7 only the "23"/"24" pair may swap, and
    /// at 3 only "43"/"44" in swap mode. Tiles whose isMove is false move only in swap mode.
    /// </summary>
    void MoveAnimal(Animal an1, Animal an2)
    {
        if (levelCount == 5)
        {
            return;
        }
        if (an1 == null || an2 == null)
        {
            return;
        }

        // The allowed swap at step 7 raises the counter to 8, which lifts the restriction for
        // later swaps.
        if ((an1.name == "23" && an2.name == "24") || (an2.name == "23" && an1.name == "24"))
        {
            if (levelCount == 7)
            {
                levelCount++;
            }
        }
        else
        {
            if (levelCount == 7)
            {
                return;
            }
        }

        if (!an1.isMove || !an2.isMove)
        {
            if (!IsChange)
            {

                return;
            }
        }


        // Stored before the remaining checks so that AutoGetClear and AutoGetClearEnd see this
        // pair.
        moveAn1 = an1;
        moveAn2 = an2;



        // The "43"/"44" pair passes only at step 3 with swap mode on, which raises the counter to
        // 4; at any other time that pair is refused.
        if ((an1.name == "43" && an2.name == "44") || (an2.name == "43" && an1.name == "44"))
        {
            if (levelCount == 3 && IsChange)
            {
                levelCount++;
            }
            else
            {
                return;
            }
        }
        else
        {
            if (levelCount == 3)
            {
                Debug.Log(an1 + "<>" + an2);
                return;
            }
        }
        isMove = true;
        Vector3 v3 = an1.transform.position;
        Vector3 v31 = an2.transform.position;
        // Coordinates are exchanged first, so the names and array slots written next match each
        // tile's new cell.
        int ax = an1.ax;
        int ay = an1.ay;
        an1.ax = an2.ax;
        an1.ay = an2.ay;
        an2.ax = ax;
        an2.ay = ay;
        an1.name = "" + an1.ax + an1.ay;
        an2.name = "" + an2.ax + an2.ay;
        animals[an2.ax, an2.ay] = animal2;
        animals[an1.ax, an1.ay] = animal1;
        iTween.moveTo(an1.gameObject, moveTime, 0, v31);
        iTween.moveTo(an2.gameObject, moveTime, 0, v3);

        // The clearing pass starts as the tweens end; AutoGetClearEnd is scheduled 0.01 s later so
        // it reads isHasDel from that pass.
        Invoke("AutoGetClear", moveTime);

        // A swap made in swap mode is never undone: the stored pair is dropped and the mode ends
        // after this one use.
        if (IsChange)
        {
            moveAn1 = null;
            moveAn2 = null;
            IsChange = false;
            m_JHMask.enabled = false;
        }
        else
        {
            Invoke("AutoGetClearEnd", moveTime + 0.01f);
        }

    }
    /// <summary>
    /// Runs just after the post-swap pass. If that pass cleared nothing, it tweens the pair back
    /// and keeps input blocked until IsMove fires one move time later.
    /// </summary>
    void AutoGetClearEnd()
    {
        if (!isHasDel)
        {
            isMove = true;
            Debug.Log("没有删除的重新移动回去");
            MoveAnimal2(moveAn1, moveAn2);
            Invoke("IsMove", moveTime);
        }
    }

    /// <summary>
    /// Reopens input after a swap-back.
    /// </summary>
    void IsMove()
    {
        isMove = false;
    }
    /// <summary>
    /// Reverses a swap: reads both positions before the tweens start, then exchanges the tiles'
    /// coordinates, names and array slots.
    /// </summary>
    void MoveAnimal2(Animal an1, Animal an2)
    {
        Vector3 v3 = an1.transform.position;
        Vector3 v31 = an2.transform.position;
        iTween.moveTo(an1.gameObject, moveTime, 0, v31);
        iTween.moveTo(an2.gameObject, moveTime, 0, v3);
        int ax = an1.ax;
        int ax1 = an2.ax;
        int ay = an1.ay;
        int ay1 = an2.ay;
        an1.ax = ax1;
        an1.ay = ay1;
        an2.ax = ax;
        an2.ay = ay;
        an1.name = "" + ax1 + "" + ay1;
        an2.name = "" + ax + "" + ay;
        animals[ax, ay] = an2;
        animals[ax1, ay1] = an1;
    }
    /// <summary>
    /// Tweens a tile to the world position of its current ax, ay after a boomTime delay, so falling
    /// tiles start once the cleared tiles have had time to go.
    /// </summary>
    void MoveAnimal3(Animal an)
    {

        Vector3 v3 = new Vector3(an.ax * animalWidth + mw, an.ay * animalWidth + mh, 10);

        iTween.moveTo(an.gameObject, moveTime, boomTime, v3);
    }
    /// <summary>
    /// One clearing pass. It lists the hammer target, or else the id-5 state-2 effect plus every
    /// horizontal and vertical run of three or more. It widens the list through each state-2
    /// special tile, removes everything with DelAnimal and scores. If something cleared, it plays
    /// the sound, raises levelCount and schedules the next pass; if nothing cleared, it reopens
    /// input and may load the next level.
    /// </summary>
    void AutoGetClear()
    {
        IsHinder = true;
        bool hasClear = false;
        isHasDel = false;
        ArrayList delArrayList = new ArrayList();
        ArrayList eventsDel = new ArrayList();

        // Hammer path: only the chosen tile is listed, and the run scan below is skipped for this
        // pass.
        if (czDel && CZDelAnimal != null)
        {
            czDel = false;
            hasClear = true;
            delArrayList.Add(CZDelAnimal);
            Debug.Log("使用了锤子道具" + CZDelAnimal);
            CZDelAnimal = null;
            Debug.Log("使用了锤子道具2" + CZDelAnimal);
        }
        else
        {


            // When either swapped tile is id 5 in state 2, that tile goes back to state 1 and
            // every tile sharing the other tile's id joins the list; the pair is then dropped so
            // later passes skip this step.
            if (moveAn1 != null && moveAn2 != null)
            {
                if (moveAn1.id == 5 && moveAn1.state == 2)
                {

                    moveAn1.state = 1;
                    hasClear = true;
                    delArrayList.Add(moveAn1);
                    for (int i = 0; i < maxW; i++)
                    {
                        for (int j = 0; j < maxH; j++)
                        {
                            if (GetAnimal(i, j).id == moveAn2.id)
                            {
                                if (delArrayList.IndexOf(GetAnimal(i, j)) == -1)
                                {

                                    delArrayList.Add(GetAnimal(i, j));
                                }

                            }
                        }
                    }

                    moveAn1 = null;
                    moveAn2 = null;
                }
                else if (moveAn2.id == 5 && moveAn2.state == 2)
                {

                    hasClear = true;
                    delArrayList.Add(moveAn2);

                    moveAn2.state = 1;
                    for (int i = 0; i < maxW; i++)
                    {
                        for (int j = 0; j < maxH; j++)
                        {
                            if (GetAnimal(i, j).id == moveAn1.id)
                            {
                                if (delArrayList.IndexOf(GetAnimal(i, j)) == -1)
                                {

                                    delArrayList.Add(GetAnimal(i, j));

                                    if (GetAnimal(i, j).state == 3 || GetAnimal(i, j).state == 4)
                                    {
                                        GetAnimal(i, j).SetState(1);
                                    }
                                }
                            }
                        }
                    }
                    moveAn1 = null;
                    moveAn2 = null;
                }
            }
            // Every cell is tested as a run member, so a run of three is found once from each of
            // its tiles; the IndexOf checks keep each tile in the list only once.
            for (int i = 0; i < maxW; i++)
            {
                for (int j = 0; j < maxH; j++)
                {
                    ArrayList hClear = FindHClear(i, j, true);
                    ArrayList sClear = FindSClear(i, j, true);

                    ArrayList eventsClear = new ArrayList();
                    // Where a row run and a column run cross, tiles that an earlier cell already
                    // listed are taken out, so they are listed again below through eventsClear,
                    // where the four-or-more rule for cell (4,3) applies.
                    if (hClear.Count > 2 && sClear.Count > 2)
                    {

                        Debug.Log(hClear.Count + "<<<" + sClear.Count + "<<<<" + (sClear.Count + hClear.Count));
                        for (int k = 0; k < hClear.Count; k++)
                        {
                            if (delArrayList.IndexOf(hClear[k]) != -1)
                            {

                                delArrayList.Remove(hClear[k]);
                            }
                        }
                        for (int k = 0; k < sClear.Count; k++)
                        {
                            if (delArrayList.IndexOf(sClear[k]) != -1)
                            {

                                delArrayList.Remove(sClear[k]);
                            }
                        }
                    }
                    // Each run found adds 0.3 to the game time through GameScreen; tiles in state
                    // 3 or 4 get SetState(1) as they are collected.
                    if (hClear.Count > 2)
                    {
                        gameScreen.AddTime(0.3f);
                        hasClear = true;
                        for (int k = 0; k < hClear.Count; k++)
                        {
                            if (eventsDel.IndexOf(hClear[k]) == -1)
                            {
                                eventsClear.Add(hClear[k]);
                                Animal tmpAnimal = hClear[k] as Animal;
                                if (tmpAnimal.state == 3 || tmpAnimal.state == 4)
                                {
                                    tmpAnimal.SetState(1);
                                }
                            }
                        }
                    }
                    if (sClear.Count > 2)
                    {
                        gameScreen.AddTime(0.3f);
                        hasClear = true;
                        for (int k = 0; k < sClear.Count; k++)
                        {
                            // The column run skips tiles the row run already put in eventsClear,
                            // so a crossing tile is collected once.
                            if (eventsClear.IndexOf(sClear[k]) == -1 && eventsDel.IndexOf(sClear[k]) == -1)
                            {
                                eventsClear.Add(sClear[k]);
                                Animal tmpAnimal = sClear[k] as Animal;
                                if (tmpAnimal.state == 3 || tmpAnimal.state == 4)
                                {
                                    tmpAnimal.SetState(1);
                                }
                            }
                        }
                    }
                    if (hClear.Count > 2 && sClear.Count > 2)
                    {
                        Debug.Log(eventsClear.Count);
                    }
                    for (int k = 0; k < eventsClear.Count; k++)
                    {
                        Animal tempAnimal1 = eventsClear[k] as Animal;
                        // In a match of four or more, the tile at cell (4,3) is kept, marked state
                        // 2 and listed in eventsDel, so it is not cleared. Later runs in this
                        // pass skip it.
                        if (tempAnimal1.name == "43" && eventsClear.Count > 3)
                        {
                            if (tempAnimal1.state != 2)
                            {

                                eventsDel.Add(tempAnimal1);
                                tempAnimal1.state = 2;
                            }
                        }
                        else
                        {
                            if (delArrayList.IndexOf(eventsClear[k]) == -1)
                            {
                                delArrayList.Add(eventsClear[k]);
                            }
                        }

                    }
                }
            }

        }

        bool isSceneAnimalDel = false;

        // The loop re-reads Count, so special tiles added by another tile's blast are handled in
        // the same pass. A state-2 tile acts by id: 1 clears its row, 2 its column, 3 adds 20 to
        // the time, 4 its four neighbours, 5 every id-5 tile, and 6 the 3 by 3 block around it.
        for (int k = 0; k < delArrayList.Count; k++)
        {
            Animal arr = delArrayList[k] as Animal;
            if (arr.state == 2)
            {
                switch (arr.id)
                {
                    case 1:

                        GameObject teXiao = Resources.Load("Animal/TeXiao") as GameObject;
                        Vector3 vv3 = new Vector3(0, arr.transform.position.y, 10);
                        Vector3 vv32 = new Vector3(0, 0, 270);
                        GameObject te = Instantiate(teXiao, vv3, Quaternion.identity) as GameObject;
                        te.transform.Rotate(vv32);

                        // Reads animals[n, arr.ay] for n below maxH, which covers the whole row
                        // because the board is square.
                        for (int n = 0; n < maxH; n++)
                        {
                            Animal tmpAnimal = animals[n, arr.ay];
                            if (delArrayList.IndexOf(tmpAnimal) == -1)
                            {
                                delArrayList.Add(tmpAnimal);
                            }
                        }
                        score += 40 * contCount;
                        break;
                    case 2:
                        GameObject teXiao1 = Resources.Load("Animal/TeXiao") as GameObject;

                        Vector3 vv31 = new Vector3(arr.transform.position.x, -1.2f, 10);

                        Instantiate(teXiao1, vv31, Quaternion.identity);
                        for (int n = 0; n < maxH; n++)
                        {
                            Animal tmpAnimal = animals[arr.ax, n];
                            if (delArrayList.IndexOf(tmpAnimal) == -1)
                            {
                                delArrayList.Add(tmpAnimal);
                            }
                        }
                        score += 40 * contCount;
                        break;
                    case 3:
                        gameScreen.AddTime(20);
                        score += 40 * contCount;
                        break;
                    case 4:
                        score += 25 * contCount;
                        if (arr.ax - 1 >= 0)
                        {
                            Animal tmpAnimal = animals[arr.ax - 1, arr.ay];
                            if (delArrayList.IndexOf(tmpAnimal) == -1)
                            {
                                delArrayList.Add(tmpAnimal);
                            }
                        }
                        if (arr.ax + 1 < maxW)
                        {
                            Animal tmpAnimal = animals[arr.ax + 1, arr.ay];
                            if (delArrayList.IndexOf(tmpAnimal) == -1)
                            {
                                delArrayList.Add(tmpAnimal);
                            }
                        }
                        if (arr.ay - 1 >= 0)
                        {
                            Animal tmpAnimal = animals[arr.ax, arr.ay - 1];
                            if (delArrayList.IndexOf(tmpAnimal) == -1)
                            {
                                delArrayList.Add(tmpAnimal);
                            }
                        }
                        if (arr.ay + 1 < maxH)
                        {
                            Animal tmpAnimal = animals[arr.ax, arr.ay + 1];
                            if (delArrayList.IndexOf(tmpAnimal) == -1)
                            {
                                delArrayList.Add(tmpAnimal);
                            }
                        }

                        break;
                    case 5:
                        for (int i = 0; i < maxW; i++)
                        {
                            for (int j = 0; j < maxH; j++)
                            {
                                if (GetAnimal(i, j).id == 5)
                                {
                                    if (delArrayList.IndexOf(GetAnimal(i, j)) == -1)
                                    {

                                        delArrayList.Add(GetAnimal(i, j));
                                    }

                                }
                            }
                        }
                        // Scores 10 for each tile in the whole list so far, times contCount: 12
                        // listed tiles in the second cascade pass give 240.
                        score += 10 * (delArrayList.Count) * contCount;
                        break;
                    case 6:
                        score += 45 * contCount;

                        // Bounds are clamped to the board, so a tile at (0,0) clears the 2 by 2
                        // block from (0,0) to (1,1).
                        int minx = arr.ax - 1;
                        int miny = arr.ay - 1;
                        int maxx = arr.ax + 1;
                        int maxy = arr.ay + 1;
                        if (minx < 0)
                        {
                            minx = 0;
                        }
                        if (miny < 0)
                        {
                            miny = 0;
                        }
                        if (maxx >= maxH)
                        {
                            maxx = maxH - 1;
                        }
                        if (maxy >= maxH)
                        {
                            maxy = maxH - 1;
                        }

                        for (; minx <= maxx; minx++)
                        {
                            for (int miny1 = miny; miny1 <= maxy; miny1++)
                            {
                                if (delArrayList.IndexOf(GetAnimal(minx, miny1)) == -1)
                                {
                                    delArrayList.Add(GetAnimal(minx, miny1));
                                }
                            }
                        }

                        arr.state = 1;
                        break;
                }
            }
        }

        // If any listed tile has the id held in GameData.AnimalIndex, this pass scores 20 per tile
        // instead of 10.
        for (int i = 0; i < delArrayList.Count; i++)
        {
            Animal arr = delArrayList[i] as Animal;
            if (arr.id == GameData.AnimalIndex)
            {

                isSceneAnimalDel = true;
            }
        }

        // Deletion runs in list order; each DelAnimal shifts the tiles above down and updates
        // their ay, so later entries still point to their current cells.
        for (int k = 0; k < delArrayList.Count; k++)
        {
            Animal arr = delArrayList[k] as Animal;
            DelAnimal(arr);
        }

        // A pass that clears nothing ends the cascade: the multiplier goes back to 1, input
        // reopens, and levelCount picks the next step. Counter values 1, 3, 5 and 7 load levels 2
        // to 5, and 10 shows the hourglass; any other value leaves the level unchanged.
        if (!hasClear)
        {
            if (IsHasDelAnimal())
            {
            }
            else
            {
                Debug.Log("已经没有可以删除的了");
            }
            contCount = 1;

            isMove = false;
            Debug.Log(levelCount);
            switch (levelCount)
            {
                case 1:
                    level = 2;
                    OnCreateGame();
                    break;
                case 3:
                    level = 3;
                    OnCreateGame();
                    break;
                case 5:
                    level = 4;
                    OnCreateGame();
                    break;
                case 7:
                    level = 5;
                    OnCreateGame();
                    break;
                case 10:
                    level = 6;
                    ShowTime();
                    break;
            }
        }
        else
        {
            // Something cleared, so another pass is scheduled 1.1 s later to catch runs formed by
            // falling tiles.
            delSound.Play();
            isClick = false;
            levelCount++;
            m_Animal.PlayAnimal();
            Invoke("AutoGetClear", moveTime + boomTime + delTime);
        }
        // Base score for every listed tile: three tiles in the first pass give 3 × 10 × 1 = 30,
        // and three more in the next pass give 3 × 10 × 2 = 60.
        if (isSceneAnimalDel)
        {
            score += delArrayList.Count * 20 * contCount;
        }
        else
        {
            score += delArrayList.Count * 10 * contCount;
        }
        // The score is held in this script and copied into GameData on every pass, including
        // passes that clear nothing.
        GameData.score = score;
        if (GameData.score > GameData.maxScore)
        {
            // 如果最后的分数大于最大分数  然后替代
            GameData.maxScore = GameData.score;
            GameData.SetMaxScore(GameData.maxScore);
        }
        m_ScoreText.text = "" + GameData.score;
        // Recorded at the end so that AutoGetClearEnd, which fires 0.01 s after a post-swap pass,
        // sees this pass's outcome.
        isHasDel = hasClear;
        contCount++;


    }
    void GetClear()
    {
    }
    void ChangeAnimal()
    {
        isMove = false;
    }
    /// <summary>
    /// Plain array access; callers must keep ax within 0..maxW-1 and ay within 0..maxH-1.
    /// </summary>
    Animal GetAnimal(int ax, int ay)
    {
        return animals[ax, ay];
    }
    /// <summary>
    /// Makes a refill tile at (ax, ay), named from its coordinates. value is set to 2 before it is
    /// read, so id always becomes 8 and the random id computed first is replaced. DelAnimal passes
    /// ay = maxH, one row above the board, and then lowers it.
    /// </summary>
    Animal CreateAnimal(int ax, int ay, int value = 0)
    {
        Animal animal;
        int id = 1 + (int)(UnityEngine.Random.value * 6f);
        value = 2;
        if (id > 6)
        {
            id = 6;
        }
        if (value > 0)
        {
            id = 6 + value;
        }
        animalPrefab = Resources.Load("Animal/Animal" + id) as GameObject;
        Vector3 v3 = new Vector3(ax * animalWidth + mw, ay * animalWidth + mh, 10);
        GameObject animalGo = Instantiate(animalPrefab, v3, Quaternion.identity) as GameObject;
        animal = animalGo.GetComponent("Animal") as Animal;
        animal.ax = ax;
        animal.ay = ay;
        animal.name = "" + animal.ax + animal.ay;
        return animal;
    }
    /// <summary>
    /// Returns the horizontal run of same-id tiles through (ax, ay): the start tile first, then its
    /// left and right neighbours. A start tile in state 7 or 8 gives an empty list. With ids
    /// 1,1,1,2 at x 0..3, a call at (1, y) returns three tiles. Each neighbour added gets isSelect
    /// set.
    /// </summary>
    ArrayList FindHClear(int ax, int ay, bool isAuto = false)
    {
        Animal an = animals[ax, ay];
        ArrayList clearList = new ArrayList();
        if (an.state == 7 || an.state == 8)
        {
            return clearList;
        }
        clearList.Add(an);
        int x = ax;
        int y = ay;
        while (x > 0)
        {
            x--;
            if (GetAnimal(x, y).id != an.id)
            {
                break;
            }
            GetAnimal(x, y).isSelect = true;
            clearList.Add(GetAnimal(x, y));
        }
        x = ax;
        while (x < maxW - 1)
        {
            x++;
            if (GetAnimal(x, y).id != an.id)
            {
                break;
            }
            GetAnimal(x, y).isSelect = true;
            clearList.Add(GetAnimal(x, y));
        }
        return clearList;
    }
    /// <summary>
    /// Vertical counterpart of FindHClear along column ax; it does not set isSelect, and a start
    /// tile in state 7 or 8 gives an empty list.
    /// </summary>
    ArrayList FindSClear(int ax, int ay, bool isAuto = false)
    {
        Animal an = animals[ax, ay];
        ArrayList clearList = new ArrayList();
        if (an.state == 7 || an.state == 8)
        {
            return clearList;
        }
        clearList.Add(an);
        int x = ax;
        int y = ay;
        while (y > 0)
        {
            y--;
            if (GetAnimal(x, y).id != an.id)
            {
                break;
            }
            clearList.Add(GetAnimal(x, y));
        }
        y = ay;
        while (y < maxH - 1)
        {
            y++;
            if (GetAnimal(x, y).id != an.id)
            {
                break;
            }
            clearList.Add(GetAnimal(x, y));
        }
        return clearList;
    }
    /// <summary>
    /// Handles one listed tile by its state. States 1, 2 and 7 delete it: the tiles above drop one
    /// cell and a new tile is made above the board and slides into the top cell, so deleting (2,5)
    /// moves (2,6) to 5 and (2,7) to 6, and the new tile fills (2,7). States 3, 4 and 8 stay in
    /// place with SetState(1) or SetSD and earn 50.
    /// </summary>
    void DelAnimal(Animal animal)
    {
        if (animal.state == 1 || animal.state == 2 || animal.state == 7)
        {
            if (animal.state == 7)
            {
                HinderCount--;
                score += 50;
            }
            animal.DelMySelf();
            // AddHinder1 is drawn for every deletion, but only the first nonzero code in a pass,
            // while IsHinder is still set, is passed to CreateAnimal.
            int hinder = AddHinder1();
            Animal newAnimal;
            if (hinder > 0 && IsHinder)
            {
                IsHinder = false;
                newAnimal = CreateAnimal(animal.ax, maxH, hinder);
            }
            else
            {
                newAnimal = CreateAnimal(animal.ax, maxH, 0);
            }
            // The new tile starts at maxH, so it ends up in maxH - 1, the top cell, which the
            // shift below has vacated.
            newAnimal.ay--;
            // Runs from the deleted cell upward, so each tile's new slot has already been freed by
            // the tile before it.
            for (int j = animal.ay + 1; j < maxH; j++)
            {
                Animal upAnimal = animals[animal.ax, j];
                upAnimal.ay--;
                animals[upAnimal.ax, upAnimal.ay] = upAnimal;
                upAnimal.name = "" + upAnimal.ax + upAnimal.ay;
                MoveAnimal3(upAnimal);
            }
            animals[newAnimal.ax, newAnimal.ay] = newAnimal;
            newAnimal.name = "" + newAnimal.ax + "" + newAnimal.ay;
            MoveAnimal3(newAnimal);
        }
        else if (animal.state == 3 || animal.state == 4)
        {
            if (animal.state == 3)
            {
                HinderCount--;
            }
            score += 50;
            animal.SetState(1);
        }
        else if (animal.state == 8)
        {
            score += 50;
            animal.SetSD();
        }
    }
    /// <summary>
    /// Reports whether some single swap could make a run. It tries four window shapes in turn (four
    /// in a column, four in a row, 3 by 2 blocks, 2 by 3 blocks), and any window scoring 3 or more
    /// returns true. The ranges stop where a window would leave the board; a column window starts
    /// no higher than maxH - 4.
    /// </summary>
    bool IsHasDelAnimal()
    {
        for (int i = 0; i < maxW; i++)
        {
            for (int j = 0; j < maxH - 3; j++)
            {
                int count = getAnimalCount1(i, j);
                if (count >= 3)
                {
                    return true;
                }
            }
        }
        for (int i = 0; i < maxW - 3; i++)
        {
            for (int j = 0; j < maxH; j++)
            {
                int count = getAnimalCount2(i, j);
                if (count >= 3)
                {
                    return true;
                }
            }
        }
        for (int i = 0; i < maxW - 2; i++)
        {
            for (int j = 0; j < maxH - 1; j++)
            {
                int count = getAnimalCount(i, j);
                if (count >= 3)
                {
                    Debug.Log(count + "x:" + i + "y:" + j);
                    return true;
                }
            }
        }
        for (int i = 0; i < maxW - 1; i++)
        {
            for (int j = 0; j < maxH - 2; j++)
            {
                int count = getAnimalCount3(i, j);
                if (count >= 3)
                {
                    Debug.Log(count + "x:" + i + "y:" + j);
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Scores a vertical window of four cells from (i, j). Any id 7 or 8 or immovable tile gives 0,
    /// which also keeps idCounts indexed within ids 1..6. If one id fills three cells and the
    /// fourth tile differs, the result is 4: ids 1,1,2,1 count three 1s, and the 2 is the tile to
    /// swap out. Four equal ids give 0.
    /// </summary>
    int getAnimalCount1(int i, int j)
    {
        int result = 0;
        int[] idCounts = new int[6];
        Animal[] group = new Animal[4];
        int index = 0;
        for (int y = j; y < j + 4; y++)
        {
            Animal an = GetAnimal(i, y);
            if (an.id == 7 || an.id == 8 || !an.isMove)
            {
                return 0;
            }
            group[index] = an;
            index++;
            idCounts[an.id - 1]++;
        }
        int maxCount = 0;
        int maxId = -1;
        for (int k = 0; k < idCounts.Length; k++)
        {
            if (idCounts[k] > maxCount)
            {
                maxCount = idCounts[k];
                maxId = k + 1;
            }
        }
        if (maxCount > 2)
        {
            for (int k = 0; k < group.Length; k++)
            {
                Animal an = group[k];
                if (an.id != maxId)
                {
                    if (!an.isMove)
                    {
                        return 0;
                    }
                    result = 4;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Horizontal twin of getAnimalCount1, over four cells from (i, j) along row j.
    /// </summary>
    int getAnimalCount2(int i, int j)
    {
        int result = 0;
        int[] idCounts = new int[6];
        Animal[] group = new Animal[4];
        int index = 0;
        for (int x = i; x < i + 4; x++)
        {
            Animal an = GetAnimal(x, j);
            if (an.id == 7 || an.id == 8 || !an.isMove)
            {
                return 0;
            }
            group[index] = an;
            index++;
            idCounts[an.id - 1]++;
        }
        int maxCount = 0;
        int maxId = -1;
        for (int k = 0; k < idCounts.Length; k++)
        {
            if (idCounts[k] > maxCount)
            {
                maxCount = idCounts[k];
                maxId = k + 1;
            }
        }
        if (maxCount > 2)
        {
            for (int k = 0; k < group.Length; k++)
            {
                Animal an = group[k];
                if (an.id != maxId)
                {
                    if (!an.isMove)
                    {
                        return 0;
                    }
                    result = 4;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Scores a 3 by 2 block (columns i..i+2, rows j and j+1) for a swap across its two rows. The
    /// most common id needs three tiles in three different columns; the tile alone in its row is
    /// the target, and its vertical neighbour must be movable. With row j ids 1,3,1 and row j+1 ids
    /// 2,1,2, the target is (i+1, j+1) and its neighbour (i+1, j) holds 3, so swapping them makes
    /// 1,1,1 and 4 is returned.
    /// </summary>
    int getAnimalCount(int i, int j)
    {
        int[] idCounts = new int[6];
        Animal[] group = new Animal[6];
        int index = 0;
        for (int x = i; x <= i + 2; x++)
        {
            Animal an = GetAnimal(x, j);
            if (an.id == 7 || an.id == 8 || !an.isMove)
            {
                return 0;
            }
            idCounts[an.id - 1]++;
            group[index] = an;
            index++;
        }
        for (int x = i; x <= i + 2; x++)
        {
            Animal an = GetAnimal(x, j + 1);
            if (an.id == 7 || an.id == 8 || !an.isMove)
            {
                return 0;
            }
            idCounts[an.id - 1]++;
            group[index] = an;
            index++;
        }
        int maxCount = 0;
        int maxId = -1;
        for (int k = 0; k < idCounts.Length; k++)
        {
            if (idCounts[k] > maxCount)
            {
                maxCount = idCounts[k];
                maxId = k + 1;
            }
        }
        if (maxCount < 3)
        {
            return 0;
        }
        ArrayList sameList = new ArrayList();
        for (int k = 0; k < group.Length; k++)
        {
            Animal an = group[k];
            if (an.id == maxId)
            {
                sameList.Add(an);
            }
        }
        ArrayList lineList = new ArrayList();
        ArrayList lineIndexes = new ArrayList();
        for (int k = 0; k < sameList.Count; k++)
        {
            Animal an = sameList[k] as Animal;
            // Keeps the first matching tile for each column, in reading order, with row j read
            // first.
            if (lineIndexes.IndexOf(an.ax) == -1)
            {
                lineList.Add(an);
                lineIndexes.Add(an.ax);
            }
        }
        if (lineList.Count < 3)
        {
            return 0;
        }
        if (lineList.Count > 3)
        {
            return 4;
        }
        ArrayList firstList = new ArrayList();
        ArrayList secondList = new ArrayList();
        for (int k = 0; k < lineList.Count; k++)
        {
            Animal an = lineList[k] as Animal;
            if (an.ay == j)
            {
                firstList.Add(an);
            }
            else
            {
                secondList.Add(an);
            }
        }
        // offset is -1 when the target is in row j+1, so its neighbour is below it, and +1 when
        // the target is in row j, so its neighbour is above it.
        int offset = -1;
        Animal target = secondList[0] as Animal;
        if (firstList.Count == 1)
        {
            offset = 1;
            target = firstList[0] as Animal;
        }
        Animal neighbour = GetAnimal(target.ax, target.ay + offset);
        if (neighbour.id == 7 || neighbour.id == 8 || !neighbour.isMove)
        {
            return 0;
        }
        return 4;
    }
    /// <summary>
    /// Column-wise version of getAnimalCount: a 2 by 3 block of columns i and i+1 and rows j..j+2,
    /// needing three matching tiles in distinct rows, and checking the lone tile's horizontal
    /// neighbour.
    /// </summary>
    int getAnimalCount3(int i, int j)
    {
        int[] idCounts = new int[6];
        Animal[] group = new Animal[6];
        int index = 0;
        for (int y = j; y <= j + 2; y++)
        {
            Animal an = GetAnimal(i, y);
            if (an.id == 7 || an.id == 8 || !an.isMove)
            {
                return 0;
            }
            idCounts[an.id - 1]++;
            group[index] = an;
            index++;
        }
        for (int y = j; y <= j + 2; y++)
        {
            Animal an = GetAnimal(i + 1, y);
            if (an.id == 7 || an.id == 8 || !an.isMove)
            {
                return 0;
            }
            idCounts[an.id - 1]++;
            group[index] = an;
            index++;
        }
        int maxCount = 0;
        int maxId = -1;
        for (int k = 0; k < idCounts.Length; k++)
        {
            if (idCounts[k] > maxCount)
            {
                maxCount = idCounts[k];
                maxId = k + 1;
            }
        }
        if (maxCount < 3)
        {
            return 0;
        }
        ArrayList sameList = new ArrayList();
        for (int k = 0; k < group.Length; k++)
        {
            Animal an = group[k];
            if (an.id == maxId)
            {
                sameList.Add(an);
            }
        }
        ArrayList lineList = new ArrayList();
        ArrayList lineIndexes = new ArrayList();
        for (int k = 0; k < sameList.Count; k++)
        {
            Animal an = sameList[k] as Animal;
            if (lineIndexes.IndexOf(an.ay) == -1)
            {
                lineList.Add(an);
                lineIndexes.Add(an.ay);
            }
        }
        if (lineList.Count < 3)
        {
            return 0;
        }
        if (lineList.Count > 3)
        {
            Debug.Log("这个是四个的可以删除");
            return 4;
        }
        ArrayList firstList = new ArrayList();
        ArrayList secondList = new ArrayList();
        for (int k = 0; k < lineList.Count; k++)
        {
            Animal an = lineList[k] as Animal;
            Debug.Log(an);
            if (an.ax == i)
            {
                firstList.Add(an);
            }
            else
            {
                secondList.Add(an);
            }
        }
        int offset = -1;
        Animal target = secondList[0] as Animal;
        if (firstList.Count == 1)
        {
            offset = 1;
            target = firstList[0] as Animal;
        }
        Animal neighbour = GetAnimal(target.ax + offset, target.ay);
        if (neighbour.id == 7 || neighbour.id == 8 || !neighbour.isMove)
        {
            Debug.Log("虽然符合但是不能移动");
            return 0;
        }
        Debug.Log("要切换的" + target);
        return 4;
    }
    /// <summary>
    /// Refresh button, active only at level 4. It raises step 5 to 6 before the busy and gold
    /// checks. It then lays every tile back in column order after ArrayListSort has moved the tiles
    /// named "23" and "53" into list slots 35 and 36, and runs a clearing pass when the tweens end.
    /// </summary>
    public void ResetAnimals()
    {
        if (level != 4)
        {
            return;
        }

        if (levelCount == 5)
        {
            levelCount++;
        }
        if (isMove)
        {
            return;
        }
        // When GameData.MinusGold(6) returns true, the buy screen opens and the board is left as
        // it is.
        if (GameData.MinusGold(6))
        {
            gameScreen.ShowBuyScreen();
            return;
        }

        isMove = true;
        ArrayList allAnimal = new ArrayList();
        for (int i = 0; i < maxW; i++)
        {
            for (int j = 0; j < maxH; j++)
            {
                allAnimal.Add(GetAnimal(i, j));
            }
        }
        ArrayListSort(allAnimal);

        // List slot ind maps to cell (ind / maxH, ind % maxH), so slot 35 is (4,3) and slot 36 is
        // (4,4); tiles that were not swapped return to their own cells.
        int ind = 0;
        for (int i = 0; i < maxW; i++)
        {
            for (int j = 0; j < maxH; j++)
            {
                Animal an = allAnimal[ind] as Animal;
                an.ax = i;
                an.ay = j;
                Vector3 v3 = new Vector3(an.ax * animalWidth + mw, an.ay * animalWidth + mh, 10);

                iTween.moveTo(an.gameObject, moveTime, 0, v3);
                animals[i, j] = an;
                ind++;
            }
        }
        Invoke("AutoGetClear", moveTime);
    }
    /// <summary>
    /// Each tile named "23" or "53" is exchanged with the tile in slot 35 or 36 respectively; with
    /// maxH 8 they start in slots 19 and 43.
    /// </summary>
    void ArrayListSort(ArrayList allAnimal)
    {
        for (int i = 0, absSize = allAnimal.Count; i < absSize; i++)
        {
            UnityEngine.Object gameObject = allAnimal[i] as UnityEngine.Object;
            if (gameObject.name == "23")
            {
                ArraySwap(allAnimal, i, 35);
            }
            if (gameObject.name == "53")
            {
                ArraySwap(allAnimal, i, 36);
            }
        }
    }
    void ArraySwap(ArrayList allAnimal, int i, int j)
    {
        object tmpObj = allAnimal[i];
        allAnimal[i] = allAnimal[j];
        allAnimal[j] = tmpObj;
    }
    /// <summary>
    /// Hammer button, level 2 only. An active swap mode is cancelled, with MinusGold(-6) called for
    /// it. Then 6 gold is charged, and if that succeeds czDel and its mask are turned on for the
    /// next press.
    /// </summary>
    public void CZAnimal()
    {
        Debug.Log("level" + level);
        if (level != 2)
        {
            return;
        }
        if (IsChange)
        {
            GameData.MinusGold(-6);
            m_JHMask.enabled = false;

            IsChange = false;
        }

        if (GameData.MinusGold(6))
        {
            gameScreen.ShowBuyScreen();
            return;
        }

        czDel = true;
        m_CZMask.enabled = true;

    }
    /// <summary>
    /// Swap-mode button, level 3 only. It mirrors CZAnimal: it cancels hammer mode the same way
    /// before charging, then sets IsChange and its mask.
    /// </summary>
    public void IsChangeAnimal()
    {
        Debug.Log("AAAAAAAAAAAA" + levelCount);
        Debug.Log("level" + level);
        if (level != 3)
        {
            return;
        }

        if (czDel)
        {
            GameData.MinusGold(-6);
            m_CZMask.enabled = false;

            czDel = false;
        }

        if (GameData.MinusGold(6))
        {
            gameScreen.ShowBuyScreen();
            return;
        }
        IsChange = true;
        m_JHMask.enabled = true;
    }
    /// <summary>
    /// Returns at once while HinderCount is at or above MaxHinderCount. Otherwise a 0.4 chance lets
    /// it act: a second draw in [0.6, 0.95) sets a random cell to state 3, and a draw of 0.95 or
    /// more starts a state-4 line through SetIce after moveTime, but only when no tile is already
    /// in state 4.
    /// </summary>
    void AddHinder()
    {
        int time = (int)(gameScreen.allTime / 60);
        if (time == 2)
        {
            MaxHinderCount = (int)(maxH * maxH * 0.1);
        }
        if (time == 1)
        {
            MaxHinderCount = (int)(maxH * maxH * 0.2);
        }
        if (time == 0)
        {
            MaxHinderCount = (int)(maxH * maxH * 0.3);
        }
        if (time == 3)
        {
            MaxHinderCount = 0;
        }
        MaxHinderCount = 0;
        if (HinderCount >= MaxHinderCount)
        {
            return;
        }

        if (UnityEngine.Random.value < 0.4f)
        {
            IceCount = 0;
            // Any state-4 tile sets IceCount to 5, which blocks a second line in the branch below.
            for (int j = 0; j < maxW; j++)
            {
                for (int i = 0; i < maxH; i++)
                {
                    Animal obj = GetAnimal(i, j);
                    if (obj.state == 4)
                    {
                        IceCount = 5;
                    }
                }
            }
            float ran = UnityEngine.Random.value;
            if (ran >= 0.6 && ran < 0.95)
            {
                HinderCount++;
                LLCount++;
                int randomX = UnityEngine.Random.Range(0, maxW);
                int randomY = UnityEngine.Random.Range(0, maxH);
                animals[randomX, randomY].SetState(3);
            }
            else if (ran >= 0.95)
            {
                if (IceCount < 1)
                {

                    HinderCount++;
                    IceCount++;
                    if (UnityEngine.Random.value > 0.5)
                    {

                        IceXY = 1;
                    }
                    else
                    {

                        IceXY = 2;
                    }
                    Invoke("SetIce", moveTime);
                }
            }
        }
    }
    /// <summary>
    /// Puts a whole line into state 4: IceXY 1 picks column IceIndex, and 2 picks row IceIndex.
    /// </summary>
    void SetIce()
    {

        IceIndex = UnityEngine.Random.Range(0, maxH);
        for (int i = 0; i < maxH; i++)
        {
            if (IceXY == 1)
            {
                animals[IceIndex, i].SetState(4);
            }
            else
            {
                animals[i, IceIndex].SetState(4);
            }
        }


    }
    /// <summary>
    /// Draws a hinder code for the next refill tile. It returns 1 or 2 when a first draw is under
    /// 0.5, HinderCount is below MaxHinderCount, and a second draw is under 0.3 (for 1) or in [0.3,
    /// 0.5) (for 2); otherwise it returns 0.
    /// </summary>
    int AddHinder1()
    {
        int time = (int)(gameScreen.allTime / 60);
        if (time == 2)
        {
            MaxHinderCount = (int)(maxH * maxH * 0.1);
        }
        if (time == 1)
        {
            MaxHinderCount = (int)(maxH * maxH * 0.2);
        }
        if (time == 0)
        {
            MaxHinderCount = (int)(maxH * maxH * 0.3);
        }

        MaxHinderCount = 0;
        if (time == 3)
        {
            MaxHinderCount = 0;
        }
        if (UnityEngine.Random.value < 0.5f)
        {
            if (HinderCount < MaxHinderCount)
            {
                float ran = UnityEngine.Random.value;
                if (ran < 0.3)
                {
                    HinderCount++;
                    DGCount++;
                    return 1;
                }
                else if (ran < 0.5 && ran >= 0.3)
                {
                    HinderCount++;
                    SDCount++;
                    return 2;
                }
            }
        }

        return 0;
    }
    /// <summary>
    /// Hides the full-screen mask; OnCreateGame invokes it a few seconds after the hand animation
    /// starts.
    /// </summary>
    void SetMask()
    {
        m_Mask.enabled = false;
    }
    /// <summary>
    /// Final step: shows the hourglass button and its mask and plays a hand click over the button.
    /// </summary>
    void ShowTime()
    {
        Debug.Log("AAAAAAAAAAAAAAAAAAAA");
        m_Hourglass.enabled = true;
        m_TimeMask.enabled = true;
        Vector3 vStart = HandDesFIT("Btn_Hourglass");
        hand.HandClick(vStart);
    }
    /// <summary>
    /// Hourglass action. Only the default 60 charges 6 gold, opening the buy screen when MinusGold
    /// returns true; any other value is free. In either case 60 is added to the game time, the
    /// hourglass is hidden, and the Game scene loads half a second later.
    /// </summary>
    public void AddTime(float time = 60)
    {
        if (time == 60)
        {
            if (GameData.MinusGold(6))
            {
                gameScreen.ShowBuyScreen();
                return;
            }
        }

        Debug.Log("时间增加" + time);
        gameScreen.AddTime(60);
        m_Hourglass.enabled = false;
        m_TimeMask.enabled = false;
        Invoke("LoadGame", 0.5f);
    }
    /// <summary>
    /// Stores 99 under the PlayerPrefs key "IsFrist", then loads the scene named "Game".
    /// </summary>
    void LoadGame()
    {
        PlayerPrefs.SetInt("IsFrist", 99);
        Application.LoadLevel("Game");
    }
    /// <summary>
    /// Played once for each clearing pass that removes tiles; Start takes it from this object.
    /// </summary>
    AudioSource delSound;
}

/*
 * Animates a sprite object through frame sets chosen by its integer state. Start creates two
 * hidden child overlays from Resources and builds two sprite arrays from numbered textures. Update
 * then either plays the first set once per interval countdown (state 1) or loops the second set
 * (state 2). SetState shows the overlay for state 3 or 4 and hides the previous one using the
 * state it remembers. DelMySelf shrinks the object, spawns an effect and destroys it.
 */
using UnityEngine;

public class Animal : MonoBehaviour {
	float oldJG;
	private float oldTime;
	public int state = 2;
	private int oldState = 1;
	public int id = 1;
	public int m_ZC = 2;
	public int m_JN = 3;
	public string m_SName = "yang";
	public float jgTime = 10;
	public float time = 0.05f;
	private int m_frame;
	public  int ax;
	public  int ay;
	public bool isSelect;
	protected Sprite[] zcSprite;
	protected Sprite[] jnSprite;
	protected Sprite jsSprite;
	protected Sprite bkSprite;
	protected bool isPlay;
	protected GameObject LaoLong;
	protected GameObject BingKuai;

	SpriteRenderer m_sprite;
	public bool isDel;
	public bool isMove;
	// Use this for initialization
	void Start () {
		Object obj = Resources.Load ("Animal/LL");
		 LaoLong = (GameObject)Instantiate (obj, gameObject.transform.position, Quaternion.identity);
		LaoLong.gameObject.SetActive(false);
		LaoLong.gameObject.transform.SetParent(gameObject.transform);


		Object obj2 = Resources.Load ("Animal/BK");
		BingKuai = (GameObject)Instantiate (obj2, gameObject.transform.position, Quaternion.identity);
		BingKuai.gameObject.SetActive(false);
		BingKuai.gameObject.transform.SetParent(gameObject.transform);


		jgTime = Random.value*10;
		jgTime = 1000000;
		// oldJG and oldTime keep the starting countdown values so that each finished cycle can
		// restart from them.
		oldJG = jgTime;
		oldTime = time;
		Vector3 scale = new Vector3 (0.85f, 0.85f, 1);
		transform.localScale = scale;
		m_sprite = gameObject.GetComponent<SpriteRenderer>();
		m_sprite.sortingOrder = -3;
		zcSprite = new Sprite[m_ZC];
		// Textures are named m_SName plus 1..m_ZC; with the defaults this loads "Animal/yang1" and
		// "Animal/yang2".
		for (int i =1; i<= m_ZC; i++) {
			string name = "Animal/"+ m_SName + i;
			Texture2D texture =Resources.Load(name) as Texture2D;
			 zcSprite[i-1] = Sprite.Create(texture,new Rect(0,0,texture.width,texture.height),new Vector2(0.5f,0.5f));
		}
		jnSprite = new Sprite[m_JN];
		for (int i =1; i<= m_JN; i++) {
			// Numbering continues after the first set, so with m_ZC 2 and m_JN 3 this loads
			// "yang3" to "yang5".
			string name = "Animal/"+ m_SName + (i+ m_ZC );
			Texture2D texture =Resources.Load(name) as Texture2D;
			jnSprite[i-1] = Sprite.Create(texture,new Rect(0,0,texture.width,texture.height),new Vector2(0.5f,0.5f));
		}
		m_sprite.sprite = zcSprite [m_frame];
	}
	
	// Update is called once per frame
	void Update () {
		jgTime -= Time.deltaTime;
		if (jgTime <= 0 && !isPlay) {
			isPlay = true;		
		}
		if (state == 1) {
			isMove = true;
			if (isPlay) {
				time -= Time.deltaTime;
				if (time <= 0) {
						m_frame++;
						// After the last frame the object returns to frame 0, restarts the
						// interval and stops playing, so each interval gives exactly one pass.
						if (m_frame >= m_ZC) {
								m_frame = 0;
								jgTime = oldJG;
								isPlay = false;
						}
						m_sprite.sprite = zcSprite [m_frame];
						time = oldTime;
				}

			} else {
				m_sprite.sprite = zcSprite [0];
			}
		} else if (state == 2) {
			isMove = true;
			time -= Time.deltaTime;
			if (time <= 0) {
				m_frame ++;
				// State 2 never clears isPlay, so this set loops continuously.
				if(m_frame >=m_JN){
					m_frame =0;
					jgTime = oldJG;
				}
				m_sprite.sprite = jnSprite[m_frame];
				time = oldTime;
			}

		}
	}

	float delTime = 0.3f;
	public void DelMySelf(){
		if (this == null) {
			Debug.Log("A");
			return;
		}
		m_frame = 0;
		Vector3 setDelscale = new Vector3 (0, 0, gameObject.transform.localScale.z);
		iTween.scaleTo (gameObject, 0.1f, 0f, setDelscale);
		// Both delays are shorter than delTime (0.3s), so ShowBoom runs while the object still
		// exists.
		Invoke ("ShowBoom", 0.05f);
		Destroy(gameObject,delTime);
	}

	void ShowBoom(){
		GameObject obj = (GameObject)Resources.Load ("Animal/Boom");
		Vector3 pos = gameObject.transform.position;
		Instantiate (obj, pos, Quaternion.identity);
	}

	public void SetState(int i){
		state = i;
		// oldState holds the previous state, so the state 3 or 4 overlay is hidden when the object
		// leaves that state.
		if (oldState == 3) {
			HideJSSprite();	 	
		}
		if (oldState == 4) {
			HideBKSprite();
		}
		if (i == 3 ) {
			isMove = false;
			Invoke("ShowJSSprite",0.5f);
		}
		if (i == 4 ) {
			isMove = false;
			ShowBKSprite();
		}


		oldState = state;
	}

	void HideBKSprite(){
		BingKuai.gameObject.SetActive(false);
	}

	void HideJSSprite(){
		LaoLong.gameObject.SetActive(false);
	}

	void ShowJSSprite(){
		// The state is checked when the delayed call fires, so a state change within the 0.5s
		// keeps the overlay hidden.
		LaoLong.gameObject.SetActive(state == 3);
	}

	void ShowBKSprite(){
		BingKuai.gameObject.SetActive(true);
	}

	public void SetSD(){
		// No Update branch handles state 7, so the sprite stays on zcSprite[1]. This needs m_ZC of
		// at least 2.
		state = 7;
		m_sprite.sprite = zcSprite[1];
	}


}

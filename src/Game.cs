/*
 * Runs an 8×8 match-three board of Animal pieces. Start wires up the scene components and deals
 * the board. Update turns a press-and-drag into a swap of two neighbouring cells. AutoGetClear
 * finds runs of three or more equal ids, expands special pieces, deletes pieces, refills from
 * above, and uses Invoke to reschedule itself until a pass deletes nothing. The animals grid and
 * each piece's ax/ay must agree, so every method that moves pieces rewrites both. isMove blocks
 * input while tweens or clear passes are pending, and the hammer and swap tools share the czDel
 * and IsChange flags with Update, MoveAnimal and AutoGetClear.
 */
using System.Collections;
using System;using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Game:MonoBehaviour {
	public GameObject m_Animal_Object;
	GameSceneAnimal m_Animal;
	public GameObject m_GameScreen;
	GameScreen gameScreen;
	public Image m_CZMask;
	public Image m_JHMask;
	public GameObject m_SBSound_GameObject;
	AudioSource sbSound;
	public GameObject addSoundPrefab;
	/// <summary>
	/// Board size in cells. Every scan indexes animals[x,y] with x below maxW and y below maxH.
	/// </summary>
	int maxW=8;
	int maxH=8;
	/// <summary>
	/// World position of cell (0,0). Cell (x,y) sits at (x*animalWidth+mw, y*animalWidth+mh), so
	/// cell (2,3) is at (-0.77,-1.67) and higher rows are higher on screen.
	/// </summary>
	float mw=-2.17f;
	float mh=-3.77f;
	/// <summary>
	/// Grid indexed [column,row], with row 0 at the bottom. Refills enter at row maxH-1.
	/// </summary>
	Animal[,] animals;
	GameObject animalPrefab;
	Vector2 downClick;
	Animal animal1,animal2;
	Vector2 upClick;
	/// <summary>
	/// isMove starts true, so input stays locked until a clear pass deletes nothing, or until
	/// IsMove runs after an undone swap.
	/// </summary>
	Boolean isClick,isMove=true,isHasDel;
	float moveTime=0.3f;
	/// <summary>
	/// A pass that deletes schedules the next one after moveTime+boomTime+delTime, which is 0.9 s.
	/// </summary>
	float delTime=0.3f;
	float boomTime=0.3f;
	float animalWidth=0.7f;
	/// <summary>
	/// The pair from the last swap. AutoGetClearEnd swaps them back if the following pass deleted
	/// nothing, and AutoGetClear reads them for the id-5 piece rule.
	/// </summary>
	Animal moveAn1,moveAn2;
	/// <summary>
	/// Chain multiplier. A swap resets it to 1 and every pass ends by adding 1, so the first
	/// cascade pass after a swap scores double.
	/// </summary>
	int contCount=1;
	/// <summary>
	/// Caches components and hides both tool masks before dealing. delSound is the AudioSource on
	/// this same object.
	/// </summary>
	void Start(){
		m_CZMask.enabled=false;
		m_JHMask.enabled=false;
		m_Animal=m_Animal_Object.GetComponent<GameSceneAnimal>();
		gameScreen=m_GameScreen.GetComponent<GameScreen>();
		sbSound=m_SBSound_GameObject.GetComponent<AudioSource>();
		delSound=this.GetComponent<AudioSource>();
		OnCreateGame();
	}
	void Update(){
		// Input is read only while GameData.State is 1 and nothing is animating.
		if(GameData.State!=1){
			return;
		}
		if(isMove){
			return;
		}
		if(Input.GetMouseButtonDown(0)&&!isClick){
			isClick=true;
			downClick=GetClickPoint();
			// Hammer mode: a press inside the board marks that piece and runs a clear pass at
			// once, while czDel is still true, so the pass deletes only that piece.
			if(czDel){
				if(downClick.x>=0&&downClick.y>=0
					&&downClick.x<maxW&&downClick.y<maxH)
				{
					int xIndex=(int)downClick.x;
					int yIndex=(int)downClick.y;
					Animal delAnimal=animals[xIndex,yIndex];
					CZDelAnimal=delAnimal;
					if(delAnimal.id==8){
						delAnimal.SetSD();
					}
					contCount=1;
					AutoGetClear();
					isClick=false;
					czDel=false;
					m_CZMask.enabled=false;
					isMove=true;
				}
			}
		}else if(Input.GetMouseButtonUp(0)){
			isClick=false;
		}
		// While the button is held, each frame samples the cell under the pointer. Once it leaves
		// the pressed cell along the same row or column, the pressed piece swaps with its
		// neighbour one step that way, however far the pointer went. For example, press (3,4) and
		// drag to (3,1) swaps (3,4) with (3,3).
		if(isClick==true){
			upClick=GetClickPoint();
			if(upClick.x<0||upClick.y<0||
				upClick.x>=maxW||upClick.y>=maxH||
				downClick.x<0||downClick.y<0||downClick.x>=maxW||downClick.y>=maxH){
				// Off-board positions return without resetting isClick, so the drag keeps going.
				return;
			}
			if(downClick==upClick){
				return;
			}
			contCount=1;
			if(downClick.x==upClick.x){
				if(downClick.y>upClick.y){
					int downx=(int)downClick.x;
					int downy=(int)downClick.y;
					int upy=(int)(downClick.y-1);
					animal1=animals[downx,downy];
					animal2=animals[downx,upy];
					MoveAnimal(animal1,animal2);
				}else{
					int downx=(int)downClick.x;
					int downy=(int)downClick.y;
					int upy=(int)(downClick.y+1);
					animal1=animals[downx,downy];
					animal2=animals[downx,upy];
					MoveAnimal(animal1,animal2);
				}
			}else if(downClick.y==upClick.y){
				if(downClick.x>upClick.x){
					int downx=(int)downClick.x;
					int downy=(int)downClick.y;
					int upx=(int)(downClick.x-1);
					animal1=animals[downx,downy];
					animal2=animals[upx,downy];
					MoveAnimal(animal1,animal2);
				}else{
					int downx=(int)downClick.x;
					int downy=(int)downClick.y;
					int upx=(int)(downClick.x+1);
					animal1=animals[downx,downy];
					animal2=animals[upx,downy];
					MoveAnimal(animal1,animal2);
				}
			}
			// Reached after a swap or a diagonal drag. Either one ends the gesture, so a single
			// press yields at most one swap.
			isClick=false;
			downClick=new Vector2(-1,-1);
			upClick=new Vector2(-1,-1);
		}
	}
	void OnCreateGame(){
		animals=new Animal[maxW,maxH];
		Vector3 vector3=new Vector3(0,0,10);
		for(int i=0;i<maxW*maxH;i++){
			// Random.value may return 1.0, which would give 7. The clamp keeps ids at 1–6.
			int value= 1+(int)(UnityEngine.Random.value*6);
			if(value>6){
				value=6;
			}
			animalPrefab=(GameObject)Resources.Load("Animal/Animal"+value);
			// Maps the loop index to a cell: i=10 gives cell (2,1).
			int ax=i%maxW;
			int ay=i/maxW;
			vector3.x=ax*animalWidth+mw;
			vector3.y=ay*animalWidth+mh;
			// Each piece spawns at y=3 and tweens down to its cell. The delay is i*0.05 s, so the
			// board fills row by row from the bottom left.
			Vector3 vector31=new Vector3(vector3.x,3,10);
			Animal animal;
			GameObject gameObject=(GameObject)GameObject.Instantiate(animalPrefab,vector31,Quaternion.identity);
			animal=gameObject.GetComponent("Animal") as Animal;
			animal.ax=ax;
			animal.ay=ay;
			iTween.moveTo(gameObject,0.5f,i*0.05f,vector3);
			if(i%4==0){
				Invoke("PlayAddSound",i*0.05f);
			}
			// The name joins the two indexes, so cell (3,5) is named "35".
			gameObject.name=string.Empty+ax+ay;
			animals[ax,ay]=animal;
		}
		// The first clear pass runs 3.5 s after dealing.
		Invoke("AutoGetClear",3.5f);
	}
	Vector2 GetClickPoint(){
		Vector3 v=Input.mousePosition;
		v=Camera.allCameras[0].ScreenToWorldPoint(v);
		// Rounds to the nearest cell centre. For world x=-1.0, (-1.0+2.17)/0.7+0.5 ≈ 2.17, which
		// floors to column 2. The result can fall outside the board, so callers check the range.
		int ax=(int)Mathf.Floor((v.x-mw)/animalWidth+0.5f);
		int ay=(int)Mathf.Floor((v.y-mh)/animalWidth+0.5f);
		return new Vector2(ax,ay);
	}
	void MoveAnimal(Animal an1,Animal an2){
		// Pieces whose isMove is false can only be swapped while the swap tool is armed.
		if(!an1.isMove||!an2.isMove){
			if (!IsChange) {
				return;
			}
		}
		moveAn1=an1;
		moveAn2=an2;
		isMove=true;
		Vector3 v1=an1.transform.position;
		Vector3 v2=an2.transform.position;
		// Swaps the grid coordinates first, so the grid writes and names use the new cells. The
		// tweens then move each piece to the other's old position.
		int a1x=an1.ax;
		int a1y=an1.ay;
		an1.ax=an2.ax;
		an1.ay=an2.ay;
		an2.ax=a1x;
		an2.ay=a1y;
		an1.name=string.Empty+an1.ax+an1.ay;
		an2.name=string.Empty+an2.ax+an2.ay;
		animals[an2.ax,an2.ay]=animal2;
		animals[an1.ax,an1.ay]=animal1;
		iTween.moveTo(an1.gameObject,moveTime,0,v2);
		iTween.moveTo(an2.gameObject,moveTime,0,v1);
		Invoke("AutoGetClear",moveTime);
		// A swap-tool swap is kept whether or not it matches. It also consumes the tool and clears
		// moveAn1/moveAn2, so AutoGetClearEnd has nothing to revert.
		if (IsChange) {
			moveAn1=null;
			moveAn2=null;
			IsChange=false;
			m_JHMask.enabled=false;
		}else{
			// Runs just after the pass that this swap triggers, so isHasDel already holds that
			// pass's result.
			Invoke("AutoGetClearEnd",moveTime+0.01f);
		}
	}
	void AutoGetClearEnd(){
		// The pass deleted nothing, so the swap is undone. isMove stays true until IsMove runs
		// after the return tween.
		if(!isHasDel){
			isMove=true;
			Debug.Log("没有删除的重新移动回去");
			MoveAnimal2(moveAn1,moveAn2);
			Invoke("IsMove",moveTime);
		}
	}
	void IsMove(){
		isMove=false;
	}
	/// <summary>
	/// Reverses a swap. It reads both pieces' current coordinates before overwriting them, then
	/// writes each piece into the other's cell.
	/// </summary>
	void MoveAnimal2(Animal an1,Animal an2){
		sbSound.Play();
		Vector3 v1=an1.transform.position;
		Vector3 v2=an2.transform.position;
		iTween.moveTo(an1.gameObject,moveTime,0,v2);
		iTween.moveTo(an2.gameObject,moveTime,0,v1);
		int a1x=an1.ax;
		int a2x=an2.ax;
		int a1y=an1.ay;
		int a2y=an2.ay;
		an1.ax=a2x;
		an1.ay=a2y;
		an2.ax=a1x;
		an2.ay=a1y;
		an1.name=a2x+string.Empty+a2y;
		an2.name=a1x+string.Empty+a1y;
		animals[a1x,a1y]=an2;
		animals[a2x,a2y]=an1;
	}
	void MoveAnimal3(Animal an){
		// Tweens a piece to its cell's world position after a boomTime delay, so falling starts
		// after the delete effect.
		Vector3 v1=new Vector3(an.ax*animalWidth+mw,an.ay*animalWidth+mh,10);
		iTween.moveTo(an.gameObject,moveTime,boomTime,v1);
	}
	
	void AutoGetClear(){
		// IsHinder lets DelAnimal roll for an obstacle refill. DelAnimal clears it after the first
		// hit, so a pass creates at most one such refill.
		IsHinder=true;
		Boolean isDel=false;
		isHasDel=false;
		ArrayList delArrayList=new ArrayList();
		// Pieces promoted to state 2 during this pass. They are left out of later match lists so
		// they stay on the board.
		ArrayList eventsDel=new ArrayList();
		if(czDel&&CZDelAnimal!=null){
			czDel=false;
			isDel=true;
			delArrayList.Add(CZDelAnimal);
			Debug.Log("使用了锤子道具"+CZDelAnimal);
			CZDelAnimal=null;
			Debug.Log("使用了锤子道具2"+CZDelAnimal);
		}else{
			if(moveAn1!=null&&moveAn2!=null){
				// A state-2 id-5 piece that was swapped is deleted together with every piece that
				// has the other piece's id. Its state returns to 1, so the expansion loop below
				// does not fire it again.
				if(moveAn1.id==5&&moveAn1.state==2){
					moveAn1.state=1;
					isDel=true;
					delArrayList.Add(moveAn1);
					for(int i=0;i<maxW;i++){
						for(int j=0;j<maxH;j++){
							if(GetAnimal(i,j).id==moveAn2.id){
								if(!(delArrayList.IndexOf(GetAnimal(i,j))!=-1)){
									delArrayList.Add(GetAnimal(i,j));
								}
							}
						}
					}
					moveAn1=null;
					moveAn2=null;
				}else if(moveAn2.id==5&&moveAn2.state==2){
					isDel=true;
					delArrayList.Add(moveAn2);
					moveAn2.state=1;
					for(int i=0;i<maxW;i++){
						for(int j=0;j<maxH;j++){
							if(GetAnimal(i,j).id==moveAn1.id){
								if(!(delArrayList.IndexOf(GetAnimal(i,j))!=-1)){
									delArrayList.Add(GetAnimal(i,j));
									if(GetAnimal(i,j).state==3 || GetAnimal(i,j).state ==4){
										if(GetAnimal(i,j).state==3){
											HinderCount--;
										}
										GetAnimal(i,j).SetState(1);
									}
								}
							}
						}
					}
					moveAn1=null;
					moveAn2=null;
				}
			}
			// Each cell's horizontal and vertical runs are found separately. Every cell of a run
			// finds the same run, so the IndexOf checks keep the lists free of duplicates.
			for(int x=0;x<maxW;x++){
				for(int y=0;y<maxH;y++){
					ArrayList hClear=FindHClear(x,y,true);
					ArrayList sClear=FindSClear(x,y,true);
					ArrayList eventsClear=new ArrayList();
					// At the crossing of a horizontal and a vertical run, pieces already queued
					// are taken back out. They return through eventsClear, where one may be
					// promoted instead.
					if(hClear.Count>2&&sClear.Count>2){
						for (int iii = 0; iii < hClear.Count; iii++) {
							if(delArrayList.IndexOf(hClear[iii])!=-1){
								delArrayList.Remove(hClear[iii]);
							}
						}
						for (int iii = 0; iii < sClear.Count; iii++) {
							if(delArrayList.IndexOf(sClear[iii])!=-1){
								delArrayList.Remove(sClear[iii]);
							}
						}
					}
					// A run of three or more turns obstacle states 3 and 4 back to 1. HinderCount
					// drops only for state 3.
					if(hClear.Count>2){
						isDel=true;
						for (int j = 0; j < hClear.Count; j++) {
							if(eventsDel.IndexOf(hClear[j])==-1){
								eventsClear.Add(hClear[j]);
								Animal ax=hClear[j] as Animal;
								if(ax.state==3 || ax.state==4){
									if(ax.state==3){
										HinderCount--;
									}
									ax.SetState(1);
								}
							}
						}
					}
					if(sClear.Count>2){
						isDel=true;
						for (int j = 0; j < sClear.Count; j++) {
							// Skips the crossing cell that the horizontal run already added.
							if(eventsClear.IndexOf(sClear[j])==-1
							   && eventsDel.IndexOf(sClear[j])==-1
							  )
							{
								eventsClear.Add(sClear[j]);
								Animal ax=sClear[j] as Animal;
								if(ax.state==3 || ax.state==4){
									if(ax.state==3){
										HinderCount--;
									}
									ax.SetState(1);
								}
							}
						}
					}
					// Each cell that sees a match adds 0.3 s of time, so a plain run of three adds
					// 0.9 s. When more than three pieces match, one random index is kept and
					// promoted to state 2 rather than queued for deletion.
					int tx=-1;
					for (int j = 0; j < eventsClear.Count; j++) {
						if(j==0){
							gameScreen.AddTime(0.3f);
						}
						if(eventsClear.Count>3 && j==0){
							tx=UnityEngine.Random.Range(0,eventsClear.Count);
						}
						if(j==tx){
							Animal ax=eventsClear[j] as Animal;
							if(ax.state!=2){
								eventsDel.Add(ax);
								ax.state=2;
							}
						}else{
							if (delArrayList.IndexOf(eventsClear[j]) ==-1) {
								delArrayList.Add(eventsClear[j]);
							}
						}
					}
				}
			}
		}
		Boolean isSceneAnimalDel=false;
		// The loop re-reads Count on every step, so pieces that special effects append are also
		// examined. A state-2 piece pulled in by another effect fires in turn.
		for (int i = 0; i < delArrayList.Count; i++) {
			Animal ax=delArrayList[i] as Animal;
			if(ax.state==2){
				switch(ax.id){
				// Id 1 clears its whole row and id 2 its whole column. Id 3 adds 20 s, and id 4
				// clears its four orthogonal neighbours.
				case 1:
					GameObject gameObject=(GameObject)Resources.Load("Animal/TeXiao");
					Vector3 v=new Vector3(0,ax.transform.position.y,10);
					Vector3 v1=new Vector3(0,0,270);
					GameObject gameObject2=(GameObject)GameObject.Instantiate(gameObject,v,Quaternion.identity);
					gameObject2.transform.Rotate(v1);
					for (int j = 0; j < maxH; j++) {
						Animal ax1=animals[j,ax.ay];
						if (delArrayList.IndexOf(ax1) ==-1) {
							delArrayList.Add(ax1);
						}
					}
					score+=40*contCount;
					break;
				case 2:
					GameObject gameObject1=(GameObject)Resources.Load("Animal/TeXiao");
					Vector3 v11=new Vector3(ax.transform.position.x,-1.2f,10);
					GameObject.Instantiate(gameObject1,v11,Quaternion.identity);
					for (int j = 0; j < maxH; j++) {
						Animal ax1=animals[ax.ax,j];
						if (delArrayList.IndexOf(ax1) ==-1) {
							delArrayList.Add(ax1);
						}
					}
					score+=40*contCount;
					break;
				case 3:
					gameScreen.AddTime(20);
					score+=40*contCount;
					break;
				case 4:
					score+=25*contCount;
					if(ax.ax-1>=0){
						Animal ax1=animals[ax.ax-1,ax.ay];
						if (delArrayList.IndexOf(ax1) ==-1) {
							delArrayList.Add(ax1);
						}
					}
					if(ax.ax+1<maxH){
						Animal ax1=animals[ax.ax+1,ax.ay];
						if (delArrayList.IndexOf(ax1) ==-1) {
							delArrayList.Add(ax1);
						}
					}
					if(ax.ay-1>=0){
						Animal ax1=animals[ax.ax,ax.ay-1];
						if (delArrayList.IndexOf(ax1) ==-1) {
							delArrayList.Add(ax1);
						}
					}
					if(ax.ay+1<maxH){
						Animal ax1=animals[ax.ax,ax.ay+1];
						if (delArrayList.IndexOf(ax1) ==-1) {
							delArrayList.Add(ax1);
						}
					}
					break;
				case 5:
					for (int j = 0; j < maxW; j++) {
						for (int k = 0; k < maxH; k++) {
							if(GetAnimal(j,k).id==5)
							{
								if(!(delArrayList.IndexOf(GetAnimal(j,k))!=-1))
								{
									delArrayList.Add(GetAnimal(j,k));
								}
							}
						}
					}
					// The id-5 bonus uses the list length at this point. Ten queued pieces on the
					// first pass add 100.
					score+=10*delArrayList.Count*contCount;
					break;
				case 6:
					score+=45*contCount;
					// Id 6 clears a 3×3 block clamped to the board. At (0,7) that is columns 0–1
					// and rows 6–7, which is four cells.
					int currentMinusX=ax.ax-1;
					int currentMinusY=ax.ay-1;
					int currentAddX=ax.ax+1;
					int currentAddY=ax.ay+1;
					if(currentMinusX<0){
						currentMinusX=0;
					}
					if(currentMinusY<0){
						currentMinusY=0;
					}
					if(currentAddX>=maxH){
						currentAddX=maxH-1;
					}
					if(currentAddY>=maxH){
						currentAddY=maxH-1;
					}
					for(;currentMinusX<=currentAddX;currentMinusX++){
						for(int j=currentMinusY;j<=currentAddY;j++){
							if(!(delArrayList.IndexOf(GetAnimal(currentMinusX,j))!=-1))
							{
								delArrayList.Add(GetAnimal(currentMinusX,j));
							}
						}
					}
					ax.state=1;
					break;
				}
			}
		}
		//2倍分数
		for (int i = 0; i < delArrayList.Count; i++) {
			Animal ax=delArrayList[i] as Animal;
			if(ax.id==GameData.AnimalIndex){
				isSceneAnimalDel=true;
			}
			// Each normal or state-2 deletion also queues its orthogonal neighbours in states 7,
			// 8, 3 or 4. Those neighbours do not spread further, because only states 1 and 2
			// expand.
			if(ax.state==1 || ax.state==2){
				if(ax.ax+1<maxH){
					if(GetAnimal(ax.ax+1,ax.ay).state==7 ||
					   GetAnimal(ax.ax+1,ax.ay).state==8||
					   GetAnimal(ax.ax+1,ax.ay).state==3||
					   GetAnimal(ax.ax+1,ax.ay).state==4){
						if(!(delArrayList.IndexOf(GetAnimal(ax.ax+1,ax.ay))!=-1))
						{
							delArrayList.Add(GetAnimal(ax.ax+1,ax.ay));
						}
					}
				}
				if(ax.ax-1>=0){
					if(GetAnimal(ax.ax-1,ax.ay).state==7 ||
					   GetAnimal(ax.ax-1,ax.ay).state==8||
					   GetAnimal(ax.ax-1,ax.ay).state==3||
					   GetAnimal(ax.ax-1,ax.ay).state==4    ){
						if(!(delArrayList.IndexOf(GetAnimal(ax.ax-1,ax.ay))!=-1))
						{
							delArrayList.Add(GetAnimal(ax.ax-1,ax.ay));
						}
					}
				}
				if(ax.ay+1<maxH){
					if(GetAnimal(ax.ax,ax.ay+1).state==7 ||
					   GetAnimal(ax.ax,ax.ay+1).state==8||
					   GetAnimal(ax.ax,ax.ay+1).state==3||
					   GetAnimal(ax.ax,ax.ay+1).state==4   ){
						if(!(delArrayList.IndexOf(GetAnimal(ax.ax,ax.ay+1))!=-1))
						{
							delArrayList.Add(GetAnimal(ax.ax,ax.ay+1));
						}
					}
				}
				if(ax.ay-1>=0){
					if(GetAnimal(ax.ax,ax.ay-1).state==7 ||
					   GetAnimal(ax.ax,ax.ay-1).state==8||
					   GetAnimal(ax.ax,ax.ay-1).state==3||
					   GetAnimal(ax.ax,ax.ay-1).state==4  ){
						if(!(delArrayList.IndexOf(GetAnimal(ax.ax,ax.ay-1))!=-1))
						{
							delArrayList.Add(GetAnimal(ax.ax,ax.ay-1));
						}
					}
				}
			}
		}
		// DelAnimal lowers the ay of the pieces above a removed one. Later entries in the same
		// column are therefore removed at their current cells.
		for (int i = 0; i < delArrayList.Count; i++) {
			Animal ax=delArrayList[i] as Animal;
			this.DelAnimal(ax);
		}
		// Nothing was deleted, so input unlocks. If no move is left anywhere, the board is
		// shuffled through ResetAnimals.
		if(!isDel){
			contCount=1;
			isMove=false;
			if(IsHasDelAnimal()==true){
				
			}else{
				Debug.Log("已经没有可以删除的了");
				ResetAnimals();
			}
		}else {
			// Something was deleted, so obstacles are added 0.1 s later and another pass is
			// scheduled to catch cascades.
			delSound.Play();
			Invoke("AddHinder",0.1f);
			if (isSceneAnimalDel) {
				m_Animal.PlayAnimal();
			}
			Invoke("AutoGetClear",moveTime+boomTime+delTime);
		}
		if (isSceneAnimalDel) {
			// Each queued entry scores 10, or 20 if a piece with GameData.AnimalIndex's id was
			// among them, times the chain. Three entries on the second pass score 3*10*2 = 60.
			score+=delArrayList.Count*20*contCount;
		}else{
			score+=delArrayList.Count*10*contCount;
		}
		GameData.score=score;
		if(GameData.score>GameData.maxScore){
			GameData.maxScore=GameData.score;
			GameData.SetMaxScore(GameData.maxScore);
		}
		m_ScoreText.text=GameData.score.ToString();
		// Saved for AutoGetClearEnd. Bumping contCount makes the next cascade pass score more.
		isHasDel=isDel;
		contCount++;
	}
	void GetClear(){
		
	}
	void ChangeAnimal(){
		isMove=false;
	}
	Animal GetAnimal(int ax,int ay){
		return animals[ax,ay];
	}
	Animal CreateAnimal(int ax,int ay,int value=0){
		// With value 0 the prefab is a random Animal1–Animal6. A positive value picks
		// Animal(6+value), so AddHinder1's results 1 and 2 give Animal7 and Animal8.
		int animalValue= 1+(int)(UnityEngine.Random.value*6);
		if(animalValue>6){
			animalValue=6;
		}
		if(value>0){
			animalValue=6+value;
		}
		animalPrefab=(GameObject)Resources.Load("Animal/Animal"+animalValue);
		Vector3 v=new Vector3(ax*animalWidth+mw,ay*animalWidth+mh,10);
		Animal animal;
		GameObject gameObject=(GameObject)GameObject.Instantiate(animalPrefab,v,Quaternion.identity);
		animal=gameObject.GetComponent("Animal") as Animal;
		animal.ax=ax;
		animal.ay=ay;
		gameObject.name=string.Empty+animal.ax+animal.ay;
		return animal;
	}
	/// <summary>
	/// Returns the piece plus its unbroken run of equal ids to the left and to the right. A count
	/// above 2 means a row of three or more. State-7 and state-8 pieces start no run and return an
	/// empty list, but they can join another piece's run.
	/// </summary>
	ArrayList FindHClear(int ax,int ay,Boolean isAuto=false){
		Animal animal=animals[ax,ay];
		ArrayList delAll=new ArrayList();
		if(animal.state==7 || animal.state==8 ){
			return delAll;
		}
		delAll.Add(animal);
		int currentFinX=ax;
		int currentFinY=ay;
		while(currentFinX>0){
			currentFinX--;
			if(GetAnimal(currentFinX,currentFinY).id!=animal.id){
				break;
			}
			GetAnimal(currentFinX,currentFinY).isSelect=true;
			delAll.Add(GetAnimal(currentFinX,currentFinY));
		}
		currentFinX=ax;
		while(currentFinX<(maxW-1)){
			currentFinX++;
			if(GetAnimal(currentFinX,currentFinY).id!=animal.id){
				break;
			}
			GetAnimal(currentFinX,currentFinY).isSelect=true;
			delAll.Add(GetAnimal(currentFinX,currentFinY));
		}
		return delAll;
	}
	/// <summary>
	/// Vertical twin of FindHClear, scanning down and then up through the column.
	/// </summary>
	ArrayList FindSClear(int ax,int ay,Boolean isAuto=false){
		Animal animal=animals[ax,ay];
		ArrayList delAll=new ArrayList();
		if(animal.state==7 || animal.state==8 ){
			return delAll;
		}
		delAll.Add(animal);
		int currentFinX=ax;
		int currentFinY=ay;
		while(currentFinY>0){
			currentFinY--;
			if(GetAnimal(currentFinX,currentFinY).id!=animal.id){
				break;
			}
			delAll.Add(GetAnimal(currentFinX,currentFinY));
		}
		currentFinY=ay;
		while(currentFinY<(maxH-1)){
			currentFinY++;
			if(GetAnimal(currentFinX,currentFinY).id!=animal.id){
				break;
			}
			delAll.Add(GetAnimal(currentFinX,currentFinY));
		}
		return delAll;
	}
	void DelAnimal(Animal animal){
		// States 1, 2 and 7 are removed. Every piece above moves down one row and a new piece
		// fills the top row, so deleting (2,3) moves rows 4–7 to rows 3–6 and puts the new piece
		// at row 7.
		if(animal.state==1 || animal.state==2 || animal.state==7){
			if(animal.state==7){
				HinderCount--;
				score+=50;
			}
			animal.DelMySelf();
			// Obstacle rolls happen only while IsHinder is set. The first non-zero result clears
			// it.
			int mIndex=IsHinder?AddHinder1():0;
			Animal at;
			if(mIndex>0 && IsHinder){
				IsHinder=false;
				at=CreateAnimal(animal.ax,maxH,mIndex);
			}else{
				at=CreateAnimal(animal.ax,maxH,0);
			}
			// The new piece is created one row above the board, then given row maxH-1. MoveAnimal3
			// makes it fall in from above.
			at.ay--;
			for (int i = animal.ay+1; i < maxH; i++) {
				Animal ax=animals[animal.ax,i];
				ax.ay-=1;
				animals[ax.ax,ax.ay]=ax;
				ax.name=string.Empty+ax.ax+ax.ay;
				this.MoveAnimal3(ax);
			}
			animals[at.ax,at.ay]=at;
			at.name=string.Empty+at.ax+at.ay;
			this.MoveAnimal3(at);
		}else if(animal.state==3 || animal.state==4){
			if(animal.state==3){
				HinderCount--;
			}
			score+=50;
			animal.SetState(1);
		}else if(animal.state==8){
			score+=50;
			animal.SetSD();
		}
	}
	
	/// 判断当前界面是否有可以删除的元素
	Boolean IsHasDelAnimal(){
		// Looks for a possible move in four window shapes: 4 tall, 4 wide, 3×2 and 2×3. The bounds
		// keep each window inside the board, and the first helper that returns 3 or more ends the
		// search.
		for (int i = 0; i < maxW; i++) {
			for (int j = 0; j < maxH-3; j++) {
				int freeCount=getAnimalCount1(i,j);
				if(freeCount>=3){
					return true;
				}
			}
		}
		for (int i = 0; i < maxW-3; i++) {
			for (int j = 0; j < maxH; j++) {
				int freeCount=getAnimalCount2(i,j);
				if(freeCount>=3){
					return true;
				}
			}
		}
		for (int i = 0; i < maxW-2; i++) {
			for (int j = 0; j < maxH-1; j++) {
				int freeCount=getAnimalCount(i,j);
				if(freeCount>=3){
					Debug.Log(freeCount+"x:"+i+"y:"+j);
					return true;
				}
			}
		}
		for (int i = 0; i < maxW-1; i++) {
			for (int j = 0; j < maxH-2; j++) {
				int freeCount=getAnimalCount3(i,j);
				if(freeCount>=3){
					Debug.Log(freeCount+"x:"+i+"y:"+j);
					return true;
				}
			}
		}
		return false;
	}
	//检查竖排的可以删除的元素
	int getAnimalCount1(int i,int j){
		//能动的竖排四个元素是否有可以删除的
		int value=0;
		// Counts ids 1–6 in four stacked cells, and any id-7, id-8 or unmovable piece rules the
		// window out. The result is 4 when one id fills three cells and some other piece differs,
		// as in 1,1,2,1. Four equal ids leave the result at 0.
		int[] ints=new int[6]{0,0,0,0,0,0};
		Animal[] animals=new Animal[4];
		int animalsCount=0;
		for (int j2 = j; j2 < j+4; j2++) {
			Animal animal=GetAnimal(i,j2);
			if(animal.id==7 || animal.id==8 || !animal.isMove){
				return 0;
			}
			animals[animalsCount]=animal;
			animalsCount++;
			ints[animal.id-1]++;
		}
		int maxCount=0;
		int flagId=-1;
		for (int j2 = 0; j2 < ints.Length; j2++) {
			if(ints[j2]>maxCount){
				maxCount=ints[j2];
				flagId=j2+1;
			}
		}
		if(maxCount>2){
			for (int j2 = 0; j2 < animals.Length; j2++) {
				Animal animal=animals[j2];
				if(animal.id!=flagId){
					if(!animal.isMove){
						return 0;
					}else{
						value=4;
					}
				}
			}
		}
		return value;
	}
	//检查横排的可以删除的元素
	int getAnimalCount2(int i,int j){
		//能动的横排四个元素是否有可以删除的
		int value=0;
		int[] ints=new int[6]{0,0,0,0,0,0};
		Animal[] animals=new Animal[4];
		int animalsCount=0;
		for (int i2 = i; i2 < i+4; i2++) {
			Animal animal=GetAnimal(i2,j);
			if(animal.id==7 || animal.id==8 || !animal.isMove){
				return 0;
			}
			animals[animalsCount]=animal;
			animalsCount++;
			ints[animal.id-1]++;
		}
		int maxCount=0;
		int flagId=-1;
		for (int j2 = 0; j2 < ints.Length; j2++) {
			if(ints[j2]>maxCount){
				maxCount=ints[j2];
				flagId=j2+1;
			}
		}
		if(maxCount>2){
			for (int j2 = 0; j2 < animals.Length; j2++) {
				Animal animal=animals[j2];
				if(animal.id!=flagId){
					if(!animal.isMove){
						return 0;
					}else{
						value=4;
					}
				}
			}
		}
		return value;
	}
	//检查横排的可以删除的元素
	int getAnimalCount(int i,int j){
		// A window three columns wide and two rows high. The most common id needs three copies in
		// three different columns, and for each column the lower row's piece is taken first.
		int[] ints=new int[6]{0,0,0,0,0,0};
		Animal[] animals=new Animal[6];
		int animalsCount=0;
		for (int i1 = i; i1 <= i+2; i1++) {
			Animal animal=GetAnimal(i1,j);
			if(animal.id==7 || animal.id==8 || !animal.isMove ){
				return 0;
			}
			ints[animal.id-1]++;
			animals[animalsCount]=animal;
			animalsCount++;
		}
		for (int i2 = i; i2 <= i+2; i2++) {
			Animal animal=GetAnimal(i2,j+1);
			if(animal.id==7 || animal.id==8 || !animal.isMove){
				return 0;
			}
			ints[animal.id-1]++;
			animals[animalsCount]=animal;
			animalsCount++;
		}
		int maxCount=0;
		int flag=-1;
		for (int j2 = 0; j2 < ints.Length; j2++) {
			if(ints[j2]>maxCount){
				maxCount=ints[j2];
				flag=j2+1;
			}
		}
		if(maxCount<3){
			return 0;
		}
		ArrayList idS=new ArrayList();
		for (int j2 = 0; j2 < animals.Length; j2++) {
			Animal animal=animals[j2];
			if(animal.id==flag){
				idS.Add(animal);
			}
		}
		ArrayList axS=new ArrayList();
		ArrayList axIndex=new ArrayList();
		for (int j2 = 0; j2 < idS.Count; j2++) {
			Animal animal=idS[j2]as Animal;
			if(axIndex.IndexOf(animal.ax)==-1){
				axS.Add(animal);
				axIndex.Add(animal.ax);
			}
		}
		if(axS.Count<3){
			return 0;
		}else if(axS.Count>3){
			return 4;
		}else{
			// The piece that is alone in its row must swap with the cell above or below it. For
			// rows j = A,B,A and j+1 = x,A,x, the lone A at column i+1, row j+1 is checked against
			// B below it, and the window counts only if B can move.
			ArrayList arrayListBig=new ArrayList();
			ArrayList arrayListSmall=new ArrayList();
			for(int l=0;l<axS.Count;l++){
				Animal animal=axS[l]as Animal;
				if(animal.ay==j){
					arrayListBig.Add(animal);
				}else{
					arrayListSmall.Add(animal);
				}
			}
			int chu=-1;
			Animal currentAnimal=arrayListSmall[0]as Animal;
			if(arrayListBig.Count==1){
				chu=1;
				currentAnimal=arrayListBig[0]as Animal;
			}
			Animal an3=GetAnimal(currentAnimal.ax,currentAnimal.ay+chu);
			if(an3.id==7 || an3.id==8 || !an3.isMove){
				return 0;
			}
			return 4;
		}
	}
	//检查竖排的可以删除的元素
	int getAnimalCount3(int i,int j){
		// The same test turned sideways: two columns by three rows, with the copies needing three
		// different rows and the lone piece swapping left or right.
		int[] ints=new int[6]{0,0,0,0,0,0};
		Animal[] animals=new Animal[6];
		int animalsCount=0;
		for (int i1 = j; i1 <= j+2; i1++) {
			Animal animal=GetAnimal(i,i1);
			if(animal.id==7 || animal.id==8 || !animal.isMove ){
				return 0;
			}
			ints[animal.id-1]++;
			animals[animalsCount]=animal;
			animalsCount++;
		}
		for (int i2 = j; i2 <= j+2; i2++) {
			Animal animal=GetAnimal(i+1,i2);
			if(animal.id==7 || animal.id==8 || !animal.isMove ){
				return 0;
			}
			ints[animal.id-1]++;
			animals[animalsCount]=animal;
			animalsCount++;
		}
		int maxCount=0;
		int flag=-1;
		for (int j2 = 0; j2 < ints.Length; j2++) {
			if(ints[j2]>maxCount){
				maxCount=ints[j2];
				flag=j2+1;
			}
		}
		if(maxCount<3){
			return 0;
		}
		ArrayList idS=new ArrayList();
		for (int j2 = 0; j2 < animals.Length; j2++) {
			Animal animal=animals[j2];
			if(animal.id==flag){
				idS.Add(animal);
			}
		}
		ArrayList axS=new ArrayList();
		ArrayList axIndex=new ArrayList();
		for (int j2 = 0; j2 < idS.Count; j2++) {
			Animal animal=idS[j2]as Animal;
			if(axIndex.IndexOf(animal.ay)==-1){
				axS.Add(animal);
				axIndex.Add(animal.ay);
			}
		}
		if(axS.Count<3){
			return 0;
		}else if(axS.Count>3){
			Debug.Log("这个是四个的可以删除");
			return 4;
		}else{
			ArrayList arrayListBig=new ArrayList();
			ArrayList arrayListSmall=new ArrayList();
			for(int l=0;l<axS.Count;l++){
				Animal animal=axS[l]as Animal;
				Debug.Log(animal);
				if(animal.ax==i){
					arrayListBig.Add(animal);
				}else{
					arrayListSmall.Add(animal);
				}
			}
			int chu=-1;
			Animal currentAnimal=arrayListSmall[0]as Animal;
			if(arrayListBig.Count==1){
				chu=1;
				currentAnimal=arrayListBig[0]as Animal;
			}
			Animal an3=GetAnimal(currentAnimal.ax+chu,currentAnimal.ay);
			if(an3.id==7 || an3.id==8 || !an3.isMove){
				Debug.Log("虽然符合但是不能移动");
				return 0;
			}
			Debug.Log("要切换的"+currentAnimal);
			return 4;
		}
	}
	//重置元素
	public void ResetAnimals(){
		if(isMove){
			return;
		}
		if (GameData.MinusGold(6)) {
			gameScreen.ShowBuyScreen();
			return;
		}
		GameData.DJSX++;
		isMove=true;
		ArrayList allAnimal=new ArrayList();
		for (int i = 0; i < maxW; i++) {
			for (int j = 0; j < maxH; j++) {
				allAnimal.Add (GetAnimal(i,j));
			}
		}
		// Shuffles all 64 pieces, then refills the grid in order and tweens each piece to its new
		// cell. A clear pass follows, since the shuffle can create matches.
		ArrayListSort(allAnimal);
		int currentIndex=0;
		for (int i = 0; i < maxW; i++) {
			for (int j = 0; j < maxH; j++) {
				Animal currentAnimal=allAnimal[currentIndex] as Animal;
				currentAnimal.ax=i;
				currentAnimal.ay=j;
				Vector3 v1=new Vector3(currentAnimal.ax*animalWidth+mw,currentAnimal.ay*animalWidth+mh,10);
				iTween.moveTo(currentAnimal.gameObject,moveTime,0,v1);
				animals[i,j]=currentAnimal;
				currentIndex++;
			}
		}
		Invoke("AutoGetClear",moveTime);
	}
	void ArrayListSort(ArrayList allAnimal){
		int count=allAnimal.Count;
		// Swaps each position with a random index drawn from the whole list.
		for (int i = 0; i < count; i++) {
			int randomIndex=UnityEngine.Random.Range(0,count);
			ArraySwap(allAnimal,i,randomIndex);
		}
	}
	void ArraySwap(ArrayList allAnimal,int i,int j){
		object currentAnimal=allAnimal[i];
		allAnimal[i]=allAnimal[j];
		allAnimal[j]=currentAnimal;
	}
	/// <summary>
	/// 锤子道具
	/// </summary>
	public void CZAnimal(){
		// Arming the hammer while the swap tool is armed cancels the swap tool and calls MinusGold
		// with -6. The hammer's own cost of 6 is charged after that.
		if (IsChange) {
			GameData.MinusGold(-6);
			m_JHMask.enabled=false;
			IsChange=false;
		}
		if(GameData.MinusGold(6)){
			gameScreen.ShowBuyScreen();
			return;
		}
		GameData.DJCZ++;
		// The next press inside the board in Update deletes the pressed piece.
		czDel=true;
		m_CZMask.enabled=true;
	}
	/// <summary>
	/// Mirror of CZAnimal for the swap tool. The next swap is kept even without a match.
	/// </summary>
	public void IsChangeAnimal(){
		if (czDel) {
			GameData.MinusGold(-6);
			m_CZMask.enabled=false;
			czDel=false;
		}
		if (GameData.MinusGold(6)) {
			gameScreen.ShowBuyScreen();
			return;
		}
		GameData.DJQH++;
		IsChange=true;
		m_JHMask.enabled=true;
	}

	//加障碍变身
	void AddHinder(){
		// Sets the obstacle cap from the whole part of allTime/60. Values 0, 1 and 2 give caps of
		// 19, 12 and 6 on this board, and 3 gives 0. Any other value leaves the cap as it was.
		int mCount=(int)(gameScreen.allTime/60);
		if(mCount==2){
			MaxHinderCount =(int)(maxH*maxH*0.1);
		}
		if(mCount==1){
			MaxHinderCount =(int)(maxH*maxH*0.2);
		}
		if(mCount==0){
			MaxHinderCount =(int)(maxH*maxH*0.3);
		}
		if(mCount==3){
			MaxHinderCount =0;
		}
		if(HinderCount>=MaxHinderCount){
			return;
		}
		// 40% of calls try to add an obstacle. A random value in [0.6,0.95) turns one random cell
		// to state 3. A value of 0.95 or more schedules an ice line, but only when no state-4 cell
		// exists.
		if(UnityEngine.Random.value<0.4f){
			IceCount=0;
			for (int i = 0; i < maxW; i++) {
				for (int j = 0; j < maxH; j++) {
					Animal an=GetAnimal(j,i);
					if(an.state==4){
						IceCount=5;
					}
				}
			}
			float value=UnityEngine.Random.value;
			if(value>=0.6 && value<0.95){
				HinderCount++;
				LLCount++;
				int randomX=UnityEngine.Random.Range(0,maxW);
				int randomY=UnityEngine.Random.Range(0,maxH);
				animals[randomX,randomY].SetState(3);
			}else if(value>=0.95 && IceCount<1){
				HinderCount++;
				IceCount++;
				if(UnityEngine.Random.value>0.5f){
					IceXY=1;
				}else{
					IceXY=2;
				}
				Invoke("SetIce",moveTime);
			}
		}
	}
	/// <summary>
	/// Sets a whole column (IceXY 1) or a whole row (IceXY 2) at a random index to state 4.
	/// </summary>
	void SetIce(){
		IceIndex=UnityEngine.Random.Range(0,maxH);
		for (int i = 0; i < maxH; i++) {
			if(IceXY==1){
				animals[IceIndex,i].SetState(4);
			}else{
				animals[i,IceIndex].SetState(4);
			}
		}
	}
	int AddHinder1(){
		int mCount=(int)(gameScreen.allTime/60);
		if(mCount==2){
			MaxHinderCount =(int)(maxH*maxH*0.1);
		}
		if(mCount==1){
			MaxHinderCount =(int)(maxH*maxH*0.2);
		}
		if(mCount==0){
			MaxHinderCount =(int)(maxH*maxH*0.3);
		}
		if(mCount==3){
			MaxHinderCount =0;
		}
		// Below the cap, this returns 1 with 15% chance and 2 with 10% chance; otherwise it
		// returns 0. DelAnimal turns a non-zero result into an Animal7 or Animal8 refill.
		if(UnityEngine.Random.value<0.5f && HinderCount<MaxHinderCount){
			float value=UnityEngine.Random.value;
			if(value<0.3){
				HinderCount++;
				DGCount++;
				return 1;
			}else if(value<0.5 && value>=0.3){
				HinderCount++;
				SDCount++;
				return 2;
			}
		}
		return 0;
	}
	public Text m_ScoreText;
	/// <summary>
	/// Armed hammer. Update and AutoGetClear read it, and the tool methods set it.
	/// </summary>
	bool czDel;
	int score=0;
	Animal CZDelAnimal;
	Boolean IsChange;
	int MaxHinderCount;
	/// <summary>
	/// Obstacles added minus obstacles cleared. AddHinder and AddHinder1 compare it with
	/// MaxHinderCount.
	/// </summary>
	int HinderCount;
	int IceCount;
	int IceXY;
	int IceIndex;
	int DGCount;
	int SDCount;
	int LLCount;
	void PlayAddSound(){
		Vector3 v1=new Vector3(0,0,0);
		// A throwaway sound object, destroyed after one second.
		GameObject gameObject2=(GameObject)GameObject.Instantiate(addSoundPrefab,v1,Quaternion.identity);
		GameObject.Destroy(gameObject2,1f);
	}
	Boolean IsHinder;
	AudioSource delSound;
}

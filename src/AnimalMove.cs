/*
 * Scrolls the object left in fixed steps, wrapping from x below -5 back to x = 5.
 */
using UnityEngine;

public class AnimalMove : MonoBehaviour {
	float time = 0.05f;
	float speed = 0.05f;
	Transform m_transform;
	float oldTime;
	Vector3 pos;
	// Use this for initialization
	void Start () {
		oldTime = time;
		m_transform = transform;
	}
	
	// Update is called once per frame
	void Update () {
		time -= Time.deltaTime;
		// One 0.05 step every 0.05 seconds gives about 1 unit per second.
		if (time <= 0) {
			time = oldTime;
			float x = m_transform.position.x - speed;
			if(x < -5){
				x = 5;
			}
				pos= new Vector3(x,m_transform.position.y,m_transform.position.z);
		
			m_transform.position =pos;
		
	   }
	}
}

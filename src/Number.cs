/*
 * Shows a one- or two-digit number by activating digit children under num1 and num2. The number
 * then floats up while fading until it hides itself.
 */
using UnityEngine;

public class Number : MonoBehaviour {
	
	public Color myColor = Color.white;
	
	private Transform num1;
	private Transform num2;
	private float speed = 2;
	private bool move;
	private SpriteRenderer rend1;
	private SpriteRenderer rend2;
	private Transform t1, t2;
	
	void Awake(){
		num1 = transform.Find("num1");
		num2 = transform.Find("num2");
	}
	
	/// <summary>
	/// Truncates pnum to an int. Below 10 only the num2 digit is shown; otherwise the first two
	/// characters are used, so 57 shows "5" and "7" and 123 shows "1" and "2". A value below 10
	/// with no matching child shows no digit.
	/// </summary>
	public void ShowNumber(float pnum){
		int num = (int) pnum;
		if(num<10){
			t2 = num2.Find(num.ToString());
			if(t2!=null){
				t2.gameObject.SetActive(true);				
				rend2 = t2.GetComponent<SpriteRenderer>();
				rend2.color = myColor;
			}
		}else{
			string myNum = num.ToString();			
			t1 = num1.Find(myNum.Substring(0,1));
			t2 = num2.Find(myNum.Substring(1,1));
			t1.gameObject.SetActive(true);
			t2.gameObject.SetActive(true);	
			rend1 = t1.GetComponent<SpriteRenderer>();			
			rend2 = t2.GetComponent<SpriteRenderer>();
			rend1.color = myColor;
			rend2.color = myColor;
		}
		move = true;
		gameObject.SetActive(true);
	}
	
	void Update(){
		// A pause hides the number outright instead of freezing it, digits included.
		if(LevelData.game_pause){
			if(t1!=null)
				t1.gameObject.SetActive(false);
			if(t2!=null)
				t2.gameObject.SetActive(false);
			gameObject.SetActive(false);
			return;
		}
		
		if(move){
			Vector3 pos = transform.localPosition;
			pos.y += Time.deltaTime*speed;
			transform.localPosition = pos;
			// The fade follows rend2's alpha and is copied to rend1, dropping 0.75 per second. A
			// full-alpha number hides after about 1.33 s, having risen about 2.7 units.
			Color c = new Color(rend2.color.r, rend2.color.g, rend2.color.b, rend2.color.a-Time.deltaTime*.75f);
			rend2.color = c;
			if(rend1!=null){
				rend1.color = c;
			}
			if(c.a<=0){
				move = false;
				if(t1!=null && t1.gameObject!=null)
					t1.gameObject.SetActive(false);
				if(t2!=null && t2.gameObject!=null)
					t2.gameObject.SetActive(false);
				gameObject.SetActive(false);
			}
		}
		
	}
}

/*
 * Charges the tram driver fines and handles derailment from speeding. Trigger contacts queue a
 * fine through showShtraf, which sets the banner text and adds to a pending total. FixedUpdate
 * then fades the banner in and out, and charges the total against the stored money when the fade
 * ends. Speed-sign triggers set the limit that FixedUpdate checks inside an armed crash zone.
 */
using UnityEngine;
using UnityEngine.UI;

public class PenaltyController : MonoBehaviour {
	public TramMove tramMove;
	bool inCrashTrigger ;
	public float maxAllowedSpeed=110f;

	public GameObject sprShtrafi;
	public UISprite uisprShtrafi;
	public UILabel labTypeShtraf;
	public UILabel labShtrafValue;
	/// <summary>
	/// Fine captions, set in Start: Russian text for a Russian system language, English for every
	/// other.
	/// </summary>
	string shtr1,shtr2,shtr3;

	bool showShtrafflag=false;
	float timerShow2=0f;
	bool goUp2=true;
	Color curColorPlus2;
	/// <summary>
	/// Sum of the fines queued since the last charge. Several fines during one fade are paid
	/// together, then this is reset to zero.
	/// </summary>
	int minusShtraf;

	private SystemLanguage lang;

	public int penalty1;
	public int penalty2;
	public int penalty3;

	public float timerCrash=2f;

	float timerDoGudok = 0f;
	bool gudokDefenseActive=false;

	void Start () {
		lang = Application.systemLanguage;
		if (lang==SystemLanguage.Russian) {
			shtr1="ПРОЕЗД НА КРАСНЫЙ СВЕТ:";
			shtr2="СТОЛКНОВЕНИЕ С АВТО:";
			shtr3="СЪЕЗД С РЕЛЬСОВ";
		}
		else
		{
			shtr1="Red-light running:";
			shtr2="Collision with vehicle:";
			shtr3="Derailment:";
		}
		goUp2=true;
		curColorPlus2=uisprShtrafi.color;
	}



	void FixedUpdate () {
		//SHTRAF
		if (showShtrafflag) {
			sprShtrafi.SetActive(true);
			// The banner fades in at 0.35 per second until timerShow2 reaches 1 (about 2.9 s),
			// then fades out at 0.2 per second (about 5 s) before the money is charged. The alpha
			// changes by the same amounts.
			if (timerShow2<1f && goUp2) {
				timerShow2=timerShow2+0.35f*Time.deltaTime;
				curColorPlus2.a=curColorPlus2.a+0.35f*Time.deltaTime;
			}
			else 
			{
				goUp2=false;
			}
			if (goUp2==false) {
				if (timerShow2>0f) {
					timerShow2=timerShow2-0.2f*Time.deltaTime;
					curColorPlus2.a=curColorPlus2.a-0.2f*Time.deltaTime;
				}
				else {
					showShtrafflag=false;
					int money=SPlayerPrefs.GetInt("SMoney");
					// Money never goes below zero. With 100 stored and 150 due, 100 - 150 is not
					// above zero, so 0 is saved.
					if (money-minusShtraf>0) {
						money = money - minusShtraf;
						SPlayerPrefs.SetInt ("SMoney", money);
						MoneyLabelControl.Instance.UpdateFromPrefs ();
					}
					else
					{
						SPlayerPrefs.SetInt ("SMoney", 0);
						MoneyLabelControl.Instance.UpdateFromPrefs ();
					}
					minusShtraf=0;
					goUp2=true;
				}
			}
			uisprShtrafi.color=curColorPlus2;
		}
		else
		{
			sprShtrafi.SetActive(false);
		}

		//CRASH
		if (inCrashTrigger && tramMove.KMH>maxAllowedSpeed+5f) {
			if (timerCrash<=0f) {
				inCrashTrigger=false;
				tramMove.CrashBleya();
				Invoke("ShowCrashWindow",3f);
			}
			else
			{
				timerCrash=timerCrash-Time.deltaTime;
			}
		}



		//GUDOK
		if (gudokDefenseActive){
			if(timerDoGudok > 0){
				timerDoGudok = timerDoGudok - Time.deltaTime;
			} else {
				gudokDefenseActive = false;
			}
		}
	}

	void ShowCrashWindow() {
		NGameMenu.Instance.OnLost();
	}

	public void showShtraf(int type) {
		switch (type) {
				case 0: ShowShtraf1();break;
				case 1: ShowShtraf2();break;
				case 2: ShowShtraf3();break;
		}
	}

	void ShowShtraf1() {
		labTypeShtraf.text=shtr1;
		labShtrafValue.text="-"+penalty1.ToString()+"$";
		minusShtraf+=penalty1;
		showShtrafflag=true;
	}

	void ShowShtraf2() {
		labTypeShtraf.text=shtr2;
		labShtrafValue.text="-"+penalty2.ToString()+"$";
		minusShtraf+=penalty2;
		showShtrafflag=true;
	}

	void ShowShtraf3() {
		labTypeShtraf.text=shtr3;
		labShtrafValue.text="-"+penalty3.ToString()+"$";
		minusShtraf+=penalty3;
		showShtrafflag=true;
	}



	void OnTriggerEnter(Collider col) {
		if (col.CompareTag("RedBrake")) {
			showShtraf(0);
			Debug.Log("Проехали на красный епта!");
		}
		if (col.CompareTag("AI") && gudokDefenseActive==false) {
			showShtraf(1);
			Debug.Log("Авария с тачкой!");
		}
		if (col.CompareTag("TagPenalty")) {
			switch (col.gameObject.name) {
			case "speed20": maxAllowedSpeed=20f; break;
			case "speed40": maxAllowedSpeed=40f; break;
			case "speed60": maxAllowedSpeed=60f; break;
			case "speed70": maxAllowedSpeed=70f; break;
			case "speed90": maxAllowedSpeed=90f; break;
			default: maxAllowedSpeed=110f; break;
			}	
		}
		if (col.CompareTag("CrashZone")) {
			// Each entry picks a new delay of 0.3–1 s. Random.Range(0,2) returns 0 or 1, so a zone
			// is armed only half the time.
			timerCrash=Random.Range(0.3f,1f);
			int j=Random.Range(0,2);
			if (j==0) {
				inCrashTrigger=true;
			}
		}
	}


	void OnTriggerExit(Collider col) {
		if (col.CompareTag("CrashZone")) {
			inCrashTrigger=false;
		}
	}

	public void Zvonok_Click(){
		timerDoGudok = 3f;
		gudokDefenseActive = true;
	}
}

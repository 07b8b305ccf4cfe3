using UnityEngine;

public class MoneyLabelControl : MonoBehaviour {
	public static MoneyLabelControl Instance;

	void Awake () {
		Instance=this;
	}

	/// <summary>
	/// Shows the saved money on this object's label.
	/// </summary>
	public void UpdateFromPrefs () {
		GetComponent<UILabel>().text=SPlayerPrefs.GetInt("SMoney").ToString()+"$";
	}
}

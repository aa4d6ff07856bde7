using UnityEngine;

public class OtherGameLink : MonoBehaviour {
	[SerializeField]
	public string OtherGameLinkstr;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Opens the URL set in the inspector.
	/// </summary>
	public void OnClickButton (){
		Application.OpenURL(OtherGameLinkstr);
	}
}

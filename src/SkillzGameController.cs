using UnityEngine;
using SkillzSDK;
using UnityEngine.SceneManagement;
using System.Globalization;

/// <summary>
/// Skillz match delegate. When a match is about to begin, it copies the match's game parameters
/// into Global's static settings and then loads GameScene. When Skillz exits, it loads MainScene.
/// TimeLimit and the four operation flags are always read; PauseLimit, DecayRate, NegativePoints
/// and MeterDrain are set only when the match supplies them.
/// </summary>
public class SkillzGameController : SkillzMatchDelegate
{

    // Use this for initialization
    void Start()
    {
	}
    
    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnMatchWillBegin(SkillzSDK.Match matchInfo)
    {
        Debug.Log("#### OnTournamentWillBegin! ####");
		Debug.Log (matchInfo);

        // int.Parse throws a FormatException if the TimeLimit text is not a whole number.
        Global.TimeLimit = int.Parse(matchInfo.GameParams["TimeLimit"]);
		
		string add = matchInfo.GameParams ["Addition"];
		// Only the exact string "1" turns an operation on; any other value, such as "true", turns
		// it off.
		Global.Addition = add == "1" ? true : false;
		
		string multiple = matchInfo.GameParams ["Multiple"];
		Global.Multiple = multiple == "1" ? true : false;
		
		string division = matchInfo.GameParams ["Division"];
		Global.Division = division == "1" ? true : false;
		
		string subs = matchInfo.GameParams ["Subtraction"];
		Global.Substraction = subs == "1" ? true : false;
		
		// Optional keys: when one is missing, Global keeps its existing value.
		if (matchInfo.GameParams.ContainsKey ("PauseLimit")) {
			Global.PauseLimit = int.Parse (matchInfo.GameParams ["PauseLimit"]);
		}
		
		if (matchInfo.GameParams.ContainsKey ("DecayRate")) {
			// InvariantCulture makes "0.5" parse with a dot as the decimal point whatever the
			// device's locale.
			Global.DecayRate = float.Parse (matchInfo.GameParams ["DecayRate"], CultureInfo.InvariantCulture);
		}
		
		if (matchInfo.GameParams.ContainsKey ("NegativePoints")) {
			Global.NegativePoints = int.Parse (matchInfo.GameParams ["NegativePoints"]);
		}
		
		if (matchInfo.GameParams.ContainsKey ("MeterDrain")) {
			Global.MeterDrain = float.Parse (matchInfo.GameParams ["MeterDrain"], CultureInfo.InvariantCulture);
		}
        SceneManager.LoadScene("GameScene");
	}
    
    public void OnSkillzWillExit()
    {
		SceneManager.LoadScene("MainScene");
    }

}

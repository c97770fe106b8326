/*
 * Loads a comma-separated text resource into PostAreaInfo records that are stored by key. Each
 * token is trimmed, its value is taken from between its first and last double quote, and its
 * prefix decides what it fills. Start: opens a new record under that key, the field prefixes fill
 * the open record, and End: stores it. Verification: is kept on its own, outside any record. Start
 * parses the default resource and then registers the first instance as Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class PostAreaInfoPearser : MonoBehaviour {

    private const string ReadFilePath = "Texts/post_introduction_jp";

    private const string StartFlagKey = "Start:";
    private const string EndFlagKey   = "End:";

    private const string PrefectureName = "prefecturename:";
    private const string KeyName = "key:";
	private const string CharaID = "charaID:";
	private const string resourceID = "resourceID:";
    private const string charaName = "name:";
    private const string Speak = "speak:";
    private const string Verification = "Verification:";

    private Dictionary<string, PostAreaInfo> postAreaInfoDict = new Dictionary<string, PostAreaInfo>();

	private string verificationText = string.Empty;
	public string VerificationText {
		get {
			return verificationText;
		}
	}

    public static PostAreaInfoPearser Instance = null;

    // Use this for initialization
    void Start () {
        this.ParseInfo(ReadFilePath);
        if (Instance == null) {
            Instance = this;
        }
    }

    public void ParseInfo(string path) {
        TextAsset textAsset = Resources.Load<TextAsset>(path);
        // The text is split on commas before quotes are read, so a value cannot contain a comma.
        string[] textList = textAsset.text.Split(new char[] { ',' });

        PostAreaInfo areaInfo = null;
        string infoKey = string.Empty;

        for(int i = 0; i < textList.Length; i ++) {

            string text = textList[i];

            if(text.Length <= 0) {
                continue;
            }

            text = text.Trim();
            // For speak:"abc", start is 7 and end is 10, so value is abc. A token with no quote
            // gives start 0 and end -1, which leaves the value empty.
            int start = text.IndexOf("\"") + 1;
            int end = text.LastIndexOf("\"");

            string value = string.Empty;

            if(start >= 0 && end >= 0 && start < end) {
                value = text.Substring(start, end - start);
            } 

            if(text.StartsWith(StartFlagKey)) {
				infoKey = value;
                areaInfo = new PostAreaInfo();
            }
			if(text.StartsWith(PrefectureName) && areaInfo != null ) {
				areaInfo.prefectureName = value;
			}

			if(text.StartsWith(CharaID) && areaInfo != null ) {
				// int.Parse throws FormatException if the value is not an integer, and that
				// includes the empty value from an unquoted token.
				areaInfo.charaID = int.Parse(value);
			}

			if(text.StartsWith(resourceID) && areaInfo != null ) {
				areaInfo.resourceID = value;
			}
			
			if(text.StartsWith(charaName) && areaInfo != null ) {
				areaInfo.characterName = value;
			}

			if(text.StartsWith(Speak) && areaInfo != null ) {
				areaInfo.characterSpeak = value;
			}

            if(text.StartsWith(EndFlagKey)) {
                // Dictionary.Add throws ArgumentException if two records use the same Start key.
                postAreaInfoDict.Add(infoKey, areaInfo);
            }

			if(text.StartsWith(Verification)) {
				verificationText = value;
			}
        }
    }

    public PostAreaInfo GetAreaInfo(string key) {
        // Throws KeyNotFoundException for a key that no Start: line defined.
        return postAreaInfoDict[key];
    }
}

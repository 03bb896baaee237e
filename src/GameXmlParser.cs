/*
 * Loads a per-language strings XML file and uses it to localize scene text. At Start the language
 * code is chosen, the file path is resolved for the platform, and each row's id and text elements
 * are stored. Any Text or TextMesh under obj_game_root whose current text equals a row id is then
 * overwritten with that row's text. UpdateText repeats the same replacement later for any root,
 * and GetRowText looks up one id. Both depend on the rows stored by InitXmlParser, so they need
 * Start to have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml;

public class GameXmlParser : MonoBehaviour {

	/// <summary>
	/// Holds one row's id and text elements. The getters log a warning when the element was never
	/// set, but still return it.
	/// </summary>
	private struct Strings
	{
		private XmlElement id;
		private XmlElement text;

		public void SetId(XmlElement value) { id = value; }
		public void SetText(XmlElement value) { text = value; }

		public XmlElement GetId() 
		{  
			if (id == null) 
				Debug.LogWarning("Not init id xml strings");
			
			return id; 
		}
		public XmlElement GetText() 
		{
			if (text == null) 
				Debug.LogWarning("Not init text xml strings");
			
			return text; 
		}
	}

	private GameObject gameRootObject;
	private Text[] texts;
	private TextMesh[] texts_mesh;
	/// <summary>
	/// One entry per row element, in document order. It is filled only when the strings file
	/// exists.
	/// </summary>
	private Strings[] structStr;

	// Use this for initialization
	void Start () {
		InitXmlParser ();
	}

	string GetPathStrings(string lang) 
	{
		// The code gets an underscore prefix, so "de" gives "strings_de.xml".
		lang = "_" + lang;
		string path;

		if (Application.platform == RuntimePlatform.IPhonePlayer) 
		{
			path = Application.dataPath + "/Raw/strings" + lang + ".xml";
		} 
		else if (Application.platform == RuntimePlatform.Android) // for Android
		{	
			// On Android the streaming asset is read through WWW with a busy wait, then written to
			// persistentDataPath. This lets File.Exists and XmlDocument.Load work on a plain file
			// path.
			string pathBuilder = System.IO.Path.Combine (Application.streamingAssetsPath, "strings" + lang + ".xml");
			WWW reader = new WWW(pathBuilder);
			while(!reader.isDone) {}
			
			string persistantPath = Application.persistentDataPath + "/strings" + lang + ".xml";
			System.IO.File.WriteAllBytes (persistantPath, reader.bytes);
			reader.Dispose();

			path = persistantPath;	
		}
		else 
		{
			path = Application.dataPath + "/StreamingAssets/strings" + lang + ".xml";
		}

		return path;
	}

	string GetLang() 
	{
		// If the Java locale call fails, the "Error: " string it returns never equals "hi_IN", so
		// the system-language switch decides.
		if (GetJavaLanguageToString () == "hi_IN")
			return "hi";

		string lang = string.Empty;

		SystemLanguage sl = Application.systemLanguage;

		switch(sl) 
		{
		case SystemLanguage.Chinese :
		case SystemLanguage.ChineseSimplified:
		case SystemLanguage.ChineseTraditional:
			lang = "ch";
		break;
		case SystemLanguage.German:
			lang = "de";
		break;
		case SystemLanguage.Spanish:
			lang = "es";
		break;
		case SystemLanguage.French:
			lang = "fr";
		break;
		case SystemLanguage.Japanese:
			lang = "jp";
		break;
		case SystemLanguage.Russian:
			lang = "ru";
		break;
		case SystemLanguage.Korean:
			lang = "kr";
		break;
		// Any language not listed falls back to English.
		default:
			lang = "en";
		break;
		}

		return lang;
	}
		
	public static string GetJavaLanguageToString() {
		try {
			AndroidJavaClass cls_Locale = new AndroidJavaClass("java.util.Locale");
			AndroidJavaObject obj_Locale = cls_Locale.CallStatic<AndroidJavaObject>("getDefault");
			string lang = obj_Locale.Call<string>("toString");
			return lang;
		}
		catch (System.Exception ex) {
			return "Error: "+ex.Message;
		}
	}


	void InitXmlParser() 
	{
		string lang = GetLang ();

		gameRootObject = GameObject.Find ("obj_game_root");

		string xmlPath = GetPathStrings(lang);

		if(System.IO.File.Exists(xmlPath)) 
		{
			XmlDocument strings_xmlDoc = new XmlDocument();
			// With no resolver, external DTDs and entities referenced by the file are not fetched
			// while loading.
			strings_xmlDoc.XmlResolver = null;
			strings_xmlDoc.Load(xmlPath);
			XmlNodeList rows = strings_xmlDoc.GetElementsByTagName("row");

			structStr = new Strings[rows.Count];

			texts = gameRootObject.GetComponentsInChildren<Text> (true);
			texts_mesh = gameRootObject.GetComponentsInChildren<TextMesh>(true);
			
			for (int i = 0; i < rows.Count; i++)
			{
				// Id and text elements are paired by their index across the whole document. This
				// assumes each row has exactly one id followed by one text, in order.
				XmlElement xId = ((XmlElement)strings_xmlDoc.GetElementsByTagName("id")[i]);
				XmlElement xText = ((XmlElement)strings_xmlDoc.GetElementsByTagName("text")[i]);

				structStr[i].SetId(xId);
				structStr[i].SetText(xText);

				for(int j = 0; j < texts.Length; j++) 
				{
					// The label's scene text acts as the key. For example, a label reading
					// BTN_PLAY becomes "Play" if that row's id is BTN_PLAY. Once replaced, the
					// label no longer matches that id.
					if(xId.InnerText == texts[j].text) 
						texts[j].text = xText.InnerText;
				}

				for(int j = 0; j < texts_mesh.Length; j++) 
				{
					if(xId.InnerText == texts_mesh[j].text) 
						texts_mesh[j].text = xText.InnerText.Replace("\\n", "\n");
				}
			}
	
		} else 
		{
			Debug.LogWarning("File " + xmlPath + " not found");
		}
	}

	/// <summary>
	/// Re-scans the given root, or obj_game_root when none is passed, so that objects created after
	/// Start get localized. It also replaces the cached texts and texts_mesh arrays.
	/// </summary>
	public void UpdateText(GameObject root = null) 
	{
		if (root == null)
			root = gameRootObject;

		texts = root.GetComponentsInChildren<Text> (true);
		texts_mesh = root.GetComponentsInChildren<TextMesh>(true);

		for (int i = 0; i < structStr.Length; i++)
		{
			
			XmlElement xId = structStr[i].GetId();
			XmlElement xText = structStr[i].GetText();

			for(int j = 0; j < texts.Length; j++) 
			{
				if(xId.InnerText == texts[j].text) 
					texts[j].text = xText.InnerText;
			}
				
			for(int j = 0; j < texts_mesh.Length; j++) 
			{
				if(xId.InnerText == texts_mesh[j].text) 
					texts_mesh[j].text = xText.InnerText.Replace("\\n", "\n");
			}
		}
	}

	public string GetRowText(string id_text) 
	{
		// Linear search in which the first row with a matching id wins. An empty string means no
		// row matched.
		for (int i = 0; i < structStr.Length; i++)
		{
			XmlElement xId = structStr[i].GetId();
			XmlElement xText = structStr[i].GetText();

			if(xId.InnerText == id_text) 
				return xText.InnerText;
		}

		return string.Empty;
	}

}

/*
 * Loads a newline-separated word list from a text resource named by the localization key
 * "dictionary". It drops palindromes, uppercases the remaining words and collects the set of
 * characters they use. Loading can be asynchronous: poll LoadWordsList until it returns true, then
 * call LoadDictionaryFromWordsList. It can also be synchronous, because the getters call
 * LoadSyncDebug when no data exists yet. Parsing runs under a lock on the instance, and Clear
 * resets every field so the next load starts over.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Dictionary: Singleton<Dictionary>
{
	private List<string> words;
	
	private char[] alphabet;
	
	private volatile bool loaded = false;
	
	private volatile bool loading = false;
	
	private string dictionaryText;
	
	private ResourceRequest resourceRequest;
		
    protected Dictionary () {} 
	
	private string GetFilename() {
		
		string name;
		
		try {
			// Falls back to the short English list when the lookup throws.
			name = SmartLocalization.LanguageManager.Instance.GetTextValue("dictionary");
		} catch (Exception e) {
			Debug.LogError("Dictionary: error loading file name, " + e.ToString());
			name = "en_dic_short";
		}
		
		Debug.Log ("Dictionary file name: " + name);
		return name;
	}
	
	public bool IsLoaded() {
		return loaded;
	}
	
	public bool isLoading() {
		return loading;
	}
	
	
	
	/*
	 * Return dictionary words
	 */
	public List<string> GetDictionary() {
		
		if (words == null) {
			Debug.LogError("Dictionary: no dictionary, are we in debug mode?");
			// Loads synchronously on first access, so the caller blocks until parsing and the
			// alphabet are done.
			Instance.LoadSyncDebug();
		
		}
		
		return words;
	}
	
	public void LoadSyncDebug() {
		TextAsset dictionarytxt = Resources.Load(GetFilename(), typeof(TextAsset)) as TextAsset;
		dictionaryText = dictionarytxt.text;
		
		
		LoadDictionaryFromWordsList ();
		
		
	}
	
	/// <summary>
	/// Polled: the first call starts the asynchronous load and returns false. Later calls return
	/// false until the request is done, and from then on every call copies the text and returns
	/// true.
	/// </summary>
	public bool LoadWordsList() {
		
		if (resourceRequest == null) {
			resourceRequest = Resources.LoadAsync(GetFilename(), typeof(TextAsset));
		} else if (resourceRequest.isDone) {
			TextAsset dictionarytxt = resourceRequest.asset as TextAsset;
			dictionaryText = dictionarytxt.text;
			
			return true;
		}
		
		return false;
	}
	
	/*
	 * Get alphabet of dictionary words
	 */
	public char[] GetAlphabet() {
		
		if (alphabet == null) {
			Debug.LogError("Dictionary: no alphabet, are we in debug mode?");
			Instance.LoadSyncDebug();
		}
		
		return alphabet;
	}
	
	private void CreateAlphabet() {
		
		HashSet<char> labels = new HashSet<char> ();
		
		foreach (string word in words) {
			char[] wordChars = word.ToCharArray();
			
			foreach (char wordChar in wordChars) {
				labels.Add(wordChar);
			}
		}
		
		Debug.Log ("alphabet size: " + labels.Count);
		// Character order follows the HashSet's enumeration, not any sort.
		alphabet = new char[labels.Count];
		
		int i = 0;
		foreach (char c in labels) {
			alphabet[i++] = c;
		}
		
	}
	
	public void LoadDictionaryFromWordsList() {

		// Once words exist, repeat calls do nothing, and a call before any text was fetched also
		// does nothing.
		lock(this) {	
			if (words != null) {
				Debug.Log ("already loaded");
				return;
			}
			
			if (dictionaryText == null) {
				Debug.Log ("no dictionary");
				return;
			}
		
			loading = true;
			
			
			DateTime start = DateTime.Now;
			
			char[] delimiters = {'\n'};
			
			string[] wordsArray = dictionaryText.Split (delimiters);
			
			Debug.Log ("words array length: " + wordsArray.Length);
			
			words = new List<string>();
			
			
			int palindromesCount = 0;
			// The comparison is case-sensitive and happens before uppercasing: "level" is dropped,
			// while "Anna" is kept as "ANNA". Empty and one-letter entries equal their reverse, so
			// they are dropped too.
			foreach (string word in wordsArray) {
				string reverse = Reverse(word);
				
				if (!word.Equals(reverse)) {
					words.Add (word.ToUpper());
				} else {
					palindromesCount ++;
				}
				
			}
			
			Debug.Log (palindromesCount + " words filtered as thery are palindromes");
			
			DateTime end = DateTime.Now;
			
			TimeSpan span = end.Subtract(start);
			
			CreateAlphabet ();
			
	        loaded = true;
			loading = false;


	        Debug.Log ("Loaded in " + span.TotalMilliseconds + " ms");
		}
	}
	
	
	private string Reverse(string s) {
		char[] charArray = s.ToCharArray();
		Array.Reverse( charArray );
		return new string( charArray );
	}
	
	public void Clear() {
		Debug.Log("Dictionary: Clear");
		
		words = null;
		alphabet = null;
		loaded = false;
		loading = false;
		resourceRequest = null;
		dictionaryText = null;

		
	}
}

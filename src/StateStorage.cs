using UnityEngine;
using System.IO;
using System.Xml.Serialization;

/* StateStorage.cs
 * 
 * Simple helper class for storing & retrieving serializable objects using PlayerPrefs.
 * 
 */


public class StateStorage {

	//clear data stored on device
	public static void ClearData(string key){
		PlayerPrefs.DeleteKey(key);
		// Saved immediately so the deletion persists even if the app is killed.
		PlayerPrefs.Save();
	}
	
	//retrieve an object from PlayerPrefs
	public static bool LoadData<T>(string key, ref T target){
		// Returns false and leaves target untouched when the key is missing; a stored string that
		// is not valid XML for T throws.
		if(PlayerPrefs.HasKey(key)){
			
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			StringReader sr = new StringReader(PlayerPrefs.GetString(key));
			T resultObject = (T)serializer.Deserialize(sr);
			target =  resultObject;
			return true;
		}
		return false;
	}
	
	//storing an object in PlayerPrefs; note that T is strongly typed
	public static void SaveData<T>(string key, T source){
	
		// Saving with one T and loading with another fails, so a key must always be read back as
		// the type it was saved with.
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		StringWriter sw = new StringWriter();
		serializer.Serialize(sw, source);
		
		PlayerPrefs.SetString(key, sw.ToString());
		PlayerPrefs.Save();
	}
}

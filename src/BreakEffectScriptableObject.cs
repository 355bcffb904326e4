/*
 * Looks up break effect data by block name from the asset's serialized list. A name-keyed
 * dictionary is built lazily on the first lookup and then reused, so later edits to dataList are
 * not seen.
 */
using UnityEngine;
using System.Collections.Generic;

public class BreakEffectScriptableObject : ScriptableObject 
{
	public List<BreakEffectData> dataList;
	private Dictionary<string, BreakEffectData> dataDict;

	private Dictionary<string, BreakEffectData> DataDict {
		get {
			if (dataDict == null) {
				dataDict = new Dictionary<string, BreakEffectData> ();
				for (int i = 0; i < dataList.Count; i++) {
					var d = dataList [i];
					// When names repeat, the first entry in list order wins and later ones are
					// skipped.
					if (!dataDict.ContainsKey (d.blockName)) {
						dataDict.Add (d.blockName, d);
					}
				}
			}
			return dataDict;
		}
	}

	/// <summary>
	/// Returns null for an unknown name instead of throwing.
	/// </summary>
	public BreakEffectData this [string name] {
		get {
			if (DataDict.ContainsKey (name)) {
				return DataDict [name];
			}
			return null;
		}
	}

}

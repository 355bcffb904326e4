/*
 * Character row read from a table: identity, grade limits, collection rule, prefab, two skill
 * records, and image names for fever and cut-scene effects.
 */
using UnityEngine;

// Raw data from csv
[System.Serializable]
public class RawCharacterData
{
	public int index;
	public int sortIndex;
	public string name;
	public int grade;
	public int maxGrade;
	private int collectionType;
	public int collectionValue;
	public string prefabName;
	public RawSkillData passiveSkillData;
	public RawSkillData activeSkillData;
	public string descriptionKey;
	
	// It used after fever time effect.
	public string full_image;

	// Hero cut scene sprites
	public string skill_ready_image;
	public string skill_ready_image_bg;
	public string cutscene_anim;

	/// <summary>
	/// The constructor empties the strings and creates both skill records so they are never null.
	/// sortIndex, maxGrade and the collection values stay at 0.
	/// </summary>
	public RawCharacterData()
	{
		index = 0;
		name = string.Empty;
		grade = 0;
		prefabName = string.Empty;
		passiveSkillData = new RawSkillData();
		activeSkillData = new RawSkillData();
		descriptionKey = string.Empty;

		full_image = string.Empty;

		skill_ready_image = string.Empty;
		skill_ready_image_bg = string.Empty;
		cutscene_anim = string.Empty;
	}

	/// <summary>
	/// collectionType is kept as an int and cast to the enum on each read.
	/// </summary>
	public CharacterData.ECharacterCollectionType CollectionType{get{ return (CharacterData.ECharacterCollectionType)collectionType; } }
}

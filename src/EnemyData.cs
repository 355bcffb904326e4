/*
 * Serializable enemy settings: health, turn limit, block name lists, prefab name, and attack and
 * destroy counts.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class EnemyData {
    public int maxHP;
    public int maxTurn;

    public List<string> equipBlock;
	public List<string> destroyBlock;
    public List<string> missionBlockList;

	public string prefabName;
    public int attackCount;
    public int destroyCount;

    public EnemyData() {
        // Both start at -1 until serialized data replaces them.
        this.maxHP = -1;
        this.maxTurn = -1;
        this.equipBlock = new List<string>();
        this.missionBlockList = new List<string>();
        this.prefabName = string.Empty;
        this.attackCount = 0;
    }
}

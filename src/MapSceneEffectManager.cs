/*
 * Holds map-scene effect references and returns the shared SceneEffectManager instance cast to
 * this type.
 */
using UnityEngine;

public class MapSceneEffectManager : SceneEffectManager
{
	public ParticleSystem unlockMap;
	public ParticleSystem mapHere;
	public GameObject objTicketUnlocked;
	public ParticleSystem bossOpenEffect;

	public static new MapSceneEffectManager Instance
	{
		get
		{
			return (MapSceneEffectManager)SceneEffectManager.Instance;
		}
	}
}

/*
 * Shows a guide popup with a localized title and description and an optional animation. Tile
 * colliders are turned off while the popup is enabled and back on when it is disabled.
 */
using UnityEngine;

public class GuidePopup : PopupSmallAppear {

	public GuidePopupData guidePopupData;

	public UILabel titleLabel;
	public UILabel descriptionLabel;
	public GameObject animationObj;

	void OnEnable()
	{
		if (SceneSingleton<TileManager>.Instance != null)
		{
			SceneSingleton<TileManager>.Instance.SetTilesColliderEnabled(false);
		}
	}
	
	void OnDisable()
	{
		if (SceneSingleton<TileManager>.Instance != null)
		{
			SceneSingleton<TileManager>.Instance.SetTilesColliderEnabled(true);
		}
	}

	public void Set(GuidePopupData guidePopupData)
	{
		this.guidePopupData = guidePopupData;
		
		titleLabel.text = Localization.Get (guidePopupData.Title);
		descriptionLabel.text = Localization.Get(guidePopupData.Desctiption);
		
		// The animation prefab is looked up by name under Prefab/Animation. If the prefab is
		// missing or animationObj is unset, the popup still appears without it. The instance is
		// parented first, so the unit scale and zero position are local to animationObj.
		Object effectPrefab = Resources.Load (string.Format("Prefab/Animation/{0}", guidePopupData.PrefabName));
		if (effectPrefab != null && animationObj != null)
		{
			GameObject effect = (GameObject)GameObject.Instantiate(effectPrefab);
			effect.transform.parent = animationObj.transform;
			effect.transform.localScale = Vector3.one;
			effect.transform.localPosition = Vector3.zero;
		}
		
		// The popup appears from the origin, whereas ItemUnlockPopup passes the button's position.
		appear (Vector3.zero);
	}
	
	public void OnOkButtonClicked ()
	{
		okButtonClicked ();
	}
}

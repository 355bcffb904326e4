/*
 * Forwards presses on this object to the linked option button's click handler.
 */
using UnityEngine;

public class OptionBgButton : MonoBehaviour {

	public OptionButton optionButton;

	void Start() {
	}

	void Update() {
	}

	void OnPress(bool isDown) {
		if(isDown && optionButton != null) {
			optionButton.OnClick();
		}
	}
}

/*
 * Component placed on a heart add button, receiving its OnClick message.
 */
using UnityEngine;

public class HeartAddButton : MonoBehaviour {
	private void OnClick() {
	}
}

/*
 * Declares a component with an empty body.
 */
using UnityEngine;

public class ScrollPosSaver : MonoBehaviour {

}

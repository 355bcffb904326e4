// Stands in for NGUI's UIWidgetContainer: the base of button, grid and progress bar scripts.
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}

// Stands in for NGUI's UIFont: a bitmap font asset (placeholder).
using UnityEngine;

public class UIFont : MonoBehaviour
{
}

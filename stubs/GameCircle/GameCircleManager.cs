// Stand-in for Amazon GameCircle's GameCircleManager (the plugin's callback receiver; does nothing here).
using UnityEngine;

public class GameCircleManager : MonoBehaviour
{
}

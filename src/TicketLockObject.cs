/*
 * Declares a component whose ticketButtonClicked handler has an empty body.
 */
using UnityEngine;

public class TicketLockObject : MonoBehaviour
{
    void ticketButtonClicked()
    {
    }
}

/*
 * On creation, advances the Manager's EventManager to its next event once.
 */
using UnityEngine;

public class EventNextScript : MonoBehaviour
{
    void Start()
    {
        GameObject.Find("Manager").GetComponent<EventManager>().AdvanceEvent();
    }
}

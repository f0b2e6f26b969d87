/*
 * Lets the player drag this object to the left with a gesture to trigger an event. IT_Gesture drag
 * start and end events set and clear beingDragged, and FixedUpdate polls that flag to move the
 * object on each physics step. The object can never move right of the x it had at Start. When its
 * local x goes past -515, it sets an event flag, starts the matching event and destroys its
 * parent. A multi-tap on the object only queues a text event.
 */
using UnityEngine;
using UniRx;

/// <summary>
/// SwipeWindowScript。
/// </summary>
public class SwipeWindowScript : MonoBehaviour
{
    // ドラッグ中か
    private bool beingDragged;
    // カメラ
    Camera camera;

    private Vector3 screenPoint;
    private Vector3 offset;

    private float startPosX;

    /// <summary>
    /// Handlers are added here and removed in OnDisable, so a disabled object gets no gesture
    /// callbacks.
    /// </summary>
    private void OnEnable()
    {
        IT_Gesture.onDraggingStartE += OnDraggingStart;
        IT_Gesture.onDraggingEndE += OnDraggingEnd;
        IT_Gesture.onMultiTapE += OnMultiTap;

    }
    
    void OnDisable()
    {
        IT_Gesture.onDraggingStartE -= OnDraggingStart;
        IT_Gesture.onDraggingEndE -= OnDraggingEnd;
        IT_Gesture.onMultiTapE -= OnMultiTap;
    }

    void Start(){
        camera = GameObject.Find("UICamera").GetComponent<Camera>();
        startPosX = transform.position.x;
    }

    void OnDraggingStart(DragInfo dragInfo){
        Ray ray = camera.ScreenPointToRay(dragInfo.pos);
        RaycastHit hit;
        // A drag starts only when the ray's first hit is this object's own collider. The offset
        // keeps the grab point fixed relative to the pointer while dragging.
        if (Physics.Raycast(ray, out hit, Mathf.Infinity) && hit.transform == transform){
            SoundManager.Instance.PlaySE(define.SoundSqueaking, 1f);
            beingDragged = true;
            screenPoint = Camera.main.WorldToScreenPoint(transform.position);
            offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
        }
    }

    void OnDraggingEnd(DragInfo dragInfo){
        beingDragged = false;
    }

    void FixedUpdate(){
        if(beingDragged){
            DragObject();
        }
    }

    private void DragObject()
    {
        if(false == GameData.Instance.CanTouchFlg)
        {
            return;
        }
        var curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
        var curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset;

        // Only x follows the pointer; y and z keep their current values.
        curPosition.y = transform.position.y;
        curPosition.z = transform.position.z;

        // Pulling right past the starting x ends the drag instead of moving the object, so it only
        // ever travels left of where it began.
        if(startPosX < curPosition.x){
            beingDragged = false;
            return;
        }

        transform.position = curPosition;
        SoundManager.Instance.PlaySE(define.SoundSqueaking, 1f);

        if(transform.localPosition.x < - 515){
            GameData.Instance.SetEventFlg("FLG_EXHIBITION_II_OPEN_GLASS_CASE");
            if(GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("EVENT_EXHIBITION_II_OPEN_GRASS")){
                GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
            }
            Destroy(transform.parent.gameObject);
        }
    }

    void OnMultiTap(Tap tap){
        Ray ray = Camera.main.ScreenPointToRay(tap.pos);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, Mathf.Infinity) && hit.transform == transform){
            GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("TEXT_EXHIBITION_II_GLASS");
        }
    }
}

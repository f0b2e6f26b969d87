/*
 * Makes its object rise 0.4 local units over one second while turning to face the main camera
 * every frame, then destroys the object when the rise ends.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// ガチャ結果管理クラス
/// </summary>
public class GetMagatamaScript : MonoBehaviour
{
    private Camera        targetCamera;

    void Start()
    {
        targetCamera = GameObject.Find("CameraObject/Main Camera").GetComponent<Camera>();
        transform.DOLocalMoveY(transform.localPosition.y + 0.4f, 1.0f).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }

    void Update()
    {
        transform.LookAt(targetCamera.transform.position);
    }
}

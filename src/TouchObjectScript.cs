/*
 * Decides whether a scene object can be touched and what a touch does. On enable, objects whose
 * specialEventNo is 0 are switched on or off from the scenes and event flags that GameData lists
 * under the object's name. Objects with a nonzero number are left to the room-specific setters,
 * which other code calls as room and random events begin and end. Every switch goes through
 * ChangeTouchEvent, which acts on the first BoxCollider, GraphicCast child or Button it finds. A
 * tap starts the event keyed by the object's name through EventManager. The public On… handlers
 * may also destroy the object or its parent, and may end or advance the current event after a
 * short delay.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// TouchObjectScript
/// </summary>
public class TouchObjectScript : MonoBehaviour
{
    /// <summary>
    /// 特殊イベント番号
    /// </summary>
    [SerializeField]
    private int specialEventNo;

    /// <summary>
    /// 一回だけ処理か
    /// </summary>
    [SerializeField]
    private bool isOnce;

    /// <summary>
    /// 強制処理か
    /// </summary>
    [SerializeField]
    private bool isForced;

    /// <summary>
    /// 判定位置
    /// </summary>
    [SerializeField]
    private bool isAfterNo = true;

    /// <summary>
    /// Each enable re-checks the touch state: the scene rule runs first, and the flag rules apply
    /// only when the scene allows touch. The tap handler is taken off first, so it stays added once.
    /// </summary>
    private void OnEnable()
    {
        if (null != this.GetComponent<TouchScript.Gestures.TapGesture>())
        {
            this.GetComponent<TouchScript.Gestures.TapGesture>().Tapped -= TouchEvent;
            this.GetComponent<TouchScript.Gestures.TapGesture>().Tapped += TouchEvent;
        }

        if(ChangeTouchInScene())
        {
            ChangeTouchInFlg();
        }
    }

    /// <summary>
    /// ボタンイベントをコール
    /// </summary>
    /// <param name="sender">object</param>
    /// <param name="e">EventArgs</param>
    public void TouchEvent(object sender, EventArgs e)
    {
        // Touches are ignored while GameData.CanTouchFlg is false; the same check guards the other
        // handlers here that start events.
        if(false == GameData.Instance.CanTouchFlg)
        {
            return;
        }

        // For collider objects, a tap is also dropped while the EventCanvas image is active, so
        // taps on world objects do nothing while that image is shown.
        if (null != GetComponent<BoxCollider>())
        {
            if (GameObject.Find ("EventCanvas/Image").GetComponent<Image> ().isActiveAndEnabled)
            {
                return;
            }
        }

        // isOnce turns touch off before the event starts, so a second tap cannot start it again.
        if (this.isOnce)
        {
            ChangeTouchEvent(false);
        }


        // A name starting with MAGATAMA_ marks a pickup: touch is disabled, the pickup prefab
        // spawns at this position, and the object's own name is stored as an event flag. No event
        // is looked up by name in this case.
        if(this.transform.name.StartsWith("MAGATAMA_"))
        {
            ChangeTouchEvent(false);
            var preObject = Instantiate(Resources.Load<GameObject>("Prefabs/Common/GET_MAGATAMA"), Vector3.zero, Quaternion.identity) as GameObject;
            preObject.transform.position = this.transform.position;
            GameData.Instance.SetEventFlg(this.transform.name);

            // 勾玉取得SE
            GameObject.Find("Manager").GetComponent<EventManager>().GetMagatama();
        }
        else if (GameObject.Find("Manager").GetComponent<EventManager>().SetEvent(this.transform.name))
        {
            // StartEvent runs only when SetEvent accepted the name; a name with no event does
            // nothing.
            GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
        }
    }

    /// <summary>
    /// イベント初期期シーン判定
    /// </summary>
    public bool ChangeTouchInScene()
    {
        // Objects with a special number skip the scene rule and return false, so OnEnable never
        // applies the flag rules to them either.
        if(0 != this.specialEventNo)
        {
            return false;
        }

        string[] eventScenes = GameData.Instance.GetEventScene(this.transform.name);


        // A null list, an empty list, or a first entry equal to the empty string means no scene
        // restriction, and the method returns true without changing touch.
        if (null != eventScenes && 0 < eventScenes.Length && string.Empty != eventScenes[0])
        {
            bool isMatchScene = false;

            // Example: with scenes {"A","B"} and SceneString "B", the second entry matches, so
            // touch is enabled and true is returned. With "C", touch is disabled and false is
            // returned, so the flag rules are skipped.
            for (int i = 0; i < eventScenes.Length; i++)
            {
                if (GameData.Instance.SceneString.Equals(eventScenes[i]))
                {
                    isMatchScene = true;
                    break;
                }
            }

            if (isMatchScene)
            {
                this.ChangeTouchEvent(true);
            }
            else
            {
                this.ChangeTouchEvent(false);
            }

            return isMatchScene;
		}

        return true;
    }

    /// <summary>
    /// イベント初期時フラグを元にタッチ制御
    /// </summary>
    public void ChangeTouchInFlg()
    {
        if(0 != this.specialEventNo)
        {
            return;
        }

        // Two rules run in turn. The "not" flag enables touch only while that flag is unset; the
        // "on" flag then enables it only while its flag is set. When both apply, the second
        // decides: an unset not-flag enables touch, but an unset on-flag then disables it.
        string targetEvent = GameData.Instance.GetActiveEventNotFlg(this.transform.name);

        if (null != targetEvent && string.Empty != targetEvent)
        {  
            if (GameData.Instance.GetEventFlg(targetEvent))
            {
                ChangeTouchEvent(false);
            }
            else
            {
                ChangeTouchEvent(true);
            }
        }

        string targetEventOn = GameData.Instance.GetActiveEventFlg(this.transform.name);

        if (null != targetEventOn && string.Empty != targetEventOn)
        {  
            if (GameData.Instance.GetEventFlg(targetEventOn))
            {
                ChangeTouchEvent(true);
            }
            else
            {
                ChangeTouchEvent(false);
            }
        }
    }

    /// <summary>
    /// タッチ有効、無効切り替え
    /// </summary>
    /// <param name="flg">Colliderフラグ</param>
    private void ChangeTouchEvent(bool flg)
    {
        // Only the first target found is changed: a BoxCollider, else a child named GraphicCast,
        // else a Button. An object with none of these is left unchanged.
        if(null != GetComponent<BoxCollider>())
        {
            GetComponent<BoxCollider>().enabled = flg;
        }
        else if(null != transform.FindChild("GraphicCast"))
        {
            // GraphicCast draws nothing, so toggling it here only decides whether the child can
            // receive UI raycasts.
            transform.FindChild("GraphicCast").GetComponent<GraphicCast>().enabled = flg;
        }
        else if(null != GetComponent<Button>())
        {
            GetComponent<Button>().interactable = flg;
            GetComponent<Button>().enabled = flg;
        }
    }

    /// <summary>
    /// ボタンイベントをコール(イベント再生、外部prefab削除無し)
    /// </summary>
    public void OnTouchEventCanMulti()
    {
        if(false == GameData.Instance.CanTouchFlg)
        {
            return;
        }

        // Unlike TouchEvent, there is no overlay check or isOnce handling here, so this handler
        // can start its event repeatedly.
        if(GameObject.Find("Manager").GetComponent<EventManager>().SetEvent(this.transform.name))
        {
            GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
        }
    }

    /// <summary>
    /// ボタンイベントをコール(イベント終了後親prefab削除)
    /// </summary>
    /// <param name="isParent">親Flag</param>
    public void OnTouchEventAndDestoryPrefab(bool isParent)
    {
        if(false == GameData.Instance.CanTouchFlg)
        {
            return;
        }

        // The object is destroyed whether or not an event started; isParent selects the parent
        // instead of this object.
        if(GameObject.Find("Manager").GetComponent<EventManager>().SetEvent(this.transform.name))
        {
            GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
        }

        if(isParent)
        {
            Destroy(gameObject.transform.parent.gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// ボタンイベントをコール(処理終了後親prefab削除)
    /// </summary>
    /// <param name="isParent">親Flag</param>
    public void OnTouchEventDestoryPrefab(bool isParent)
    {
        if(isParent)
        {
            Destroy(gameObject.transform.parent.gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// ボタンイベントをコール(処理終了後親prefab削除&イベント終了)
    /// </summary>
    /// <param name="isParent">親Flag</param>
    public void OnTouchEventDestoryPrefabAndEndEvetn(bool isParent)
    {
        // 0.3秒後にイベント終了判定
        Observable.Timer(TimeSpan.FromSeconds(0.3f)).Subscribe(_ => {
            // The timer is not bound to this object, and its callback finds the Manager by name,
            // so it still runs after the Destroy below. Both EndEvent arguments are passed as
            // empty strings.
            GameObject.Find("Manager").GetComponent<EventManager>().EndEvent(string.Empty, string.Empty);
        });

        if(isParent)
        {
            Destroy(gameObject.transform.parent.gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// ボタンイベントをコール(処理終了後強制表示の為ジャンプ)
    /// </summary>
    /// <param name="eventKey">イベントキー</param>
    public void OnTouchEventJumpEventAndDestoryPrefab(string eventKey)
    {
        // With isForced set, CancelMsgDispose is called before the jump to eventKey.
        if(this.isForced)
        {
            GameObject.Find("Manager").GetComponent<EventManager>().CancelMsgDispose();
        }
        if (GameObject.Find("Manager").GetComponent<EventManager>().SetEvent(eventKey))
        {
            GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
        }

        // The parent is destroyed here whatever SetEvent returned.
        Destroy(gameObject.transform.parent.gameObject);
    }

    /// <summary>
    /// ボタンイベントをコール(処理終了後イベント再生)
    /// </summary>
    /// <param name="isParent">親Flag</param>
    public void OnTouchEventNextEventAndDestoryPrefab(bool isParent)
    {
        // 0.3秒後にイベントを進める
        Observable.Timer(TimeSpan.FromSeconds(0.3f)).Subscribe(_ => {
            // The event advances after 0.3 seconds, while the destroy below happens in this call.
            GameObject.Find("Manager").GetComponent<EventManager>().AdvanceEvent();
        });

        if(isParent)
        {
            Destroy(gameObject.transform.parent.gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Matches OnTouchEventDestoryPrefabAndEndEvetn with isParent true, except that the end check
    /// waits 0.2 seconds.
    /// </summary>
    public void OnSelectNoOnBackBtn()
    {
        // 0.2秒後にイベント終了判定
        Observable.Timer(TimeSpan.FromSeconds(0.2f)).Subscribe(_ => {
            GameObject.Find("Manager").GetComponent<EventManager>().EndEvent(string.Empty, string.Empty);
        });

        Destroy(gameObject.transform.parent.gameObject);
    }

    /// <summary>
    /// タッチ時SEセッター
    /// </summary>
    /// <param name="seName">SE名</param>
    public void PlaySE(string seName)
    {
        SoundManager.Instance.PlaySE(seName, 1f);
    }

    /// <summary>
    /// 玩具部屋のイベント無し時タッチを有効にする
    /// </summary>
    public void SetPlayRoomTouch()
    {
        // Only objects with a nonzero special number take part; 0 means the object follows the
        // scene and flag rules from OnEnable.
        if(0 == this.specialEventNo)
        {
            return;
        }

        // Example with PlayroomEnterCount 3: in both branches, an isAfterNo object numbered 2 is
        // enabled and one numbered 4 is disabled. Without isAfterNo, once FLG_ESCAPE_PLAYROOM is
        // set only number 6 is enabled; before that, only number 3, the one equal to the count.
        if(GameData.Instance.GetEventFlg("FLG_ESCAPE_PLAYROOM"))
        {
            if(this.isAfterNo)
            {
                if(this.specialEventNo <= GameData.Instance.PlayroomEnterCount)
                {
                    this.ChangeTouchEvent(true);
                }
                else
                {
                    this.ChangeTouchEvent(false);
                }
            }
            else if(6 == this.specialEventNo)
            {
                this.ChangeTouchEvent(true);
            }
            else
            {
                this.ChangeTouchEvent(false);
            }
        }
        else
        {
            if(this.isAfterNo)
            {
                if(this.specialEventNo <= GameData.Instance.PlayroomEnterCount)
                {
                    this.ChangeTouchEvent(true);
                }
                else
                {
                    this.ChangeTouchEvent(false);
                }
            }
            else if(this.specialEventNo == GameData.Instance.PlayroomEnterCount)
            {
                this.ChangeTouchEvent(true);
            }
            else
            {
                this.ChangeTouchEvent(false);
            }
        }

    }

    /// <summary>
    /// ランダムイベント後タッチ可能
    /// </summary>
    public void SetPlayRoomRandomEventTouch()
    {
        // Only objects numbered 7 respond to this and the following Off setter; calls on any other
        // object are ignored.
        if(7 == this.specialEventNo)
        {
            Debug.Log("TOUCH!!!");
            this.ChangeTouchEvent(true);
        }

    }

    /// <summary>
    /// ランダムイベント後タッチ可能
    /// </summary>
    public void SetPlayRoomRandomEventTouchOff()
    {
        if(7 == this.specialEventNo)
        {
            this.ChangeTouchEvent(false);
        }
    }

    /// <summary>
    /// 犬の部屋のイベント無し時タッチを有効にする
    /// </summary>
    public void SetDogroomRandomEventTouch()
    {
        // The dog room, warehouse and exhibition setters below all act only on number 1, so any
        // object numbered 1 responds to every one of them.
        if(1 == this.specialEventNo)
        {
            this.ChangeTouchEvent(true);
        }
        
    }

    /// <summary>
    /// 犬の部屋のランダムイベント後終了時にタッチを不可にする
    /// </summary>
    public void SetDogroomRandomEventTouchOff()
    {
        if(1 == this.specialEventNo)
        {
            this.ChangeTouchEvent(false);
        }
    }

    /// <summary>
    /// 十字架に稲光が光った場合のタッチ判定制御
    /// </summary>
    public void SetCrucifixThunderEventTouchChange()
    {
        // Objects numbered 1 are enabled and the three named text objects are disabled; any other
        // object keeps its current state.
        if(1 == this.specialEventNo)
        {
            this.ChangeTouchEvent(true);
        }
        else if(this.transform.name.Equals("TEXT_CROSS_PERSON") ||
            this.transform.name.Equals("TEXT_ROBE_PERSON") ||
            this.transform.name.Equals("TEXT_CRUCIFIXION_HOUSE"))
        {
            this.ChangeTouchEvent(false);
        }
    }

    /// <summary>
    /// 鏡を拭く婦人がいる時は、挙動停止
    /// </summary>
    public void PortraitMirrorLadyEventTouchChange()
    {
        // Disables touch on any object this is called on, whatever its number.
        this.ChangeTouchEvent(false);
    }

    /// <summary>
    /// 鏡を拭く婦人イベント後にタッチ有効
    /// </summary>
    public void PortraitMirrorLadyEndEventTouchChange()
    {
        // Touch is re-enabled first and the OnEnable rules are then rerun, so scene or flag rules
        // may switch it back off.
        if(0 != this.specialEventNo)
        {
            return;
        }
        this.ChangeTouchEvent(true);
         
        if(ChangeTouchInScene())
        {
            ChangeTouchInFlg();
        }

    }

    /// <summary>
    /// 倉庫ランダムイベント後のタッチ判定
    /// </summary>
    public void WarehouseRandumEventTouchChange()
    {
        if(1 == this.specialEventNo)
        {
            this.ChangeTouchEvent(true);
        }
    }

    /// <summary>
    /// 倉庫ランダムイベント後のタッチ判定終了
    /// </summary>
    public void WarehouseRandumEventTouchChangeOff()
    {
        if(1 == this.specialEventNo)
        {
            this.ChangeTouchEvent(false);
        }
    }

    /// <summary>
    /// 展示Iランダムイベント後のタッチ判定
    /// </summary>
    public void ExhibitionIRandumEventTouchChange()
    {
        if(1 == this.specialEventNo)
        {
            this.ChangeTouchEvent(true);
        }
    }

    /// <summary>
    /// 展示Iランダムイベント後のタッチ判定終了
    /// </summary>
    public void ExhibitionIRandumEventTouchChangeOff()
    {
        if(1 == this.specialEventNo)
        {
            this.ChangeTouchEvent(false);
        }
    }

    /// <summary>
    /// 無銘刀URLにリンクする
    /// </summary>
    public void LinkMueitou()
    {
        // The event advances before the store page opens and the parent is destroyed.
        GameObject.Find("Manager").GetComponent<EventManager>().AdvanceEvent();

        Application.OpenURL("market://details?id=com.example.mueitou");

        Destroy(gameObject.transform.parent.gameObject);
    }
}

/*
 * Shows the sphere's inner images and motion for the current place. SetInSphare, unless a special
 * event is reported, calls SetTexture and then SetMotion. SetTexture picks numbered slots by place
 * key and hands them to SetPrefabTexture, which loads one texture per slot from Resources onto the
 * matching prefab in prefabDic; because Start fills that dictionary, Start must have run first.
 * The other public methods swap textures or the animator controller for specific events, and the
 * thunder one restores the place's motion after ten seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;

public class InSphareManager : MonoBehaviour
{

    [SerializeField]
    GameObject Sphare;

    [SerializeField]
    Shader shader;

    public GameObject prefab1;
    public GameObject prefab2;
    public GameObject prefab3;
    public GameObject prefab4;
    public GameObject prefab5;
    public GameObject prefab6;
    public GameObject prefab7;
    public GameObject prefab8;
    public GameObject prefab9;
    public GameObject prefab10;
    public GameObject prefab11;
    public GameObject prefab12;
    public GameObject prefab13;
    public GameObject prefab14;
    public GameObject prefab15;
    public GameObject prefab16;

    /// <summary>
    /// Maps slot numbers 1 to 16 to prefab1 to prefab16. SetPrefabTexture looks slots up by the
    /// parsed texture name, so a name outside 1 to 16 throws KeyNotFoundException.
    /// </summary>
    private Dictionary<int, GameObject> prefabDic = new Dictionary<int, GameObject>();

    // Use this for initialization
    void Start()
    {
        prefabDic.Add(1, prefab1);
        prefabDic.Add(2, prefab2);
        prefabDic.Add(3, prefab3);
        prefabDic.Add(4, prefab4);
        prefabDic.Add(5, prefab5);
        prefabDic.Add(6, prefab6);
        prefabDic.Add(7, prefab7);
        prefabDic.Add(8, prefab8);
        prefabDic.Add(9, prefab9);
        prefabDic.Add(10, prefab10);
        prefabDic.Add(11, prefab11);
        prefabDic.Add(12, prefab12);
        prefabDic.Add(13, prefab13);
        prefabDic.Add(14, prefab14);
        prefabDic.Add(15, prefab15);
        prefabDic.Add(16, prefab16);
    }

    //IN球体を表示
    public void SetInSphare()
    {
        // Both steps are skipped while the EventManager on the object named Manager reports a
        // special event.
        if (!GameObject.Find("Manager").GetComponent<EventManager>().IsSpecialEvent(string.Empty))
        {
            SetTexture();
            SetMotion();
        }
    }

    public void SetMotion()
    {
        // Exhibition places match by Contains and share the warehouse controller. A place with no
        // branch, such as Playroom, keeps whatever controller is already set. Instantiate gives
        // the sphere its own copy of the loaded controller.
        if (GameData.Instance.GetNowPlaceKey().Equals("Warehouse") || GameData.Instance.GetNowPlaceKey().Contains("Exhibition"))
        {
            Sphare.GetComponent<Animator>().runtimeAnimatorController = Instantiate(Resources.Load("Anim/AnimC_warehouse_sphere_in")) as RuntimeAnimatorController;
        }
        else if (GameData.Instance.GetNowPlaceKey().Equals("Dogroom"))
        {
            Sphare.GetComponent<Animator>().runtimeAnimatorController = Instantiate(Resources.Load("Anim/AnimC_dogroom_sphere_in")) as RuntimeAnimatorController;
        }
        else if (GameData.Instance.GetNowPlaceKey().Equals("Crucifixion"))
        {
            Sphare.GetComponent<Animator>().runtimeAnimatorController = Instantiate(Resources.Load("Anim/AnimC_crucifixion_sphere_in")) as RuntimeAnimatorController;
        }
    }

    void SetPrefabTexture(string[] stringArray, string folderName = "In")
    {
        foreach (string value in stringArray)
        {
            int targetNo = 0;

            // Exhibition places read from the Warehouse folder. For ExhibitionII with value "03"
            // and folder "In", the path becomes Background/Warehouse/In/03 and prefab3 receives
            // it.
            string path = GameData.Instance.GetNowPlaceKey();
            if (GameData.Instance.GetNowPlaceKey().Contains("Exhibition"))
                path = "Warehouse";

            //use int.TryParse
            if (int.TryParse(value, out targetNo))
            {

                string texturePath = "Background/" + path + "/" + folderName + "/" + value;

                // Each call builds a new material from the serialized shader and replaces the
                // renderer's whole material list with it. Slots that aren't listed are left
                // untouched, and this method only ever activates slots, never hides them.
                Material[] mats = new Material[1];
                mats[0] = new Material(shader);
                mats[0].mainTexture = Resources.Load(texturePath) as Texture;

                prefabDic[targetNo].GetComponent<Renderer>().materials = mats;
                prefabDic[targetNo].SetActive(true);
            }
        }

    }

    public void SetTexture()
    {

        // Asks this object and its children to reset their alpha before the new textures go on.
        // DontRequireReceiver avoids an error when nothing handles InitAlpha.
        gameObject.BroadcastMessage("InitAlpha", SendMessageOptions.DontRequireReceiver);
        string[] inSphareStrArray;

        if (GameData.Instance.GetNowPlaceKey().Equals("Warehouse"))
        {
            int targetNo = 0;
            //use int.TryParse
            if (int.TryParse(GameData.Instance.GetSceneSpriteNo(), out targetNo) && 3 < targetNo)
            {
                inSphareStrArray = new string[] { "01", "03" };
                SetPrefabTexture(inSphareStrArray);
            }
        }
        else if (GameData.Instance.GetNowPlaceKey().Equals("Playroom"))
        {
            // Playroom uses the In1 folder, and only until the
            // FLG_PLAYROOM_DISAPPEAR_WAREHOUSE_PICTURE flag is set.
            if(!GameData.Instance.GetEventFlg("FLG_PLAYROOM_DISAPPEAR_WAREHOUSE_PICTURE"))
            {
                inSphareStrArray = new string[] { "15", "16" };
                SetPrefabTexture(inSphareStrArray, "In1");
            }
        }
        else if (GameData.Instance.GetNowPlaceKey().Equals("Dogroom"))
        {
            inSphareStrArray = new string[] { "11", "12"};
            SetPrefabTexture(inSphareStrArray);
        }
        else if (GameData.Instance.GetNowPlaceKey().Equals("Crucifixion"))
        {
            inSphareStrArray = new string[] { "07", "08", "09", "10" };
            SetPrefabTexture(inSphareStrArray);
        }
        else if (GameData.Instance.GetNowPlaceKey().Equals("ExhibitionI"))
        {
            inSphareStrArray = new string[] { "01", "03" };
            SetPrefabTexture(inSphareStrArray);
        }
        else if (GameData.Instance.GetNowPlaceKey().Equals("ExhibitionII"))
        {
            inSphareStrArray = new string[] { "01", "03" };
            SetPrefabTexture(inSphareStrArray);
        }
    }

    /// <summary>
    /// SE再生
    /// </summary>
    public void PlaySE(string seName)
    {
        SoundManager.Instance.PlaySE(seName, 1.0f);
    }

    /// <summary>
    /// Playroom　イベント演出　絵が消えた後  in球体を自動で切り替える
    /// </summary>
    public void SetPlayroomRandomEventTexture()
    {
        string[] inSphareStrArray = new string[] { "15", "16" };
        SetPrefabTexture(inSphareStrArray,"In1");
    }

    /// <summary>
    ///  WarehouseのDisappearI演出　完了　球体絵差し替え
    /// </summary>
    public void SetDisappearWarehouseTexture()
    {
        string[] inSphareStrArray = new string[] { "15", "16" };
        // Uses the same slots 15 and 16 as Playroom, but from the In2 folder of whichever place is
        // current.
        SetPrefabTexture(inSphareStrArray, "In2");
    }

    public void StartFadeOut()
    {
        // Works only through receivers on this object or its children that handle
        // StartInSphareFadeOut; none is required.
        gameObject.BroadcastMessage("StartInSphareFadeOut", SendMessageOptions.DontRequireReceiver);
    }

    public void AnimCrucifixionThunder()
    {
        Sphare.GetComponent<Animator>().runtimeAnimatorController = Instantiate(Resources.Load("Anim/AnimC_crucifixion_thunder_event")) as RuntimeAnimatorController;
        // After ten seconds SetMotion reloads the controller for the place current at that moment.
        // AddTo ties the timer to this component, so it is disposed if the object is destroyed
        // first.
        Observable.Timer(System.TimeSpan.FromSeconds(10)).Subscribe(_ =>
        {
            SetMotion();
        }).AddTo(this);
    }

    /// <summary>
    /// Portrait　ランダムイベント絵が消えた後  in球体を自動で切り替える
    /// </summary>
    public void SetPortraitRandomEventTexture()
    {
        string[] inSphareStrArray = new string[] { "15", "16" };
        SetPrefabTexture(inSphareStrArray, "In");
    }

}

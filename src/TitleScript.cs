/*
 * Handles the title screen buttons. Start picks one of two promo banners at random and keeps its
 * index in promoNo, which OnPromo later reads to choose which page to open, so OnPromo relies on
 * Start having run. Most other handlers play a menu sound and then either open a link or spawn a
 * popup prefab as a child of this object. Game start instead plays the closing animation, hands
 * control to TitleManager and destroys the title two seconds later.
 */
using UnityEngine;
using System;

using LitJson;
using UniRx;

/// <summary>
/// Title Script
/// </summary>
public class TitleScript : MonoBehaviour
{
    /// <summary>
    /// プロモNo
    /// </summary>
    private int promoNo;
    
    private void Start ()
    {
        SetPromoBtn();
    }

    /// <summary>
    /// ゲームスタートボタン押下
    /// </summary>
    public void OnGameStart()
    {
        SoundManager.Instance.FadeOut();
        SoundManager.Instance.PlaySE(define.SoundOpenMenu, 1f);

        var animator = GetComponent<Animator>();
        // Restarts the closing animation from its first frame on layer 0.
        animator.Play ("Anim_title_end", 0, 0);

        GameObject.Find("Manager").GetComponent<TitleManager>().StartContinue();

        // Destruction waits two seconds, so the closing animation started above can run until
        // then.
        Observable.Timer(TimeSpan.FromSeconds(2f)).Subscribe(_ => {
            Destroy(this.gameObject);
        });
        
    }

    /// <summary>
    /// 公式ボタン押下
    /// </summary>
    public void OnPotalSite()
    {
        SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1f);
        Application.OpenURL("https://publisher.example/portal/public/index/?from=playroom");
    }

    /// <summary>
    /// コンフィグボタン押下
    /// </summary>
    public void OnConfig()
    {
        SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1f);
        var boadObject = Instantiate(Resources.Load<GameObject>("Prefabs/UI/ConfigPop"), Vector3.zero, Quaternion.identity) as GameObject;
        // Passing false keeps the prefab's local layout instead of its world position. The guard
        // prefab is nested under the popup, so destroying the popup removes both.
        boadObject.transform.SetParent(transform, false);
        boadObject.name = "ConfigPop";

        var preObject = Instantiate(Resources.Load<GameObject>("Prefabs/Title/ConfigGard"), Vector3.zero, Quaternion.identity) as GameObject;
        preObject.transform.SetParent(boadObject.transform, false);
        preObject.name = "ConfigGard";
    }

    /// <summary>
    /// Newボタン押下
    /// </summary>
    public void OnNewGame()
    {
        SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1f);
        var preObject = Instantiate(Resources.Load<GameObject>("Prefabs/Title/NewGamePop"), Vector3.zero, Quaternion.identity) as GameObject;
        preObject.transform.SetParent(transform, false);
        preObject.name = "NewGamePop";
    }

    /// <summary>
    /// Loadボタン押下
    /// </summary>
    public void OnSaveLoad()
    {
        SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1f);
        // The load popup opens only when IsPurchaseAds is set; otherwise a different popup is
        // shown in its place.
        if(GameData.Instance.IsPurchaseAds)
        {
            var preObject = Instantiate(Resources.Load<GameObject>("Prefabs/Title/SavedataLoadPop"), Vector3.zero, Quaternion.identity) as GameObject;
            preObject.name = "SavedataLoadPop";
            preObject.transform.SetParent(transform, false);
        }
        else
        {
            var preObject = Instantiate(Resources.Load<GameObject>("Prefabs/Title/NotPurchaseSavePop"), Vector3.zero, Quaternion.identity) as GameObject;
            preObject.name = "NotPurchaseSavePop";
            preObject.transform.SetParent(transform, false);
        }
    }

    /// <summary>
    /// 実績ボタン押下
    /// </summary>
    public void OnAchievements()
    {
        // アチーブメントポップ表示
        GameObject.Find("GameData").GetComponent<AchievementManager>().ShowAchievements();
    }

    /// <summary>
    /// SNSボタン押下
    /// </summary>
    public void OnSNS()
    {
        SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1f);
        var preObject = Instantiate(Resources.Load<GameObject>("Prefabs/Title/SNSPop"), Vector3.zero, Quaternion.identity) as GameObject;
        preObject.transform.SetParent(transform, false);
        preObject.name = "SNSPop";
    }
    /// <summary>
    /// プロモボタンセッター
    /// </summary>
    private void SetPromoBtn()
    {
        // Random.Range with int arguments excludes the upper bound, so promoNo is 0 or 1 and the
        // sprite is banner_promotion_0 or banner_promotion_1.
        promoNo = UnityEngine.Random.Range(0, 2);
        SetAtlasSprite.SetSprite(transform.FindChild("Promo/GraphicCast").gameObject, "UI/TitleAtlas1", "banner_promotion_" + promoNo, false);
    }
    /// <summary>
    /// プロモボタン押下
    /// </summary>
    public void OnPromo()
    {
        // Index 0 opens one page; any other value, which here can only be 1, opens the second.
        if(promoNo == 0)
        {
            Application.OpenURL("https://twitter.com/example_account");
        }
        else
        {
            Application.OpenURL("http://publisher.example/shadowless/hp/prod/index.html");
        }
    }
}

/*
 * Handles the block puzzle's back and hint buttons. Back returns to the main camera and starts
 * EVENT_BACK_BLOCK_PUZZLE when EventManager accepts it, and hint opens a popup under
 * SpecialCanvas.
 */
using UnityEngine;

public class BlockPuzzleScript : MonoBehaviour 
{
    public void OnBack()
    {
		SoundManager.Instance.PlaySE(define.SoundMenuCommon);
        GameObject.Find ("Manager").GetComponent<EventManager>().SetMainCamera(true);
        if (GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("EVENT_BACK_BLOCK_PUZZLE"))
        {
            GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
        }
    }

    public void OnHint()
    {
		SoundManager.Instance.PlaySE(define.SoundOpenMenu);
        GameObject popupPrefab = null;

        // Fewer than 5 magatama opens the reduce-magatama popup instead of the hint popup, and 5
        // is the amount the hint's yes button spends.
        if (GameData.Instance.GetAllMagatama() < 5)
        {
            popupPrefab = Resources.Load<GameObject>("Prefabs/Common/PREFAB_REDUCE_MAGATAMA");
        }
        else
        {
            popupPrefab = Resources.Load<GameObject>("Prefabs/Portrait/PREFAB_PUZZLE_HINT_POP");
        }
        var popupObj = Instantiate(popupPrefab, popupPrefab.transform.position, popupPrefab.transform.rotation) as GameObject;
        popupObj.transform.SetParent (GameObject.Find("SpecialCanvas").transform, false);
    }
}

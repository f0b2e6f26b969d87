/*
 * Shows a hint confirmation popup for the block puzzle. On start it adds a
 * PREFAB_BLOCK_PUZZLE_GARD object under PREFAB_PUZZLE. "No" removes that object and the popup.
 * "Yes" spends 5 magatama, returns to the main camera and starts the clear event if EventManager
 * accepts it.
 */
using UnityEngine;

public class BlockPuzzleHintScript : MonoBehaviour 
{
    // Use this for initialization
    void Start () 
    {
        GameObject blockPrefab = Resources.Load<GameObject>("Prefabs/Portrait/PREFAB_BLOCK_PUZZLE_GARD");
        var blockObj = Instantiate(blockPrefab, blockPrefab.transform.position, blockPrefab.transform.rotation) as GameObject;
        // OnMagatamaNo finds this object by this exact name under PREFAB_PUZZLE, so the name and
        // that lookup must stay in step.
        blockObj.name = "PREFAB_BLOCK_PUZZLE_GARD";
        blockObj.transform.SetParent (GameObject.Find("PREFAB_PUZZLE").transform, false);
    }
	
    public void OnMagatamaNo()
    {
		SoundManager.Instance.PlaySE(define.SoundMenuCommon);
        Destroy (GameObject.Find("PREFAB_PUZZLE/PREFAB_BLOCK_PUZZLE_GARD").gameObject);
        Destroy (this.gameObject);
    }

    public void OnMagatamaYes()
    {
		GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendMagatamaEvent("30");
		SoundManager.Instance.PlaySE(define.SoundMenuCommon);
        GameData.Instance.ReduceMagatama(5);
        GameObject.Find ("Manager").GetComponent<EventManager>().SetMainCamera(true);
        if (GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("EVENT_MAGATAMA_CLEAR_BLOCK_PUZZLE"))
        {
            GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
        }
        Destroy (this.gameObject);
    }
}

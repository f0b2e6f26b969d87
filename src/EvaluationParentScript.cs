/*
 * Drives a five-star rating widget. Taps and drags are raycast from the UI camera, the hit
 * object's name is parsed as a star number, and that many stars are lit. Confirming reads the
 * highest lit star, sends it to analytics, and opens a mail prompt for low ratings or a store
 * prompt for high ones.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 星の評価画面を管理するスクリプト
/// </summary>
public class EvaluationParentScript : MonoBehaviour {

	private Camera camera;
	[SerializeField]
	private GameObject ReviewBtn;
	bool beingDragged = false;

	/// <summary>
	/// Gesture handlers are attached only while the widget is enabled and are detached in
	/// OnDisable, so a disabled widget ignores input.
	/// </summary>
	void OnEnable() {
		IT_Gesture.onDraggingE += OnDragging;
		IT_Gesture.onMultiTapE += OnMultiTap;
	}
	void OnDisable()
	{
		IT_Gesture.onDraggingE -= OnDragging;
		IT_Gesture.onMultiTapE -= OnMultiTap;
	}

	// Use this for initialization
	void Start () {
		camera = GameObject.Find("UICamera").GetComponent<Camera>();
	}

	private void OnMultiTap(Tap tap)
	{
		Ray ray = camera.ScreenPointToRay(tap.pos);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit))
		{
			// The hit object's name has to parse as a number; the star children are named 1 to 5.
			ChangeEvaluation(int.Parse(hit.transform.name));
		}
	}

	private void OnDragging(DragInfo dragInfo)
	{
		Ray ray = camera.ScreenPointToRay(dragInfo.pos);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit))
		{
			ChangeEvaluation(int.Parse(hit.transform.name));
		}
	}

	/// <summary>
	/// 押された星のポイント変更
	/// </summary>
	/// <param name="no">タップした星の番号</param>
	public void ChangeEvaluation(int no){
		// Clears all five stars, then lights 1 through no; for example, no = 3 leaves stars 1 to 3
		// shown.
		ReviewBtn.SetActive(true);
		for(int i = 1;i <= 5;i++){
			transform.FindChild(i.ToString()).GetComponent<Image>().enabled = false;
		}
		for(int i = 1;i <= no;i++){
			transform.FindChild(i.ToString()).GetComponent<Image>().enabled = true;
		}
	}

	/// <summary>
	/// 評価決定ボタン押下
	/// </summary>
	public void OnDecisionEvaluation(){
		SoundManager.Instance.PlaySE(define.SoundOpenMenu, 1f);
		int point = 1;
        // Scans down from 5 and stops at the first enabled star; if none is enabled, the rating
        // stays 1.
        for (int i = 5; 0 < i; i--) {
			if(transform.FindChild(i.ToString()).GetComponent<Image>().isActiveAndEnabled)
			{
				point = i;
				break;
			}
        }
		GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendReview(point.ToString());

		// Ratings 1 to 3 open the mail prefab, and 4 and 5 open the store prefab.
		if (point < 4)
		{
			var prefabReview = Instantiate(Resources.Load<GameObject>("Prefabs/ED/PREFAB_REVIEW_MAIL"), Vector3.zero, Quaternion.identity) as GameObject;
			prefabReview.name = "PREFAB_REVIEW_MAIL";
			prefabReview.transform.SetParent(GameObject.Find("UICanvas").transform, false);
		}else 
		{
			var prefabReview = Instantiate(Resources.Load<GameObject>("Prefabs/ED/PREFAB_REVIEW_STORE"), Vector3.zero, Quaternion.identity) as GameObject;
			prefabReview.name = "PREFAB_REVIEW_STORE";
			prefabReview.transform.SetParent(GameObject.Find("UICanvas").transform, false);
		}

	}
}

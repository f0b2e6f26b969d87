using UnityEngine;
using LitJson;

/// <summary>
/// セーブデータを PlayerPrefs に JSON で保存・読み込みする
/// </summary>
public class SaveDataManager : MonoBehaviour {

	//	保存キー
	private const string SaveKey = "SaveData";
	//	スロット(セーブ/ロード用)の保存キー
	private const string SlotKey = "SaveDataSlot";

	//	保存データを読み込む(初回は新しいデータ)、isSlot ならスロットから読む(無ければ null)
	public SaveData LoadData(bool isSlot = false){
		string json = PlayerPrefs.GetString(isSlot ? SlotKey : SaveKey, string.Empty);
		if (string.IsNullOrEmpty(json)) {
			return isSlot ? null : new SaveData();
		}
		return JsonMapper.ToObject<SaveData>(json);
	}

	//	GameData の今のデータを保存する、isSlot ならスロットに保存する
	public void SaveData(bool isSlot = false){
		PlayerPrefs.SetString(isSlot ? SlotKey : SaveKey, JsonMapper.ToJson(GetComponent<GameData>().savedata));
		PlayerPrefs.Save();
	}
}

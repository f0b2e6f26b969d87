/*
 * Button handlers for one archive entry: a click plays the menu sound and passes this object's
 * name to the archive popup, and other methods grey out the button or hide its "New" icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArchiveNameScript : MonoBehaviour {

	public void OnArchiveName(){
        SoundManager.Instance.PlaySE( define.SoundMenuCommon, 1f );
		// The popup is found by its scene path on every click, so it must exist under UICanvas at
		// that moment.
		GameObject.Find ("UICanvas/ArchivePop").GetComponent<ArchiveScript> ().SelectAechive (this.transform.name);
	}

	public void InteractableBtn(){
		this.GetComponent<Button> ().interactable = false;
		this.transform.FindChild("New").GetComponent<Image> ().enabled = false;
	}
	
	public void NotDisplayNewIcon(){
		this.transform.FindChild("New").GetComponent<Image> ().enabled = false;
	}
}

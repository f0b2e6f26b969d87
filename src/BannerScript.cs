/*
 * On start, shows a randomly chosen BannerAtlas1 sprite on the child named Image.
 */
using System;
using UnityEngine;

public class BannerScript : MonoBehaviour
{
	void Start () 
	{
		// The integer Range excludes its upper bound, so num is 1 to 4.
		int num = UnityEngine.Random.Range (1, 5);
		SetAtlasSprite.SetSprite (transform.FindChild ("Image").gameObject, "BannerAtlas1", num.ToString (), false);
	}
}

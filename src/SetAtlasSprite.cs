using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Set atlas sprite.
/// </summary>
public class SetAtlasSprite
{
    public SetAtlasSprite(){}

    /// <summary>
    /// Sets the sprite.
    /// </summary>
    /// <returns><c>true</c>, if sprite was set, <c>false</c> otherwise.</returns>
    /// <param name="obj">Object.</param>
    /// <param name="atlasName">Atlas name.</param>
    /// <param name="spriteName">Sprite name.</param>
    /// <param name="isNativeSize">If set to <c>true</c> is native size.</param>
    public static bool SetSprite(GameObject obj, string atlasName,string spriteName, bool isNativeSize = false){	
        if (Resources.LoadAll<Sprite>("Sprites/"+atlasName) == null){
            Debug.LogError("Atlas nothig:"+atlasName);  
            return false;
        }

        Sprite[] sprites = Resources.LoadAll<Sprite>("Sprites/"+atlasName);	
        // The sprite must match the name exactly, and the first match is used.
        Sprite sprite = Array.Find(sprites, (Sprite s) => s.name.Equals(spriteName));
        if (sprite == null){
            // Missing sprites in ItemAtlas1 are not logged as errors, but the method still returns
            // false.
            if(!atlasName.Contains("ItemAtlas1"))
            {
                Debug.LogError("Sprite nothig:" + spriteName + " Atlas:" + atlasName);
            }
            return false;
        }

        // Native size copies the sprite's pixel rect, so a 256x128 sprite gives a sizeDelta of
        // (256, 128). obj must have a RectTransform and an Image.
        if (isNativeSize){
            obj.GetComponent<RectTransform>().sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            obj.GetComponent<Image>().sprite = sprite;
        }

        // The sprite is assigned whether or not native size was requested.
        obj.GetComponent<Image>().sprite = Array.Find(sprites, (Sprite s) => s.name.Equals(spriteName));

        return true;
    }
}

/*
 * Pooled floating label placed at a world position, optionally with a wood or stone icon. Show
 * pops an instance from the pool named "PopUpWorld", and OnPop starts a coroutine that applies the
 * alpha field to the text and icon each frame. Once alpha is at or below Mathf.Epsilon, the
 * instance pushes itself back to the pool, where OnPush resets it for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopUpWorld : PoolObject
{
    [SerializeField]
    Text textObj;
    [SerializeField]
	float alpha;
    [SerializeField]
    Image imageObj;

    static string texturePath = "Textures/Interface/";
    /// <summary>
    /// Shared by all instances and filled once, by the first Awake that finds it empty.
    /// </summary>
    static Dictionary<string, Sprite> resSprites = new Dictionary<string, Sprite>();

    virtual protected void Awake()
    {
        if (resSprites.Count == 0)
        {
            resSprites.Add("wood", Singleton<SpritesCollection>.GetInstance().GetSprite("res_wood"));
            resSprites.Add("stone", Singleton<SpritesCollection>.GetInstance().GetSprite("res_stone"));
        }
    }

	public static PopUpWorld Show (string text, Vector3 position)
	{
		var popUpWorld = Pool.Pop<PopUpWorld>("PopUpWorld");
		popUpWorld.transform.position = position;
		popUpWorld.transform.rotation = Quaternion.identity;
		popUpWorld.textObj.text = text;
        popUpWorld.imageObj.enabled = false;
		
		return popUpWorld;
	}

    public static PopUpWorld Show(string text, Vector3 position, string res)
    {
        var popUpWorld = Show(text, position);
        // The key is lower-cased, so "Wood" finds "wood"; a name other than wood or stone throws
        // KeyNotFoundException from the dictionary indexer.
        popUpWorld.imageObj.sprite = resSprites[res.ToLower()];
        popUpWorld.imageObj.enabled = true;

        return popUpWorld;
    }

    public override void OnPop ()
	{
		base.OnPop();
		
		StartCoroutine(AlphaChanger());
	}

    public override void OnPush ()
	{
		base.OnPush();
		
		// Resets the instance for its next Pop: full alpha, text back at its anchor, and the icon
		// hidden until the resource overload of Show enables it.
		alpha = 1;
        textObj.rectTransform.anchoredPosition = Vector2.zero;
        imageObj.enabled = false;
	}

	IEnumerator AlphaChanger()
	{
		var color = textObj.color;
		// The loop never lowers alpha itself; it copies whatever value the field holds each frame,
		// and it ends only when that value drops to Epsilon or below.
		while (alpha > Mathf.Epsilon)
		{
			color.a = alpha;
			textObj.color = color;
            if (imageObj)
            {
                imageObj.color = color;
            }
			yield return null;
		}
		
		Pool.Push(this);
	}
}

/*
 * Indexes the sprites of an assigned SpAtlas by name on Awake, so GetSprite can look one up by
 * name and get null when the name is missing.
 */
using UnityEngine;
using System.Collections.Generic;

public class Atlas : MonoBehaviour
{

    public SpAtlas SpAtlas;
    private Dictionary<string, Sprite> SpriteDictionary = new Dictionary<string, Sprite>();
    // Use this for initialization
    private void Awake()
    {
        foreach (var sprite in SpAtlas.Sprites)
        {
            try
            {
                // Add throws on a repeated name. The exception is caught and logged, and the first
                // sprite with that name is kept.
                SpriteDictionary.Add(sprite.name, sprite);
            }
            catch (System.Exception e)
            {
                Debug.Log("error sprite name:" + sprite.name + " err:" + e.ToString());
            }

        }
    }

    public Sprite GetSprite(string spriteName)
    {
        if (SpriteDictionary.ContainsKey(spriteName))
        {
            return SpriteDictionary[spriteName];
        }

        return null;
    }

}

/*
 * Loads every sprite found at the Resources path FilePath on Awake and keys it by name, so
 * GetSprite returns a sprite by name or null.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteAtlas : MonoBehaviour
{
    public string FilePath;

    private Dictionary<string, Sprite> _spriteDictionary;

    #region Properties

    /// <summary>
    /// Created on first access, so GetSprite called before Awake, or with an empty FilePath, finds
    /// nothing and returns null instead of throwing.
    /// </summary>
    public Dictionary<string, Sprite> SpriteDictionary
    {
        get
        {
            if (_spriteDictionary == null)
            {
                _spriteDictionary = new Dictionary<string, Sprite>();
            }

            return _spriteDictionary;
        }

    }

    #endregion

    #region Unity function

    public void Awake()
    {
        if(!string.IsNullOrEmpty(FilePath))
        {
            Sprite[] sprites = Resources.LoadAll<Sprite>(FilePath);
            foreach(var sprite in sprites)
            {
                // Assigning through the indexer means that when names repeat, the last loaded
                // sprite wins.
                SpriteDictionary[sprite.name] = sprite;
            }
        }
    }

    #endregion

    public Sprite GetSprite(string spriteName)
    {
        if (SpriteDictionary.ContainsKey(spriteName))
        {
            return SpriteDictionary[spriteName];
        }

        return null;
    }
}

/*
 * Applies the same world-change check as its base class, but loads the icon as a texture from
 * Resources under Textures/ and puts it on a Material instead of an Image.
 */
using UnityEngine;
using UnityEngine.UI;
using TTB.Managers;
using TTB.Services;
using Melsatra;

public class EffectCurrencySharePrefab : EffectCurrencyPrefab
{
    public Material Material;

    public override void Init()
    {
        int currentWorldId = this.UserService.GetCurrentWorldMapId();
        if (_lastWorldId != currentWorldId)
        {
            _lastWorldId = currentWorldId;

            if (this.Currency == EffectCurrencyPrefab.CurrencyIndex.Coin)
            {
                // The as cast yields null when nothing loads, and the change reaches every
                // renderer that uses this same Material instance.
                this.Material.mainTexture = Resources.Load("Textures/" + this.UserService.GetCoinIconName(0)) as Texture;
            }
            else if (this.Currency == CurrencyIndex.Learning)
            {
                this.Material.mainTexture = Resources.Load("Textures/" + this.UserService.GetLearningIconName(0)) as Texture;
            }
        }
    }
}

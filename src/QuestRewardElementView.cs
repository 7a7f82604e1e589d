/*
 * Draws one quest reward row. Currency rewards show an atlas icon and an "x" amount, Trader
 * rewards show the trader's head and body images, and Decoration and PlayerCustom rewards show an
 * icon scaled to fit 40 by 40. ResetElement does nothing, so each Init call sets icon visibility
 * again for a reused row.
 */
using TTB.Business;
using TTB.Views;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class QuestRewardElementView : BaseElementView
{
    /*+=================================================================+*/
    /* F I E L D S                                                                                                          */
    /*+=================================================================+*/
    const float ImageSize = 40;
    public Text TextAmount;
    public Image ImageIcon;
    public Image ImageTraderHead;
    public Image ImageTraderBody;

    /// <summary>
    /// The amount argument is a count for currency types; for Trader, Decoration and PlayerCustom
    /// it is cast to int and used as the id to look up.
    /// </summary>
    public void Init(string type, long amount)
    {
        // A Trader reward hides the icon and shows the head. The body copies the head's state as
        // the head image reports it.
        ImageIcon.gameObject.SetActive(type != "Trader");
        ImageTraderHead.gameObject.SetActive(type == "Trader");
        ImageTraderBody.gameObject.SetActive(ImageTraderHead.IsActive());

        // Currency types get an "x" prefix and a shortened number. An unlisted currency type keeps
        // whatever sprite the row held before, and SetNativeSize then applies to that sprite.
        if (QuestRewardItemType.IsCurrencyReward(type))
        {
            TextAmount.text = string.Format("x{0}", Converters.ShortenNumberText(amount));
            if (type == "Coin")
            {
                ImageIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_coin");
            }
            else if (type == "Gem")
            {
                ImageIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_gem");
            }
            else if (type == "Token")
            {
                ImageIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_star_event");
            }
            else if (type == "Learning")
            {
                ImageIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_learning");
            }
            else if (type == "Key")
            {
                ImageIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_key");
            }
            
            ImageIcon.SetNativeSize();
        }
        else
        {
            // Non-currency rows show no amount text. A failed lookup leaves the previous sprite in
            // place.
            TextAmount.text = string.Empty;
            if (type == "Trader")
            {
                var t = UserService.GetTrader((int)amount);
                if (t != null)
                {
                    ImageTraderHead.sprite = ViewManager.GetHeadSprite(t);
                    ImageTraderBody.sprite = ViewManager.GetBodySprite(t);
                    CommonUIFunction.AdjustTraderHeadImage(ImageTraderHead, 0);
                    CommonUIFunction.AdjustTraderBodyImage(ImageTraderBody, 0);
                }
            }
            else if (type == "Decoration")
            {
                var d = UserService.GetDecoration((int)amount);
                if (d != null)
                {
                    ImageIcon.sprite = ViewManager.GetDecorationSprite(d);
                    // Resizes the rect so the sprite fits within ImageSize on both sides.
                    ImageIcon.GetComponent<RectTransform>().SetSize(Converters.GetSpriteResize(ImageIcon.sprite, ImageSize, ImageSize));
                }
            }
            else if (type == "PlayerCustom")
            {
                var pc = UserService.GetPlayerCustom((int)amount);
                if (pc != null)
                {
                    ImageIcon.sprite = ViewManager.MapAtlas.GetSprite(pc.GetDisplaySpriteName());
                    ImageIcon.GetComponent<RectTransform>().SetSize(Converters.GetSpriteResize(ImageIcon.sprite, ImageSize, ImageSize));
                }
            }
        }
    }

    /// <summary>
    /// Called by QuestPanelView before the row is pooled; it has no body.
    /// </summary>
    public void ResetElement()
    {
    }
}

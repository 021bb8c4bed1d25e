/*
 * Represents one entry in a horizontal scroll list: it records a type and an id, shows a name, and
 * passes the type and id to a callback when its MenuButton reports a valid press. Set wires the
 * button to call PressedAction by name, so renaming that method breaks presses without a compile
 * error.
 */
using System;
using UnityEngine;

public class ButtonListItem : MonoBehaviour
{
    const string PrefabPath = "Prefabs/ButtonListItem";
    const string FilterPrefabPath = "Prefabs/FilterButtonListItem";

    public enum Type
    {
        FilterTier,
        FilterManufacturer,
        Car,
        Upgrade,
        GarageCar,
        Decal,
        Daily
    }    

    public MenuButton button;
    public Type type;
    public string itemId;
    Action<Type,string> onPressAction;
    public StringLabel nameDisplay;
    public SpriteRenderer iconRenderer;
    public static ButtonListItem Create()
    {
        return CreationHelper.Spawn<ButtonListItem>(PrefabPath, Vector3.zero);
    }

    public static ButtonListItem CreateFilter()
    {
        return CreationHelper.Spawn<ButtonListItem>(FilterPrefabPath, Vector3.zero);
    }

    public void SetRoller(Roller roller)
    {
        button.roller = roller;
    }

    public void SetTier(string tier)
    {
        nameDisplay.Refresh("dealer_tier", new string[]{tier});
        // The id takes the T-plus-tier form, e.g. tier "3" gives "T3".
        itemId = "T" + tier;
        iconRenderer.sprite = MenuSprites.GetTierSprite(tier);
        type = Type.FilterTier;
    }

    public void SetAction(Action<Type,string> onPressAction)
    {
        this.onPressAction = onPressAction;
    }

    /// <summary>
    /// Sets what the item stands for and adds it to the list, which its button then rolls; the item shows
    /// name, its button, named name, presses it and the action gets the press.
    /// </summary>
    public void Set(Type type, string itemId, string name, Action<Type,string> onPressAction, HorizontalScrollList list)
    {
        this.type = type;
        this.itemId = itemId;
        nameDisplay.display.text = name;
        // MenuButton invokes methodToCall on control after a valid release, which routes presses
        // to PressedAction here.
        button.control = this;
        button.methodToCall = "PressedAction";
        button.name = name;
        SetAction(onPressAction);
        // The list doubles as the button's roller, so touches on the item are also forwarded to
        // the list.
        SetRoller(list);
        list.AddElement(transform);
    }

    void PressedAction()
    {
        // With no callback set, a press does nothing.
        if(null != onPressAction)
            onPressAction(type, itemId);
    }
}

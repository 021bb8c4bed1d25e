/*
 * A popup's button. Create spawns a grey, green or orange prefab under a parent, Init ties the
 * button to a Popup and its index, and a release reports that index through Popup.ButtonAction.
 * Base Touchable handling runs first in both touch methods.
 */
using UnityEngine;
using DG.Tweening;

public class PopupButton : Touchable {

    const string GreyButtonPrefabPath = "Prefabs/Popups/Buttons/PopupButtonGrey";
    const string GreenButtonPrefabPath = "Prefabs/Popups/Buttons/PopupButtonGreen";
    const string OrangeButtonPrefabPath = "Prefabs/Popups/Buttons/PopupButtonOrange";

    public enum Variant
    {
        Grey,
        Green,
        Orange
    }

    Popup control;
    public TMPStringLabel label;
    int buttonIndex;

    public static PopupButton Create(Variant variant, Transform parent, Vector3 pos)
    {
        // Grey is the fallback for any other variant value.
        string resPath = GreyButtonPrefabPath;
        switch (variant)
        {
            case Variant.Grey: resPath = GreyButtonPrefabPath; break;
            case Variant.Green: resPath = GreenButtonPrefabPath; break;
            case Variant.Orange: resPath = OrangeButtonPrefabPath; break;
        }

        return CreationHelper.SpawnLocal<PopupButton>(resPath, parent, pos);
    }
    /// <summary>
    /// Must run before the first release, which calls into control.
    /// </summary>
    public void Init(Popup popup, int index)
    {
        control = popup;
        buttonIndex = index;
    }
    public void SetLabel(string id)
    {
        label.RefreshWithId(id);
    }

    public override void OnTouchDown()
    {
        base.OnTouchDown();

        if(MenuControl.InputEnabled)
        {
        MenuButtonFlash mbf = GetComponent<MenuButtonFlash>();
        if(mbf)
            mbf.OnPress();
        }
    }

    public override void OnTouchUp()
    {
        base.OnTouchUp();

        MenuButtonFlash mbf = GetComponent<MenuButtonFlash>();
        if (mbf)
            mbf.OnRelease();
        // The flash resets and the sound plays on every release; only the popup action depends on
        // MenuControl.InputEnabled.
        MenuAudio.instance.PlayButtonSound();
        if (MenuControl.InputEnabled)
        {
            control.ButtonAction(buttonIndex);
        }

    }

}

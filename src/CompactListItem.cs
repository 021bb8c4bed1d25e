using UnityEngine;

public class CompactListItem : MonoBehaviour
{
    public CompactList control;
    public string itemId;

    public SpriteRenderer pic;

    public float width = 50f;

    /// <summary>
    /// The item is named after its prefab and id (decal2 for id 2) and pressed through its button,
    /// shown as [decal2], as the prefab holds it.
    /// </summary>
    public void Setup( CompactList control, string itemId )
    {
        this.control = control;
        this.itemId = itemId;
        name += itemId;
        MenuButton button = gameObject.AddComponent<MenuButton>();
        button.control = this;
        button.methodToCall = "PressedAction";
        gameObject.AddComponent<TextMesh>().text = "[" + name + "]";
    }

    public void Toggle( bool itemEnabled )
    {
        if( pic )
        {
            // Unselected items are shown at half opacity rather than hidden.
            pic.SetSpriteAlpha( itemEnabled ? 1f : 0.5f );
        }
    }

    void PressedAction()
    {
        control.ItemPressed( itemId );
    }
}

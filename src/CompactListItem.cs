using UnityEngine;

public class CompactListItem : MonoBehaviour
{
    public CompactList control;
    public string itemId;

    public SpriteRenderer pic;

    public float width = 50f;

    public void Setup( CompactList control, string itemId )
    {
        this.control = control;
        this.itemId = itemId;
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

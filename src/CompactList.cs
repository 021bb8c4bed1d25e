/*
 * Spawns one item per id in a centred row, highlights the item that matches an id, and routes item
 * presses to a callback. Items report presses to ItemPressed with their id, which passes it to the
 * action from SetItemPressedAction, or drops it if none was set.
 */
using UnityEngine;
using System.Collections.Generic;

public class CompactList : MonoBehaviour
{
    public List<CompactListItem> items = new List<CompactListItem>();

    public Object itemPrefab;

    public void Create( string[] ids )
    {
        ClearExisting();

        for( int i = 0; i < ids.Length; ++i )
        {
            CompactListItem item = CreationHelper.SpawnLocal<CompactListItem>( itemPrefab, transform );

            // 3 ids at width 50 give startX -75 and positions -75, -25 and 25; each new item's own
            // width is used.
            float startX = -ids.Length * item.width / 2f;
            item.transform.SetLocalPositionX( startX + item.width * i );

            item.Setup( this, ids[ i ] );

            items.Add( item );
        }
    }

    public void ClearExisting()
    {
        if( items.Count > 0 )
        {
            foreach( CompactListItem item in items )
            {
                Destroy( item.gameObject );
            }

            items.Clear();
        }
    }

    public void SetActive( bool active )
    {
        gameObject.SetActive( active );
    }

    public void SetItemActive( string id )
    {
        foreach( CompactListItem item in items )
        {
            item.Toggle( item.itemId == id );
        }
    }

    System.Action<string> onItemPressed;

    public void SetItemPressedAction( System.Action<string> onItemPressed )
    {
        this.onItemPressed = onItemPressed;
    }

    public void ItemPressed( string itemId )
    {
        if( onItemPressed != null )
        {
            onItemPressed.Invoke( itemId );
        }
    }
}

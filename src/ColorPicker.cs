/*
 * Fills a horizontal scroll list with one swatch per colour and scrolls to the selected one. Init
 * must run before LoadColors. Each load clears the old swatches, adds the new ones, refreshes the
 * list and then focuses and forces selectedIndex.
 */
using UnityEngine;

public class ColorPicker : MonoBehaviour
{
    public HorizontalScrollList scrollList;

    public void Init()
    {
        scrollList.Init();
    }

    public void LoadColors( Color[] colors, int selectedIndex )
    {
        scrollList.Clear();

        for( int i = 0; i < colors.Length; ++i )
        {
            ColorPickerElement element = ColorPickerElement.Create( colors[ i ] );

            scrollList.AddElement( element.transform );
        }

        scrollList.RefreshEnd();
        scrollList.MoveBoundsBack();

        scrollList.FocusElement( selectedIndex );
        scrollList.ForceCurrentElement( selectedIndex, false );

        scrollList.enabled = true;
    }

    public void SetActive( bool active )
    {
        gameObject.SetActive( active );
    }
}

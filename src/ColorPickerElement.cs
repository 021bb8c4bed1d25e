/*
 * Spawns a colour swatch from its prefab path and tints its sprite; Create(Color) is that spawn
 * followed by SetColor.
 */
using UnityEngine;

public class ColorPickerElement : MonoBehaviour
{
    const string PrefabPath = "Prefabs/ColorPickerElement";

    public SpriteRenderer sprite;

    public static ColorPickerElement Create()
    {
        return CreationHelper.Spawn<ColorPickerElement>( PrefabPath );
    }

    public static ColorPickerElement Create( Color color )
    {
        ColorPickerElement element = Create();
        element.SetColor( color );

        return element;
    }

    public void SetColor( Color color )
    {
        sprite.color = color;
    }
}

/*
 * Adds nothing to MenuButton, so it behaves exactly like one.
 */
using UnityEngine;

public class ColoredMenuButton : MenuButton    
{
}

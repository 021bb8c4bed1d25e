/*
 * Keeps a TextMesh in the font chosen by StringManager. Awake looks up the TextMesh if none is set
 * and refreshes it unless Refresh has already run. Refresh changes the size and font only when the
 * font differs. It uses altFontSizeOverride for a non-main font when that value is not -1, and the
 * base size otherwise.
 */
using UnityEngine;

public class FontLabel : MonoBehaviour
{
	public TextMesh display;
	
	protected bool initialized = false;
	protected bool refreshed = false;

	public int altFontSizeOverride = -1;

	private void Awake()
	{
		AutoInit();
	}

	public void Init()
	{
		if (!initialized)
		{
			if (!display)
			{
				display = GetComponent<TextMesh>();	
			}
			
			initialized = true;
		}
	}
	
	protected virtual void AutoInit()
	{
		if (!initialized)
		{
			Init();
			
			// Don't refresh if already manually refreshed
			if (!refreshed)
			{
				Refresh();	
			}
		}
	}
	
	public virtual void Refresh()
	{
		// Add a safety check just in case
		if (!initialized)
		{
			Init();	
		}
		
		if (display)
		{
			if (display.font != StringManager.CurrentFont)
			{
				if (!StringManager.usesMainFont && altFontSizeOverride != -1)
				{
					display.fontSize = altFontSizeOverride;
				}
				else
				{
					display.fontSize = StringManager.baseFontSize;
				}

				display.font = StringManager.CurrentFont;	
			}	
		}
		
		refreshed = true;
	}
}

/*
 * A MenuButton that can be turned off: presses count only while it is enabled, and disabling can
 * also dim every sprite and text under it.
 */
using UnityEngine;

public class DisableableMenuButton : MenuButton {

    /// <summary>
    /// Starts false, so presses are ignored until SetEnabled(true) is called.
    /// </summary>
    bool buttonEnabled;
    public bool canChangeAlpha;
    public float disabledAlpha;

    public void SetEnabled(bool buttonEnabled)
    {
        this.buttonEnabled = buttonEnabled;

        if(canChangeAlpha)
            SetAlpha(buttonEnabled?1 : disabledAlpha);
    }

    public void SetAlpha(float alpha)
    {
        // Covers this object and its active children; each keeps its own RGB and only its alpha
        // changes.
        foreach(var sr in GetComponentsInChildren<SpriteRenderer>())
        {
            Color col = sr.color;
            col.a = alpha;
            sr.color = col;
        }

        foreach(var tm in GetComponentsInChildren<TextMesh>())
        {
            Color col = tm.color;
            col.a = alpha;
            tm.color = col;
        }
        
        foreach (var tm in GetComponentsInChildren<TMPro.TextMeshPro>())
        {
            Color col = tm.color;
            col.a = alpha;
            tm.color = col;
        }
    }

    protected override bool IsPressValid()
    {
        return base.IsPressValid() && buttonEnabled;
    }
}

/*
 * A race button that, when disabled, dims its label and arrows to half alpha and freezes its
 * animation at the start; presses count only while it is enabled.
 */
using UnityEngine;
using DG.Tweening;

public class RaceButton : MenuButton {

	public TextMesh labelDisplay;

    public TMPro.TextMeshPro tmpLabelDisplay;
    public SpriteRenderer[] arrowRenderers;

    bool buttonEnabled;
    public Animator animator;

	public void SetEnabled(bool buttonEnabled)
	{        
		this.buttonEnabled = buttonEnabled;

		if(labelDisplay)
			labelDisplay.SetAlpha(buttonEnabled? 1f : 0.5f);
        
		foreach(var sr in arrowRenderers)
			sr.SetSpriteAlpha(buttonEnabled? 1f : 0.5f);

        if(this.buttonEnabled)
            animator.speed = 1;
        else
        {
            // Rewinds RaceButtonAnim to its start so that speed 0 holds it there; enabling resumes
            // it at speed 1.
            animator.Play("RaceButtonAnim", -1, 0f);
            animator.speed = 0;
        }
	}

    
    protected override bool IsPressValid()
    {        
        return base.IsPressValid() && buttonEnabled;
    }
}

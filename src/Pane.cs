/*
 * Base class for menu panes. Show and Hide each run a "will" step and a "start" step, then call a
 * "finished" step after showTime or hideTime. The finished steps report the change to MenuControl,
 * and HideFinished also deactivates the GameObject. Subclasses that override these steps need to
 * call base: WillShow runs Init on the first show and activates the object, and WillHide notifies
 * MenuControl.
 */
using UnityEngine;


public class Pane : MonoBehaviour, IEscapeBackable
{
	public PaneType type;

	protected bool isInitialized = false;
	
	public float showTime;
	public float hideTime;

	public bool hasTopBar = true;
	public bool hasBackOnTopBar = true;
	
	#region Lifecycle
	
	public virtual void Init()
	{
		isInitialized = true;
	}
	
	public virtual void Refresh()
	{
	}
	
	protected virtual void WillShow()
	{
		if (!isInitialized)
		{
			Init();
		}
		
		// Enable!
		gameObject.SetActive(true);
	}
	
	protected virtual void StartShow()
	{
	}
	
	protected virtual void ShowFinished()
	{
		MenuControl.instance.PaneShown(this);
	}
	
	protected virtual void WillHide()
	{
		MenuControl.instance.PaneWillHide(this);
	}
	
	protected virtual void StartHide()
	{
	}
	
	protected virtual void HideFinished()
	{
		gameObject.SetActive(false);
		MenuControl.instance.PaneHidden(this);
	}
	
	#endregion
	
	#region Standard methods
	
	public virtual void Show()
	{
		WillShow();
		StartShow();
		// ShowFinished runs after showTime, so MenuControl.PaneShown comes only after that delay.
		MonoBehExtensions.Invoke(this, ShowFinished, showTime);
	}
	
	public virtual void Hide()
	{
		WillHide();
		StartHide();
		MonoBehExtensions.Invoke(this, HideFinished, hideTime);
	}
	
	public virtual bool CanHide()
	{
		return true;
	}
	
	public virtual void PrepareToHide()
	{
	}
	
	public void EscapeButtonAction()
	{
		// The Escape key only goes back while MenuControl input is enabled.
		if (MenuControl.InputEnabled)
		{
			Back();
		}
	}
	
	protected virtual void Back()
	{
		MenuControl.instance.GoBack();
	}
	
	public virtual void WillDestroy()
	{
	}
	
	protected virtual string GetTag()
	{
		return "[" + GetType().ToString() + "] ";
	}
	
	#endregion
}

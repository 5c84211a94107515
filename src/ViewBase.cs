/*
 * Base of every view and popup that UIManager shows. UIManager names the view and calls Initialize
 * with the options it was shown with; views find their children in SetChild and answer the back
 * key in BackKeyAction. lockButton blocks a view's buttons while it waits on something.
 */
using System.Collections.Generic;
using UnityEngine;

public class ViewBase : MonoBehaviour
{
	public string _viewName;

	protected bool _lockButton = false;

	public bool lockButton
	{
		get { return _lockButton; }
		set { _lockButton = value; }
	}

	public static string GetViewName()
	{
		return "ViewBase";
	}

	protected virtual void SetChild()
	{
	}

	public virtual void Initialize(Dictionary<string, object> options)
	{
		SetChild();
	}

	public virtual void BackKeyAction()
	{
	}
}

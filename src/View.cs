using System.Collections;
using UnityEngine;

/// <summary>
/// A screen or pop-up loaded from Resources and shown by a ViewManager. Views get the messages
/// ViewInitialize(param), ViewWillAppear, ViewAppear, ViewWillBeTop, ViewWillDisappear, ViewDisappear.
/// </summary>
public class View : UIContainer
{
	public bool IsPopUp;
	public bool DisableFadeOut;

	internal bool ended;
	object modalResult;

	/// <summary>Instantiates the view prefab at path under the view manager and sends ViewInitialize(parameters).</summary>
	public static View Load(string path, object parameters, ViewManager viewManager)
	{
		GameObject prefab = Resources.Load(path) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("View not found: " + path);
			return null;
		}
		GameObject go = (GameObject)Instantiate(prefab);
		go.name = prefab.name;
		go.transform.parent = viewManager.transform;
		go.transform.localPosition = prefab.transform.localPosition;
		go.transform.localRotation = prefab.transform.localRotation;
		go.transform.localScale = prefab.transform.localScale;
		go.SendMessage("ViewInitialize", parameters, SendMessageOptions.DontRequireReceiver);
		return go.GetComponent<View>();
	}

	public static View Load(string path, ViewManager viewManager)
	{
		return Load(path, null, viewManager);
	}

	public int ModalResult
	{
		get { return modalResult is int ? (int)modalResult : -1; }
	}

	internal object Result
	{
		get { return modalResult; }
	}

	/// <summary>Ends the modal overlay showing this view; its result goes to the show call's callback.</summary>
	public void EndModal(object result)
	{
		if (ended)
			return;
		modalResult = result;
		ended = true;
	}

	/// <summary>Ends the modal overlay and waits until the view is gone.</summary>
	public IEnumerator EndModalWait(object result)
	{
		EndModal(result);
		while (this != null)
			yield return null;
	}

	internal void Enter()
	{
		OnEnter();
	}

	protected virtual void OnEnter() {}

	protected virtual void Start() {}

	public virtual void OnEnable() {}
}

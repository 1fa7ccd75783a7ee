/*
 * Base for dialogs that DialogManager spawns: Awake caches the child named "Content", and
 * DialogManager calls Setup, then WalkIn on show and WalkOut on hide.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BaseDialog : CachedMonoBehaviour
{
	public DialogIndex dialogID;
	protected RectTransform content;
	public List<Texture2D> texturesUnloadWhenDestroy;

	void Awake()
	{
		this.content = transform_.Find("Content").GetComponent<RectTransform>();
	}

	public virtual void Setup(DialogParams dialogParams)
	{
	}

	public virtual void WalkIn()
	{
	}

	public virtual void WalkOut()
	{
	}
}

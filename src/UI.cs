/*
 * Base UI component that registers with Core.UIManager on Start, then runs Initialize, and
 * unregisters on destroy; the other hooks are empty for subclasses.
 */
using UnityEngine;

public class UI : MonoBehaviour
{

	#region Functions
	void Start ()
	{	
		Core.UIManager.Add(this);
		Initialize();
	}

	public virtual void OnDestroy ()
	{
		Core.UIManager.Remove(this);
	}
	
	public virtual void Initialize()
	{
	}
	
	public virtual void Heartbeat()
	{
	}

	public virtual void OnEnable()
	{
	}

	public virtual void OnDisable()
	{
	}
	#endregion
}

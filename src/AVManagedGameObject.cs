using UnityEngine;


/// <summary>
/// Wrapper that pairs a GameObject with its pool prefab and in-scene flag.
/// </summary>
public class AVManagedGameObject
{
	//cached game object unity references to help improve performance
	private GameObject m_CachedGameObject;
	/// <summary>
	/// Cached once so callers skip repeated Unity property lookups.
	/// </summary>
	private Transform  m_CachedTransform;

	//specific to managed object
	private GameObject m_PrefabObjectReference;
	/// <summary>
	/// Nothing in this class updates prefab or activeInScene; callers must keep them in step with
	/// the object.
	/// </summary>
	private bool m_ActiveInScene;

	public AVManagedGameObject(GameObject gObj)
	{
		//Cache Some of the unity references that we know everything would try to access
		if(m_CachedGameObject == null)
		{
			m_CachedGameObject = gObj;
		}
		if(m_CachedTransform == null)
		{
			// A null gObj throws here when its transform is read.
			m_CachedTransform = m_CachedGameObject.transform;
		}
	}

	#region unity object cached references
	public GameObject gameObject
	{
		get { return m_CachedGameObject; }
	}

	public Transform transform
	{
		get { return m_CachedTransform;}
	}

	public string name
	{
		get { return m_CachedGameObject.name; }
		set { m_CachedGameObject.name = value; }
	}
	#endregion
	#region managed object references
	public GameObject prefab
	{
		get{ return m_PrefabObjectReference; }
		set{ m_PrefabObjectReference = value; }
	}

	public bool activeInScene
	{
		get{ return m_ActiveInScene; }
		set{ m_ActiveInScene = value; }
	}	
	#endregion
}

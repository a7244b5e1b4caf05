/*
 * Caches its own Transform and looks up children by name, returning the child's GameObject or
 * getting or adding a component on it. Every lookup returns null when the child is missing.
 */
using UnityEngine;

public class GObjComponent : MonoBehaviour {

	protected Transform m_tf;
	
	public Transform cacheTf {
		get {
			// The transform is fetched on first use, and later reads return the stored reference.
			if (null == m_tf) {
				m_tf = this.transform;
			}
			return m_tf;
		}
	}
	
	public GameObject getChildObj (string childName) {
		// Find matches a child name or a slash-separated path below this transform, not the whole
		// scene.
		Transform childTrans = cacheTf.Find(childName);
		if (null == childTrans) {
			return null;
		}	
		return childTrans.gameObject;
	}

	public Component getChildComponent (string childName, System.Type type) {
		GameObject childObj = getChildObj (childName);
		if (null == childObj) {
			return null;
		}
		return childObj.GetComponent (type);
	}

	public T getChildComponent<T> (string childName) where T : Component {
		GameObject childObj = getChildObj (childName);
		if (null == childObj) {
			return null;
		}
		return childObj.GetComponent<T>();
	}

	public Component addChildComponent (string childName, System.Type type) {
		GameObject childObj = getChildObj (childName);
		if (null == childObj) {
			return null;
		}
		return childObj.AddComponent (type);
	}

	public T addChildComponent<T> (string childName) where T : Component {
		GameObject childObj = getChildObj (childName);
		if (null == childObj) {
			return null;
		}
		return childObj.AddComponent<T>();
	}

}

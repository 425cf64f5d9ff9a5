/*
 * Lazily creates one GameObject per component type T, named after T, under a shared ManagerRoot
 * object marked DontDestroyOnLoad, so these managers survive scene loads. GetInstance creates the
 * object on first use. DeleteInstance destroys the object and clears the static reference, so the
 * next call builds a new one.
 */
using UnityEngine;

public class ManagerRoot
{
    static GameObject m_root = null;

    public static GameObject RootNode
    {
        get
        {
            if (m_root == null)
            {
                m_root = new GameObject("ManagerRoot");
                GameObject.DontDestroyOnLoad(m_root);
            }
            return m_root;
        }
    }
};

/// <summary>
/// シングルトン
/// </summary>
public class Singleton<T> : MonoBehaviour
    where T : MonoBehaviour	{
	private static T m_instance;
	public static void CreateInstance() {
		if(m_instance == null){
			GameObject go = new GameObject();
			go.name = typeof(T).ToString();
			m_instance = go.AddComponent<T>();
			GameObject root = ManagerRoot.RootNode;
			go.transform.parent = root.transform;
		}
	}
	public static T GetInstance() {
		CreateInstance();
		return m_instance;
	}
	public static void DeleteInstance() {
		if(m_instance != null){
			GameObject.Destroy(m_instance.gameObject);
			m_instance = null;
		}
	}
}

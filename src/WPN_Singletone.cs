using UnityEngine;

/// <summary>
/// Unity 3d singletone. Поиск по классу и создание синглтона.
/// </summary>
public class WPN_Singletone<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;
	
	public static T instance {
		get {
			if (_instance == null) {
				// Reuses a component already in the scene before creating a new GameObject named
				// after the type.
				_instance = FindObjectOfType(typeof(T)) as T;
				
				if (_instance == null) 
					_instance = new GameObject (typeof(T).Name).AddComponent <T>();
			}
			
			return _instance;
		}
	}
	public static bool HasInstance
	{
		get
		{
			if(_instance == null)
				return false;
			
			else return true;
		}
	}
}

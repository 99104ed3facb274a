/*
 * Singleton base for Unity components. The first instance to run Awake claims the static slot and
 * runs Init, and only that instance clears the slot when it is destroyed.
 */
using UnityEngine;

public class ManagerSingleton<T> : MonoBehaviour where T: Component {

	protected static T _instance = null;

	private static bool _isValid = false;

	public ManagerSingleton() {}

	protected internal ManagerSingleton(System.UIntPtr dummy) : base(dummy) {}
	
	public static bool IsValid() {
		return _isValid;
	}

	public static T Instance {
		get {
			return _instance;
		}
	}

	protected virtual void Awake() {
		if (_instance == null) {
			// If this object is not a T, the slot stays null and IsValid returns false.
			_instance = this as T;

			_isValid = (_instance != null);

			Init();
		}
	}

	protected virtual void Init() {}

	protected virtual void DoDestroy() {}

	void OnDestroy() {
		if (_instance == this) {
			DoDestroy();

			_isValid = false;
			_instance = null;
		}
	}
}

using UnityEngine;

/// <summary>
/// Singleton monobehaviour.
/// </summary>
/// http://wiki.unity3d.com/index.php?title=Singleton
public class SingletonMonoBehaviour<T> : MonoBehaviour
where T : SingletonMonoBehaviour<T> {
	public static T instance { get; private set; }

	public bool isSingleton = true;
	
	/// <summary>
	/// Registers this component as the singleton instance, or destroys it
	/// if an instance already exists.
	/// </summary>
	protected virtual void Awake() {
		// With isSingleton false the component neither registers nor is destroyed as a duplicate.
		if (isSingleton) {
			// A duplicate loses only this component; its GameObject survives.
			if (SingletonMonoBehaviour<T>.instance == null)
				SingletonMonoBehaviour<T>.instance = this as T;
			else
				Destroy (this);
		} 
	}

	/// <summary>
	/// Destroys the singleton reference if it's referenced in this instance.
	/// </summary>
	protected virtual void OnDestroy() {
		// Clears only if this is the registered one, so a destroyed duplicate cannot unset it.
		if (isSingleton && SingletonMonoBehaviour<T>.instance == this)
			SingletonMonoBehaviour<T>.instance = null;
	}
}

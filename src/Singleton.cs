using UnityEngine;

/// <summary>
/// Base of a component meant to exist once. The derived class keeps the first instance itself
/// (see FBHandler.Awake).
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
}

/*
 * Keeps the first instance alive across scene loads, destroys later copies, and exposes its T
 * component through InstanceComponent.
 */
using UnityEngine;

/// <summary>
/// Unity singleton.
/// </summary>
class USingleton<T> : MonoBehaviour where T : Component {
    /// <summary>
    /// Static for each closed generic type, so each T has its own instance.
    /// </summary>
    private static USingleton<T> g_instance = null;
    private static T g_instanceComponent;
    public static T InstanceComponent { get { return USingleton<T>.g_instanceComponent; } }

    void Awake() {
        if (USingleton<T>.g_instanceComponent != null) {
            // enforce singleton.
            Destroy(gameObject);
            // The surviving instance, not the new copy, receives EnterNewScene so it can adjust to
            // the scene just loaded.
            USingleton<T>.g_instance.EnterNewScene();
        }
        else {
            USingleton<T>.g_instance = this;
            USingleton<T>.g_instanceComponent = GetComponent<T>();
            // keep between scene, call EnterNewScene to correct state.
            DontDestroyOnLoad(gameObject);
            EnterNewScene();
        }
    }

    /// <summary>
    /// Called on the first Awake, and again each time a duplicate from a newly loaded scene wakes.
    /// </summary>
    protected virtual void EnterNewScene() { }
}

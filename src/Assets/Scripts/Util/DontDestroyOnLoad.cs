/*
 * Keeps this object across scene loads, but destroys it if another instance already exists.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
        void Awake()
        {
            DontDestroyOnLoad(this);
            if (FindObjectsOfType(GetType()).Length > 1)
            {
                Destroy(gameObject);
            }
        }
}

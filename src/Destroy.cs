/*
 * Removes its own GameObject waitTime seconds after Start.
 */
using UnityEngine;

public class Destroy : MonoBehaviour
{
    public float waitTime;
    private void Start()
    {
        Invoke("DestroyTime", waitTime);
    }
    private void DestroyTime() { Destroy(gameObject); }
}

/*
 * Shows frames per second from each frame's duration; a 0.016 s frame shows 62.
 */
using UnityEngine;
using TMPro;

public class DebugMenu : MonoBehaviour
{
    public TextMeshProUGUI FPS;
    private void Update()
    {
        FPS.text = string.Format("FPS: {0}", (int)(1f / Time.deltaTime));
    }
}

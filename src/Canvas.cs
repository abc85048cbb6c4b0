/*
 * A component whose Start and Update methods are empty, so it does nothing each frame.
 */
using UnityEngine;

public class Canvas : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}

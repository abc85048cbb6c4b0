/*
 * Each frame, follows the tagged Plane's x plus 5, held at y 0 and z -5.
 */
using UnityEngine;

public class Camera : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        transform.position = new Vector3(GameObject.FindGameObjectWithTag("Plane").GetComponent<Transform>().position.x + 5, 0, -5);
    }
}

/*
 * Declares a Unity component whose Start and Update methods contain no statements.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    void Start()
    {
        

    }

    void Update()
    {
        
    }
}

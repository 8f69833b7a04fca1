/*
 * A component whose Awake callback is empty.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    void Awake()
    {
    }
}

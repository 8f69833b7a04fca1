/*
 * Destroys its GameObject on Awake only when the local slow-device flag is true.
 */
using UnityEngine;

public class RemoveOnSlowDevice : MonoBehaviour
{
   private void Awake()
   {
      bool isSlowDevice = false;
      if (isSlowDevice)
      {
         Destroy(gameObject);
      }
   }
}

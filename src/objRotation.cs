using UnityEngine;

public class objRotation : MonoBehaviour
{
   // Start is called before the first frame update
   void Start()
   {
      
   }

   // Update is called once per frame
   void Update()
   {
       // Turns one degree about Y per frame, so spin speed follows frame rate.
       transform.Rotate(Vector3.up);
   }
}

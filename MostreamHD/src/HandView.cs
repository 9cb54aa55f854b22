using UnityEngine;

namespace MostreamHD
{
    /// <summary>Sits on the root object; HandObjs holds the hands Hand_L and Hand_R.</summary>
    public class HandView : MonoBehaviour
    {
        public GameObject HandObjs;
    }
}

using UnityEngine;

namespace MostreamHD
{
    /// <summary>One hand's finger joint angles in degrees, as the glove reports them.</summary>
    public class HandController : MonoBehaviour
    {
        public float conthumb1, conthumb2, conthumb3, conthumb11, conthumb22;
        public float conindex1, conindex2, conindex3, conindex11, conindex22;
        public float conmiddle1, conmiddle2, conmiddle3, conmiddle11;
        public float conring1, conring2, conring3, conring11;
        public float conlittle1, conlittle2, conlittle3, conlittle11, conlittle22;
    }
}

// Stand-in for the iTS traffic system (not its code): no traffic AI runs here; the Play host sets
// the AI's outputs and the wheels' compressions.
using UnityEngine;

public class TSTrafficAI : MonoBehaviour
{
    public delegate void UpdateAI(float steering, float brake, float throttle, bool isUpSideDown);
    public delegate void UpdateSpeed(out float carSpeed);

    public UpdateAI OnUpdateAI;
    public UpdateSpeed UpdateCarSpeed;
}

public class TSSimpleCar_Wheel : MonoBehaviour
{
    public float compression;
    public float AntiRollBarForce;
}

// Stand-in for Realistic Car Controller (not its code): no vehicle physics. The Play host sets the
// car's speed and drift state as the car is driven.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    float kmh;
    public bool driftingNow;

    /// <summary>km/h; 0 while the game freezes the car's Rigidbody.</summary>
    public float speed
    {
        get { return GetComponent<Rigidbody>().constraints == RigidbodyConstraints.FreezeAll ? 0 : kmh; }
        set { kmh = value; }
    }
}

public class RCC_Settings
{
    public enum BehaviorType { SemiArcade, Drift }

    public static readonly RCC_Settings instance = new RCC_Settings();
    public static RCC_Settings Instance => instance;
    public BehaviorType behaviorType;
}

public class RCC_MobileButtons : MonoBehaviour { }

public class RCC_Camera : MonoBehaviour { }

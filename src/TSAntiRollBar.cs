/*
 * Each physics step, sets equal and opposite anti-roll forces on the two wheels: coefficient times
 * their compression difference.
 */
using UnityEngine;

public class TSAntiRollBar : MonoBehaviour {
	
	public TSSimpleCar_Wheel wheel1;
	public TSSimpleCar_Wheel wheel2;
	public float coefficient = 6000;
    
	void FixedUpdate()
	{
		float force = (wheel1.compression - wheel2.compression)*coefficient;
		wheel1.AntiRollBarForce = force;
		wheel2.AntiRollBarForce = -force; 
	}
}

using UnityEngine;

/// <summary>
/// Showroom vehicles. Purchase calls NextVehicle and PreviousVehicle on each car change; only the
/// vehicle at currentVehicle stays active.
/// </summary>
public class MainMenu : MonoBehaviour
{
    public GameObject[] vehicles;
    public int currentVehicle;

    public void NextVehicle()
    {
        currentVehicle = (currentVehicle + 1) % vehicles.Length;
        for (int i = 0; i < vehicles.Length; i++)
            vehicles[i].SetActive(i == currentVehicle);
    }

    public void PreviousVehicle()
    {
        currentVehicle = (currentVehicle + vehicles.Length - 1) % vehicles.Length;
        for (int i = 0; i < vehicles.Length; i++)
            vehicles[i].SetActive(i == currentVehicle);
    }
}

/*
 * Stores the chosen location and shows it: SwitchToSelected copies selectedLocation into
 * displayedLocation and activates only that object. Choosing alone changes nothing on screen, and
 * an index outside the array hides every location.
 */
using UnityEngine;

public class LocationsManager : MonoBehaviour
{
    private static LocationsManager _instance;

    public GameObject[] locations;
    public int selectedLocation;
    public int displayedLocation;

    public static LocationsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<LocationsManager>();
            }
            return _instance;
        }
    }

    public void SwitchToSelected()
    {
        displayedLocation = selectedLocation;
        for (int i = 0; i < locations.Length; i++)
        {
            locations[i].SetActive(i == displayedLocation);
        }
    }
}

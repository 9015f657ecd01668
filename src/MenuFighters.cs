/*
 * Holds the menu's fighter models and can deactivate them all; it is found through a cached
 * Instance.
 */
using UnityEngine;

public class MenuFighters : MonoBehaviour
{
    private static MenuFighters _instance;

    public GameObject[] fighters;

    public static MenuFighters Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MenuFighters>();
            }
            return _instance;
        }
    }

    public void HideAll()
    {
        foreach (GameObject fighter in fighters)
        {
            fighter.SetActive(false);
        }
    }
}

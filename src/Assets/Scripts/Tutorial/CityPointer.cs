/*
 * Stores a city index that TutorialModel copies onto every tutorial step placed below this object
 * in the hierarchy.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CityPointer : MonoBehaviour
{
    public int CityIndex;
    
    private string cityName;
    public string CityName
    {
        get { return cityName; }
    }
}

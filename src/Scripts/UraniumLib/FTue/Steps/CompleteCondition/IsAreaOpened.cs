/*
 * Completes when the chosen area in the given city is unlocked.
 */
using UnityEngine;

public class IsAreaOpened : Condition
{
    public int AreaID;
    public int CityID;

    private AreaModel _area;

    /// <summary>
    /// The city is looked up again on every access.
    /// </summary>
    private City city { get { return City.GetByID(CityID); } }

    private AreaModel area
    {
        get
        {
            if (_area == null)
            {
                AreaElement area = null;

                area = city.Areas.Find(x => x.Model.Id == AreaID);

                // An unknown AreaID falls back to the city's initial area. The result is cached
                // once it is non-null.
                if (area == null)
                {
                    _area = city.InitialArea;
                }
                else
                {
                    _area = area.Model;
                }
            }

            return _area;
        }
    }

    public override bool isCompleted()
    {
        if (area != null && area.TimeState == TimeState.Unlocked)
            return true;

        return false;
    }
}

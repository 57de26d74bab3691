/*
 * Runs the city details popup. Invoke reads the City from InitialParameters[0], counts its
 * buildings, binds a CashListController to its wallets and fills the view, and Close unbinds it.
 * EnterCity closes the windows for the current city, or fades and switches to another city.
 */
using UnityEngine;
using System.Collections;

public class CityScreenController : WindowController {

    CashListController cashListController;
    public City pickedCity;

    public override void Invoke()
    {
        base.Invoke();
        pickedCity = this.InitialParameters[0] as City;
        Initialize(pickedCity);
    }

    public override void Close()
    {
        cashListController.unsubscribeControllers();
        base.Close();
    }

    void Initialize (City pickedCity)
    {
        int buildingsCount;

        // The current city is counted from the live house list, and any other city from its stored
        // buildings.
        if (pickedCity.IsCurrent)
        {            
            buildingsCount = BuildController.HouseBuildingList.Count;
        }
        else
        {
            buildingsCount = pickedCity.Buildings.Count;
        }

        CashListView clv = View.GetComponent<CashListView>();
        cashListController = new CashListController(pickedCity.Bank.Wallets, clv);
        cashListController.subscribeControllers();
        ((CityScreenView)View).Initialize("City." + pickedCity.Name, buildingsCount);
    }

    public void EnterCity()
    {
        if (pickedCity.IsCurrent)
        {
            // The current city needs no switch, so the windows just close.
            UiController.Instance.CloseWindows(2);
            return;
        }

        StartCoroutine(EnterCityRoutine());  
}

    IEnumerator EnterCityRoutine()
    {
        OverlapLayerController.Instance.FadeIn();
        // ChangeCity runs 0.7 s after the fade starts, then two windows close.
        yield return new WaitForSeconds(0.7f);
        ProgressController.Instance.ChangeCity(pickedCity);
        UiController.Instance.CloseWindows(2);
    }

    public GameObject GetActionButton()
    {
        return ((CityScreenView)View).GetActionButton();
    }
}

/*
 * A singleton that wires the in-game HUD to the current city's bank. Awake registers the instance
 * and a level-cleared hook. Initialize must run next: it shows the view and builds the cash list
 * controller from the bank's wallets. GetCash and GetCashView look up per-currency controllers
 * through that controller. On level clear the cash controllers are unsubscribed, while the hook
 * itself is removed only in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class IngameController : MonoBehaviour 
{
       public static IngameController Instance;

       [SerializeField]
       private List<ObjectItemController> objectItems;

       public RadialBarConroller RadialBarController;
       public IngameView ingameView;
       private CashListController cashListController;

       private Bank bank;

       private void Awake()
       {
            Instance = this;

            Events.LevelCleared.Subscribe(unsubscribeControllers);

       }

	   public void Initialize() 
       {
            bank = World.CurrentCity.Bank;

            Display(true);

            var cashListView = ingameView.GetComponent<CashListView>();
            cashListController = new CashListController(bank.Wallets, cashListView);
            cashListController.subscribeControllers();
       }

       /// <summary>
       /// This depends on Initialize, because cashListController is only created there. Before that
       /// it is null.
       /// </summary>
       public CashController GetCash(Currency cur)
       {
            return cashListController.GetCashControllerBy(cur);
       }

       public CashView GetCashView(Currency cur)
       {
            return GetCash(cur).GetCashView();
       }

       private void unsubscribeControllers()
       {
            cashListController.unsubscribeControllers();
       }

       public void OnDestroy()
       {
           Events.LevelCleared.Unsubscribe(unsubscribeControllers);
       }

       public void Display(bool value)
       {
            ingameView.Display(value);
       }

       /// <summary>
       /// These three methods all use index 0 of the serialized list, so the list must hold at
       /// least one item.
       /// </summary>
       public void EnableFirstItem(bool value)
       {
            objectItems[0].Enable(value);
       }
       public void LockFirstItemDrag(bool value)
       {
            objectItems[0].LockDrag(value);
       }

       public void LockFirstItemTouch(bool value)
       {
            objectItems[0].LockTouch(value);
       }

}

/// <summary>
/// Cash controller for a Wallet model that hides its view while the wallet is locked.
/// </summary>
public class WalletController : CashController
{
    public WalletController(ICash model, CashView view) : base(model, view)
    {
        var wallet = model as Wallet;

        if(!wallet.IsUnlocked)
        {
            view.Display(false);
        }
    }
}
